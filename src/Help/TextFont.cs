/*
 * Holds text formatting settings (colour, size, bold, italic, underline, bullet, numbered list and
 * indent) as plain read/write properties with no checks, defaulting to black, size 10, indent 10
 * and every flag off.
 */
using System.Drawing;

namespace Torrimex.Navsuite.Applications.Help
{
	public class TextFont
	{
		public Color TextColor
		{
			get{return _TextColor;}
			set{_TextColor = value;}
		}

		public int TextSize
		{
			get{return _TextSize;}
			set{_TextSize = value;}
		}

		public bool Bold
		{
			get{return _Bold;}
			set{_Bold = value;}
		}

		public bool Italic
		{
			get{return _Italic;}
			set{_Italic = value;}
		}

		public bool Underline
		{
			get{return _Underline;}
			set{_Underline = value;}
		}

		public bool Bullet
		{
			get{return _Bullet;}
			set{_Bullet = value;}
		}

		public bool NumberedList
		{
			get{return _NumberedList;}
			set{_NumberedList = value;}
		}

		public int Indent
		{
			get{return _Indent;}
			set{_Indent = value;}
		}

		/// <summary>
		/// These field initialisers set the values a new TextFont starts with; the setters accept
		/// any value, including negative sizes or indents.
		/// </summary>
		private Color _TextColor = Color.Black;
		private int _TextSize = 10;
		private bool _Bold = false;
		private bool _Italic = false;
		private bool _Underline = false;
		private int _Indent = 10;
		private bool _Bullet = false;
		private bool _NumberedList = false;
	}
}
