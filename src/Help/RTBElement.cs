using System.Collections;
using System.Drawing;

namespace Torrimex.Navsuite.Applications.Help
{
	public enum ElementType
	{
		TEXT,
		IMAGE,
		TABLE
	}

	/// <summary>
	/// A run of text in one character style ("" for the paragraph's own).
	/// </summary>
	public class RTBTextSegment
	{
		public RTBTextSegment(string text, string characterStyleId)
		{
			this.Text = text;
			this.CharacterStyleId = characterStyleId;
		}

		public string Text { get; private set; }

		public string CharacterStyleId { get; private set; }
	}

	/// <summary>
	/// One paragraph of a page: text segments, an image or a table, in a paragraph style.
	/// </summary>
	public class RTBElement
	{
		public RTBElement(ElementType type, ArrayList segments, Image image, RTBTable table, string paragraphStyleId)
		{
			this.Type = type;
			this.Segments = segments;
			this.Image = image;
			this.Table = table;
			this.ParagraphStyleId = paragraphStyleId;
		}

		public ElementType Type { get; private set; }

		public ArrayList Segments { get; private set; }

		public Image Image { get; private set; }

		public RTBTable Table { get; private set; }

		public string ParagraphStyleId { get; private set; }
	}

	/// <summary>
	/// A table of a page: its rows of cells.
	/// </summary>
	public class RTBTable
	{
		public ArrayList Rows { get; } = new ArrayList();
	}

	public class RTBTableRow
	{
		public ArrayList Cells { get; } = new ArrayList();

		public void Add(RTBCell cell)
		{
			this.Cells.Add(cell);
		}
	}

	/// <summary>
	/// A table cell: its text, and an image or null.
	/// </summary>
	public class RTBCell
	{
		public RTBCell(string text, Image image)
		{
			this.Text = text;
			this.Image = image;
		}

		public string Text { get; private set; }

		public Image Image { get; private set; }
	}
}
