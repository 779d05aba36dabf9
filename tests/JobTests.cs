using System;
using System.Collections;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Torrimex.Navsuite.Applications.Common;
using Torrimex.Navsuite.Applications.Help.Start;
using Torrimex.Navsuite.Common.UI;
using Torrimex.Navsuite.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Torrimex.Navsuite.Applications.Help.Tests
{
	/// <summary>
	/// The jobs of the Help pane, in the start's window, through its menu and scroll buttons.
	/// </summary>
	public sealed class JobTests : IDisposable
	{
		private Form _window = Program.CreateWindow();

		public JobTests()
		{
			this._window.Show();
			Application.DoEvents();
		}

		public void Dispose()
		{
			this._window.Dispose();
		}

		private PaneBaseControl Pane
		{
			get { return (PaneBaseControl)this._window.Controls[0]; }
		}

		private static T Field<T>(object owner, string name)
		{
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
			return this.Grid.Rows.Cast<NavGridRow>().Select(row => string.Join("\t", row.Cells)).ToArray();
		}

		private MultiButton Button(string panel, string name)
		{
			return this.Pane.ApplicationMenu.GetButton(panel, name);
		}

		private void Press(string panel, string name)
		{
			this.Button(panel, name).PerformClick();
			Application.DoEvents();
		}

		private void Select(int row)
		{
			this.Grid.SetRowSelected(row, true, true);
		}

		[Fact]
		public void Job1_OpensOnTheRootBookAndTopic9816()
		{
			Assert.Equal(new[] { "1\tWelcome", "2\tSounder", "3\tFurther Information", "4\tGlossary" }, this.RowTexts());
			Assert.Equal("Welcome To The 8000i", this.Part<NavLabel>("gridLabel").Text);
			Assert.Equal("Welcome", this.Part<NavLabel>("textLabel").Text);
			Assert.Contains("Welcome to the Cyvofen 8000i navigation system.", this.Part<NavRichTextEditBox>("richTextBox1").Text);
		}
	}
}
