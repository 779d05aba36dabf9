/*
 * Tests that RTBPage.GenerateRichText turns text, image and table paragraphs into RTF. Each test
 * checks fragments of the raw RTF, then loads it into a RichTextBox to confirm the control accepts
 * it and shows the plain text.
 */
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using Xunit;

namespace Torrimex.Navsuite.Applications.Help.Tests
{
	/// <summary>
	/// Rendering a page to RTF: styles, pictures, tables and escaping.
	/// </summary>
	public sealed class RTBPageTests
	{
		/// <summary>
		/// Builds a text paragraph with no picture or table, so tests only vary style id and
		/// segments.
		/// </summary>
		private static RTBElement Text(string paragraphStyleId, params RTBTextSegment[] segments)
		{
			return new RTBElement(ElementType.TEXT, new ArrayList(segments), null, null, paragraphStyleId);
		}

		[Fact]
		public void RendersStyledTextAnImageAndATable()
		{
			RTBTable table = new RTBTable();
			RTBTableRow row = new RTBTableRow();
			row.Add(new RTBCell("Depth", null));
			row.Add(new RTBCell("300 m", null));
			table.Rows.Add(row);
			RTBPage page = new RTBPage();
			page.AddParagraph(Text("4", new RTBTextSegment("Press ", ""), new RTBTextSegment("Sounder", "92")));
			page.AddParagraph(new RTBElement(ElementType.IMAGE, new ArrayList(), new Bitmap(4, 2), null, ""));
			page.AddParagraph(new RTBElement(ElementType.TABLE, new ArrayList(), null, table, ""));

			using (RichTextBox box = new RichTextBox())
			{
				box.Width = 200;
				string rtf = page.GenerateRichText(box);
				Assert.Contains(@"\fs24\b\i\ulnone Sounder}", rtf);
				// The expected goals are 15 twips per pixel: a 4-pixel width gives 60 and a
				// 2-pixel height gives 30.
				Assert.Contains(@"{\pict\pngblip\picw4\pich2\picwgoal60\pichgoal30 89504E47", rtf);
				// The cell edges, 1500 and 3000 twips, are the 200-pixel box width at 15 twips per
				// pixel split into two equal columns.
				Assert.Contains(@"\trowd\trgaph108\cellx1500\cellx3000", rtf);
				box.Rtf = rtf;
				Assert.Contains("Press Sounder", box.Text);
				Assert.Contains("Depth", box.Text);
				Assert.Contains("300 m", box.Text);
			}
		}

		[Fact]
		public void EscapesTextNumbersListsAndTakesAPlainStyleForAnUnknownId()
		{
			RTBPage page = new RTBPage();
			page.AddParagraph(Text("999", new RTBTextSegment(@"a{b}c\d é", "")));
			page.AddParagraph(Text("7", new RTBTextSegment("first", "")));
			page.AddParagraph(Text("7", new RTBTextSegment("second", "")));

			using (RichTextBox box = new RichTextBox())
			{
				string rtf = page.GenerateRichText(box);
				Assert.Contains(@"\pard\li150\cf1\fs20\b0\i0\ulnone {a\{b\}c\\d \u233?}", rtf);
				// Consecutive style-7 paragraphs are numbered in order: 1., then 2.
				Assert.Contains(@"1.\tab {first}", rtf);
				Assert.Contains(@"2.\tab {second}", rtf);
				box.Rtf = rtf;
				Assert.Contains(@"a{b}c\d é", box.Text);
			}
		}
	}
}
