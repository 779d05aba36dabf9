/*
 * Builds an RTF document from a page's paragraph elements so that a rich text box can show it.
 * Callers add elements with AddParagraph, then call GenerateRichText, which walks them in order.
 * Each paragraph and character style is looked up in a static style table, and text, bullets,
 * numbers, pictures and tables are written into a body buffer. Format records each colour it uses,
 * so the colour table can only be written once the body is done, and it is then placed in front of
 * the body.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Text;
using System.Windows.Forms;

namespace Torrimex.Navsuite.Applications.Help
{
	/// <summary>
	/// A page of the manual, paragraph by paragraph, rendered as RTF for a rich text box.
	/// </summary>
	public class RTBPage
	{
		/// <summary>
		/// The manual's paragraph and character styles by id.
		/// </summary>
		private static readonly Hashtable _styles = new Hashtable();

		private ArrayList _paragraphs = new ArrayList();
		/// <summary>
		/// Reset on each GenerateRichText call; a colour's index here plus one is its \cf number,
		/// because the colour table opens with an empty default entry.
		/// </summary>
		private ArrayList _colors;

		static RTBPage()
		{
			_styles["4"] = Style(Color.Black, 12, false, false, false, false, false, 10);		// Body Text
			_styles["6"] = Style(Color.Black, 12, false, false, false, true, false, 30);		// List Bullet
			_styles["7"] = Style(Color.Black, 12, false, false, false, false, true, 30);		// List Number
			_styles["92"] = Style(Color.DarkBlue, 12, true, true, false, false, false, 10);		// Strong
		}

		private static TextFont Style(Color color, int size, bool bold, bool italic, bool underline, bool bullet, bool numberedList, int indent)
		{
			TextFont font = new TextFont();
			font.TextColor = color;
			font.TextSize = size;
			font.Bold = bold;
			font.Italic = italic;
			font.Underline = underline;
			font.Bullet = bullet;
			font.NumberedList = numberedList;
			font.Indent = indent;
			return font;
		}

		public void AddParagraph(RTBElement element)
		{
			this._paragraphs.Add(element);
		}

		/// <summary>
		/// The page as RTF; a table's cells share the box's width.
		/// </summary>
		public string GenerateRichText(RichTextBox box)
		{
			this._colors = new ArrayList();
			StringBuilder body = new StringBuilder();
			int number = 0;
			foreach (RTBElement element in this._paragraphs)
			{
				TextFont font = GetFont(element.ParagraphStyleId);
				// The counter grows across consecutive numbered paragraphs and restarts on any
				// other style, a table's included: three List Number paragraphs get 1, 2 and 3,
				// and the next list starts again at 1.
				number = font.NumberedList ? number + 1 : 0;
				if (element.Type == ElementType.TABLE)
				{
					// Multiplying by 15 turns pixels into twips at 96 pixels per inch.
					this.AppendTable(body, element.Table, box.Width * 15);
					continue;
				}
				// \li takes twips, so a style indent of 30 becomes \li450.
				body.Append(@"\pard\li").Append(font.Indent * 15).Append(this.Format(font));
				if (font.Bullet)
					body.Append(@"\bullet\tab ");
				if (font.NumberedList)
					body.Append(number).Append(@".\tab ");
				AppendPicture(body, element.Image);
				foreach (RTBTextSegment segment in element.Segments)
				{
					body.Append('{');
					if (segment.CharacterStyleId != string.Empty)
						body.Append(this.Format(GetFont(segment.CharacterStyleId)));
					body.Append(Escape(segment.Text)).Append('}');
				}
				body.Append(@"\par").AppendLine();
			}

			StringBuilder rtf = new StringBuilder(@"{\rtf1\ansi\deff0{\fonttbl{\f0 Tahoma;}}{\colortbl;");
			foreach (Color color in this._colors)
				rtf.AppendFormat(@"\red{0}\green{1}\blue{2};", color.R, color.G, color.B);
			return rtf.Append('}').AppendLine().Append(body).Append('}').ToString();
		}

		/// <summary>
		/// The style of that id, or a plain one when the manual has none.
		/// </summary>
		private static TextFont GetFont(string id)
		{
			return (TextFont)_styles[id] ?? new TextFont();
		}

		private string Format(TextFont font)
		{
			int color = this._colors.IndexOf(font.TextColor);
			if (color < 0)
				color = this._colors.Add(font.TextColor);
			return string.Format(@"\cf{0}\fs{1}\b{2}\i{3}\ul{4} ", color + 1, font.TextSize * 2,
				font.Bold ? "" : "0", font.Italic ? "" : "0", font.Underline ? "" : "none");
		}

		private void AppendTable(StringBuilder body, RTBTable table, int width)
		{
			if (table == null)
				return;
			foreach (RTBTableRow row in table.Rows)
			{
				body.Append(@"\trowd\trgaph108");
				for (int i = 1; i <= row.Cells.Count; i++)
					body.Append(@"\cellx").Append(i * width / row.Cells.Count);
				foreach (RTBCell cell in row.Cells)
				{
					// Cells ignore paragraph styles and use a default font.
					body.Append(@"\pard\intbl ").Append(this.Format(new TextFont())).Append(Escape(cell.Text));
					AppendPicture(body, cell.Image);
					body.Append(@"\cell ");
				}
				body.Append(@"\row").AppendLine();
			}
			// Ends table mode so that later paragraphs are not placed in the last row.
			body.Append(@"\pard").AppendLine();
		}

		private static void AppendPicture(StringBuilder body, Image image)
		{
			if (image == null)
				return;
			MemoryStream png = new MemoryStream();
			image.Save(png, ImageFormat.Png);
			// picw and pich are in source pixels, while the goal sizes are in twips using the same
			// factor of 15; the PNG bytes follow as hex.
			body.AppendFormat(@"{{\pict\pngblip\picw{0}\pich{1}\picwgoal{2}\pichgoal{3} ", image.Width, image.Height, image.Width * 15, image.Height * 15);
			body.Append(BitConverter.ToString(png.ToArray()).Replace("-", string.Empty)).Append('}');
		}

		private static string Escape(string text)
		{
			StringBuilder escaped = new StringBuilder();
			foreach (char c in text)
			{
				if (c == '\\' || c == '{' || c == '}')
					escaped.Append('\\').Append(c);
				else if (c > 127)
					escaped.Append(@"\u").Append((short)c).Append('?');
				else
					escaped.Append(c);
			}
			return escaped.ToString();
		}
	}
}
