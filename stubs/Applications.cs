// Stand-in for the Torrimex Navsuite framework (the maker's, not to be had): only what the Help application calls.
using System;
using System.Drawing;
using System.Windows.Forms;
using Torrimex.Navsuite.Common;
using Torrimex.Navsuite.Common.UI;
using Torrimex.Navsuite.UI;

namespace Torrimex.Navsuite.Applications.Common
{
	/// <summary>
	/// The host's request for an application's pane.
	/// </summary>
	public class ChangePaneContentsEventArgs : EventArgs
	{
	}

	/// <summary>
	/// A Navsuite application: the host initialises it, then asks it for its pane.
	/// </summary>
	public abstract class ApplicationBase
	{
		public abstract void Initialise();

		protected abstract PaneBaseControl DeliverPaneChild(ChangePaneContentsEventArgs paneArgs);

		/// <summary>
		/// The host's call for the application's pane.
		/// </summary>
		public PaneBaseControl GetPane(ChangePaneContentsEventArgs paneArgs)
		{
			return this.DeliverPaneChild(paneArgs);
		}
	}

	/// <summary>
	/// Links a pane with the host's menus and dialogs.
	/// </summary>
	public abstract class ControllerBase
	{
		public abstract void SetUpApplicationMenu(MenuController menuController);

		public abstract void SetUpDialogs(MenuController menuController);
	}

	/// <summary>
	/// The base of an application's pane: borders round it, the menu at its right, and the region they leave.
	/// </summary>
	public class PaneBaseControl : UserControl
	{
		protected Panel pnlPane = new Panel();
		protected Panel pnlBorderLeft = new Panel();
		protected Panel pnlBorderRight = new Panel();
		protected Panel pnlBorderTop = new Panel();
		protected Panel pnlBorderBottom = new Panel();
		protected Panel pnlMenus = new Panel();
		protected HelpProvider _HelpProvider = new HelpProvider();
		protected PaneFocusManager _PaneFocusManager = new PaneFocusManager();
		protected NavMenu _ApplicationMenu;
		protected Theme _currentTheme;

		public PaneBaseControl()
		{
			this.pnlBorderLeft.Dock = DockStyle.Left;
			this.pnlBorderRight.Dock = DockStyle.Right;
			this.pnlBorderTop.Dock = DockStyle.Top;
			this.pnlBorderBottom.Dock = DockStyle.Bottom;
			this.pnlBorderLeft.Width = this.pnlBorderRight.Width = this.pnlBorderTop.Height = this.pnlBorderBottom.Height = 4;
			this.pnlMenus.Dock = DockStyle.Right;
			this.pnlMenus.Width = 140;
			this.pnlPane.Dock = DockStyle.Fill;
			this.pnlPane.Controls.AddRange(new Control[] { this.pnlMenus, this.pnlBorderLeft, this.pnlBorderRight, this.pnlBorderTop, this.pnlBorderBottom });
			this.Controls.Add(this.pnlPane);
		}

		public ControllerBase Controller { get; set; }

		/// <summary>
		/// The application's menu, shown in pnlMenus.
		/// </summary>
		public NavMenu ApplicationMenu
		{
			get { return this._ApplicationMenu; }
			set
			{
				this.pnlMenus.Controls.Clear();
				this._ApplicationMenu = value;
				value.Dock = DockStyle.Fill;
				this.pnlMenus.Controls.Add(value);
			}
		}

		public Theme CurrentTheme
		{
			set
			{
				this._currentTheme = value;
				this.RefreshTheme();
			}
		}

		/// <summary>
		/// The part of pnlPane that the borders and the menu leave to the application.
		/// </summary>
		public Rectangle AvailableRegion
		{
			get
			{
				return Rectangle.FromLTRB(this.pnlBorderLeft.Width, this.pnlBorderTop.Height,
					this.ClientSize.Width - this.pnlBorderRight.Width - this.pnlMenus.Width, this.ClientSize.Height - this.pnlBorderBottom.Height);
			}
		}

		protected bool HasOpenDialogs
		{
			get { return this.ParentForm != null && this.ParentForm.OwnedForms.Length > 0; }
		}

		protected virtual UIMode PaneMode
		{
			get { return UIMode.FULL; }
		}

		protected virtual void RefreshTheme()
		{
			this.pnlBorderLeft.BackColor = this.pnlBorderRight.BackColor = this.pnlBorderTop.BackColor = this.pnlBorderBottom.BackColor
				= this._currentTheme.GetColor("PageTitleBackColor");
		}

		/// <summary>
		/// Gives the menu alone the focus order, as while a dialog is open.
		/// </summary>
		protected virtual void SetFocusableControls()
		{
			this._PaneFocusManager.SetFocusableControls(false, this, this._ApplicationMenu);
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			this.SetFocusableControls();
		}
	}
}
