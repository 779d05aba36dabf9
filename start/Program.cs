using System;
using System.Windows.Forms;
using Torrimex.Navsuite.Applications.Common;
using Torrimex.Navsuite.Common.UI;
using Torrimex.Navsuite.UI;

namespace Torrimex.Navsuite.Applications.Help.Start
{
	/// <summary>
	/// The start: the Navsuite shell's part for the Help application, and no more.
	/// </summary>
	public static class Program
	{
		[STAThread]
		public static void Main()
		{
			Application.Run(CreateWindow());
		}

		/// <summary>
		/// Creates the Help application, its pane, menu and theme, and a window that shows them.
		/// </summary>
		public static Form CreateWindow()
		{
			HelpApplication application = new HelpApplication();
			application.Initialise();
			PaneBaseControl pane = application.GetPane(new ChangePaneContentsEventArgs());
			MenuController menuController = new MenuController();
			pane.Controller.SetUpApplicationMenu(menuController);
			pane.Controller.SetUpDialogs(menuController);
			pane.CurrentTheme = new Theme();

			Form window = new Form();
			window.Text = "Help";
			window.StartPosition = FormStartPosition.Manual;
			window.Bounds = Screen.PrimaryScreen.Bounds;
			pane.Dock = DockStyle.Fill;
			window.Controls.Add(pane);
			return window;
		}
	}
}
