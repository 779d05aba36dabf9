/*
 * Drives the Help pane that Program.CreateWindow builds through its menu buttons, scroll buttons
 * and grid, then checks what the pane shows. Private parts of the pane and grid are read by name
 * through reflection. xUnit makes a new class instance for each test, so every test starts from a
 * freshly opened window. The assembly attribute runs tests one after another, so no two windows,
 * application domains or copies in the manuals folder are alive at once.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Torrimex.Navsuite.Applications.Common;
using Torrimex.Navsuite.Applications.Help.Start;
using Torrimex.Navsuite.Common.UI;
using Torrimex.Navsuite.SharedLocalModules;
using Torrimex.Navsuite.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Torrimex.Navsuite.Applications.Help.Tests
{
	/// <summary>
	/// The Help pane in the start's window, through its menu and scroll buttons.
	/// </summary>
	public sealed class HelpPaneTests : IDisposable
	{
		private readonly Form _window = Program.CreateWindow();

		public HelpPaneTests()
		{
			// Showing the form creates the control handles and raises Load, and DoEvents runs the
			// queued window messages before any test reads the pane.
			this._window.Show();
			Application.DoEvents();
		}

		public void Dispose()
		{
			this._window.Dispose();
		}

		private PaneBaseControl Pane
		{
			// The start adds the pane as the window's only control.
			get { return (PaneBaseControl)this._window.Controls[0]; }
		}

		private static T Field<T>(object owner, string name)
		{
			// Reflection does not return private fields of base classes, so the field must be
			// declared on the object's own runtime type. A name that is not found gives null here,
			// and the call then throws.
			return (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
		}

		private T Part<T>(string name)
		{
			return Field<T>(this.Pane, name);
		}

		private NavGrid Grid
		{
			get { return this.Part<NavGrid>("helpGrid"); }
		}

		private string[] RowTexts()
		{
			// Joins each row's cells with tabs, the form the expected strings use.
			return this.Grid.Rows.Cast<NavGridRow>().Select(row => string.Join("\t", row.Cells)).ToArray();
		}

		private MultiButton Button(string panel, string name)
		{
			// Searches the named panel even when another panel is shown; an unknown name gives
			// null.
			return this.Pane.ApplicationMenu.GetButton(panel, name);
		}

		private void Press(string panel, string name)
		{
			this.Button(panel, name).PerformClick();
			// Lets messages that the click's handler posted run before the caller checks the pane.
			Application.DoEvents();
		}

		private void Select(int row)
		{
			// Raises RowSelected as a mouse click would, so the pane reacts as it does to a user.
			this.Grid.SetRowSelected(row, true, true);
		}

		[Fact]
		public void OpensOnTheRootBookAndTopic9816()
		{
			Assert.Equal(new[] { "1\tWelcome", "2\tSounder", "3\tFurther Information", "4\tGlossary" }, this.RowTexts());
			Assert.Equal("Welcome To The 8000i", this.Part<NavLabel>("gridLabel").Text);
			Assert.Equal("Welcome", this.Part<NavLabel>("textLabel").Text);
			NavRichTextEditBox box = this.Part<NavRichTextEditBox>("richTextBox1");
			Assert.Contains("Welcome to the Cyvofen 8000i navigation system.", box.Text);
			// In RTF, \pngblip marks embedded PNG picture data, so the topic's image is part of
			// the generated text.
			Assert.Contains(@"\pngblip", this.Part<RTBPage>("_currentPage").GenerateRichText(box));
		}

		[Fact]
		public void ShowsTheSelectedTopicAndListsItsChildNodesOrItsBook()
		{
			// Row 1 is the second row, "2 Sounder"; selecting it again in the new listing picks
			// "2.2 Sounder Settings".
			this.Select(1);
			Assert.Equal(new[] { "2.1\tSounder Display", "2.2\tSounder Settings" }, this.RowTexts());
			Assert.Equal("Sounder", this.Part<NavLabel>("gridLabel").Text);
			NavRichTextEditBox box = this.Part<NavRichTextEditBox>("richTextBox1");
			Assert.Contains("given in Sounder Settings (See section \"Sounder Settings\") .", box.Text);
			Assert.Contains(@"\pngblip", this.Part<RTBPage>("_currentPage").GenerateRichText(box));

			this.Select(1);
			Assert.Equal("Sounder Settings", this.Part<NavLabel>("textLabel").Text);
			Assert.Contains("0.5 to 300 m", box.Text);

			this.Press("MainPanel", "btnMoveUpLevel");
			this.Select(2);
			this.Select(1);
			// After going up, then choosing row 2 and then row 1 of its listing, the grid is
			// titled with the manual's name rather than with the selected node's.
			Assert.Equal("Cyvofen 8000i Operation Manual", this.Part<NavLabel>("gridLabel").Text);
			Assert.Equal("3.2.1\tWelcome", this.RowTexts()[0]);
		}

		[Fact]
		public void MovesToTheNextAndPreviousTopicAndUpALevel()
		{
			Assert.False(this.Button("MainPanel", "btnPreviousTopic").Enabled);
			this.Press("MainPanel", "btnNextTopic");
			this.Press("MainPanel", "btnNextTopic");
			Assert.Equal("Sounder", this.Part<NavLabel>("textLabel").Text);
			Assert.True(this.Button("MainPanel", "btnPreviousTopic").Enabled);

			// past a chapter's last topic, Next goes on to the next chapter
			this.Press("MainPanel", "btnNextTopic");
			this.Press("MainPanel", "btnNextTopic");
			this.Press("MainPanel", "btnNextTopic");
			Assert.Equal("Further Information", this.Part<NavLabel>("textLabel").Text);

			// from a chapter's first topic, Previous goes back to the chapter
			this.Press("MainPanel", "btnPreviousTopic");
			// Previous moves the grid's selection, checked through its row code, while the topic
			// shown stays the same.
			Assert.Equal(new[] { "9830" }, this.Grid.SelectedRowCodes());
			Assert.Equal("Further Information", this.Part<NavLabel>("textLabel").Text);

			this.Press("MainPanel", "btnMoveUpLevel");
			Assert.Equal("1\tWelcome", this.RowTexts()[0]);
			// At the root the up-level button is disabled.
			Assert.False(this.Button("MainPanel", "btnMoveUpLevel").Enabled);
		}

		/// <summary>
		/// Each row of steps is {button index, expected position}. Buttons are taken by child
		/// index, which follows the order NavScrollButtons added them.
		/// </summary>
		private void AssertScrolls(string buttons, Func<int> position, int[,] steps)
		{
			Control.ControlCollection pressed = this.Part<NavScrollButtons>(buttons).Controls;
			for (int i = 0; i < steps.GetLength(0); i++)
			{
				((Button)pressed[steps[i, 0]]).PerformClick();
				Assert.Equal(steps[i, 1], position());
			}
		}

		[Fact]
		public void ScrollsTheTopicTextAndTheContentsGrid()
		{
			// the six buttons: top, page up, one up, one down, page down, bottom
			NavRichTextEditBox box = this.Part<NavRichTextEditBox>("richTextBox1");
			int page = this.Part<NavPanel>("helpPanel").Height;
			// Expected tops, with page the panel's height: End aligns the box's bottom with the
			// panel, PgDn moves by a whole page, and one step moves by page/10 (integer division).
			// For page 500 the steps are -500, then -450 after Up, back to -500 after Down, and 0
			// after PgUp.
			this.AssertScrolls("textScrollButtons", () => box.Top, new[,] { { 5, page - box.Height }, { 0, 0 }, { 4, -page }, { 2, page / 10 - page }, { 3, -page }, { 1, 0 } });

			// At a client height of 200 the grid shows three of the four rows. Its top row then
			// ranges over 0..1, so End, Down and PgDn all stop at 1.
			this._window.ClientSize = new Size(this._window.ClientSize.Width, 200);
			Assert.Equal(4, this.Grid.RowCount);
			this.AssertScrolls("gridScrollButtons", () => Field<int>(this.Grid, "_topRow"), new[,] { { 5, 1 }, { 0, 0 }, { 3, 1 }, { 2, 0 }, { 4, 1 }, { 1, 0 } });
		}

		[Fact]
		public void HidesTheGridInANarrowPaneAndRendersTheTopicAgainOnResize()
		{
			NavRichTextEditBox box = this.Part<NavRichTextEditBox>("richTextBox1");
			Assert.True(this.Grid.Visible);
			// Clearing the box first means the text found afterwards can only come from rendering
			// the topic again on resize.
			box.Text = string.Empty;
			// Half the screen width makes the pane narrow enough to hide the grid, its label and
			// its scroll buttons.
			this._window.Width = Screen.PrimaryScreen.Bounds.Width / 2;
			Assert.False(this.Grid.Visible);
			Assert.False(this.Part<NavLabel>("gridLabel").Visible);
			Assert.False(this.Part<NavScrollButtons>("gridScrollButtons").Visible);
			Assert.Contains("Welcome to the Cyvofen 8000i navigation system.", box.Text);
		}

		private bool Shows(string control)
		{
			// Looks up by control name among the shown controls only. NavMenu shows just its
			// current panel's controls, so this tells which panel is up.
			return this.Pane.ApplicationMenu.Controls.ContainsKey(control);
		}

		private int TopRow
		{
			get { return Field<int>(this.Grid, "_topRow"); }
		}

		private void Shorten()
		{
			// At 400 pixels high, the 15 diagnostic rows no longer fit, so the grid can scroll.
			this._window.ClientSize = new Size(this._window.ClientSize.Width, 400);
		}

		/// <summary>
		/// Scrolls a diagnostics grid down, refreshes it, then returns to the manual.
		/// </summary>
		private void AssertRefreshesAndReturns(string panel, string refresh, string back)
		{
			((Button)this.Part<NavScrollButtons>("gridScrollButtons").Controls[5]).PerformClick();
			// Needs a grid that can scroll, so callers shorten the window first.
			Assert.NotEqual(0, this.TopRow);
			this.Press(panel, refresh);
			Assert.Equal(15, this.Grid.RowCount);
			// Refresh keeps all 15 rows and puts the top back at row 0.
			Assert.Equal(0, this.TopRow);

			this.Press(panel, back);
			Assert.True(this.Shows("btnNextTopic"));
			Assert.Equal("Welcome To The 8000i", this.Part<NavLabel>("gridLabel").Text);
			Assert.Equal("1\tWelcome", this.RowTexts()[0]);
			// Returning restores the main menu and the manual as it opened.
			Assert.Equal("Welcome", this.Part<NavLabel>("textLabel").Text);
		}

		[Fact]
		public void ShowsSounderDiagnostics()
		{
			this.Press("MainPanel", "btnSounder");
			Assert.Equal("Sounder Diagnostics", this.Part<NavLabel>("gridLabel").Text);
			Assert.Equal(Enumerable.Repeat("Key\tValue", 15), this.RowTexts());
			Assert.True(this.Shows("btnSounderRefresh"));
			// Checked before the window is shortened. ShowsNMEAData shortens first and expects its
			// scroll button enabled.
			Assert.False(this.Button("SounderPanel", "btnSounderScroll").Enabled);

			this.Shorten();
			this.AssertRefreshesAndReturns("SounderPanel", "btnSounderRefresh", "btnSounderReturn");
		}

		[Fact]
		public void ShowsNMEAData()
		{
			this.Shorten();
			this.Press("MainPanel", "btnNMEA");
			Assert.Equal("NMEA Data", this.Part<NavLabel>("gridLabel").Text);
			Assert.Equal(Enumerable.Range(0, 15).Select(i => "Key" + i + "\tValue" + i), this.RowTexts());
			Assert.True(this.Shows("btnNMEARefresh"));
			Assert.True(this.Button("NMEAPanel", "btnNMEAScroll").Enabled);
			this.AssertRefreshesAndReturns("NMEAPanel", "btnNMEARefresh", "btnNMEAReturn");
		}

		[Fact]
		public void ShowsRadarDiagnostics()
		{
			this.Shorten();
			this.Press("MainPanel", "btnRadar");
			Assert.True(this.Shows("btnRadarRefresh"));
			// Opening the radar menu leaves the manual's listing in the grid until Refresh is
			// pressed.
			Assert.Equal("1\tWelcome", this.RowTexts()[0]);
			this.Press("RadarPanel", "btnRadarRefresh");
			Assert.Equal(Enumerable.Repeat("Key\tValue", 15), this.RowTexts());
			this.AssertRefreshesAndReturns("RadarPanel", "btnRadarRefresh", "btnRadarReturn");
		}

		[Fact]
		public void ScrollsTheGridToTheScrollersRowAndClosesToTheSection()
		{
			this.Shorten();
			this.Press("MainPanel", "btnScroll");
			Assert.True(this.Shows("scroller"));
			this.Press("ScrollerPanel", "btnScrollerClose");
			Assert.True(this.Shows("btnNextTopic"));

			this.Press("MainPanel", "btnSounder");
			this.Press("SounderPanel", "btnSounderScroll");
			((NumericUpDown)this.Pane.ApplicationMenu.Controls["scroller"]).Value = 5;
			Assert.Equal(5, this.TopRow);
			this.Press("ScrollerPanel", "btnScrollerClose");
			Assert.True(this.Shows("btnSounderRefresh"));

			// after a return to the manual, closing the scroller shows the manual's menu
			this.Press("SounderPanel", "btnSounderReturn");
			this.Press("MainPanel", "btnScroll");
			this.Press("ScrollerPanel", "btnScrollerClose");
			Assert.True(this.Shows("btnNextTopic"));
		}

		/// <summary>
		/// The rows that the start's pane opens with, in an application domain whose appSettings name the product.
		/// </summary>
		private static int RowsForProduct(string product)
		{
			// The temporary config file becomes the new domain's configuration file, so
			// AppSettings there reads the given Product.
			string config = Path.GetTempFileName();
			File.WriteAllText(config, "<configuration><appSettings><add key=\"Product\" value=\"" + product + "\" /></appSettings></configuration>");
			AppDomainSetup setup = new AppDomainSetup();
			setup.ApplicationBase = AppDomain.CurrentDomain.BaseDirectory;
			setup.ConfigurationFile = config;
			AppDomain domain = AppDomain.CreateDomain(product, null, setup);
			try
			{
				// DoCallBack runs the static CountRows inside the new domain. The count comes back
				// as domain data because the window cannot cross domains.
				domain.DoCallBack(CountRows);
				return (int)domain.GetData("rows");
			}
			finally
			{
				// The domain is unloaded and the temp file deleted even when the callback throws.
				AppDomain.Unload(domain);
				File.Delete(config);
			}
		}

		private static void CountRows()
		{
			// The window is only created, never shown, and is disposed once the count is stored.
			using (Form window = Program.CreateWindow())
				AppDomain.CurrentDomain.SetData("rows", Field<NavGrid>(window.Controls[0], "helpGrid").RowCount);
		}

		[Fact]
		public void OpensTheManualForTheProductOrNoneWhenItIsMissing()
		{
			string manuals = DataDirectoryHelper.ManualsPath;
			string gb40 = Path.Combine(manuals, "Lornevia GB40 Operation Manual_en.xml");
			// With no manual file for GB40, the pane opens with an empty grid.
			Assert.Equal(0, RowsForProduct("GB40"));
			// File.Copy throws if the destination already exists, so a copy left behind by an
			// interrupted run fails this test.
			File.Copy(Path.Combine(manuals, "Cyvofen 8000i Operation Manual_en.xml"), gb40);
			try
			{
				// A copy of the 8000i manual under GB40's name opens with the same four root rows.
				Assert.Equal(4, RowsForProduct("GB40"));
			}
			finally
			{
				File.Delete(gb40);
			}
		}
	}
}
