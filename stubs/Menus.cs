// Stand-in for the Torrimex Navsuite framework (the maker's, not to be had): only what the Help application calls.
using System;
using System.Collections;
using System.IO;
using System.Windows.Forms;
using Torrimex.Navsuite.Common.UI;
using Torrimex.Navsuite.DataCommon;

namespace Torrimex.Navsuite.DataCommon
{
	public delegate void MultiChangedEventHandler(object sender, MultiChangedEventArgs e);

	public delegate void ScrollerValueChangedDelegate(object sender, NavScrollerEventArgs e);

	public delegate void ScrollerValueChangedCloseDelegate(object sender, NavScrollerEventArgs e);

	public class MultiChangedEventArgs : EventArgs
	{
	}

	public class NavScrollerEventArgs : EventArgs
	{
		public NavScrollerEventArgs(int value)
		{
			this.Value = value;
		}

		public int Value { get; private set; }
	}
}

namespace Torrimex.Navsuite.UI
{
	public enum ApplicationMenu
	{
		Help
	}

	/// <summary>
	/// Builds an application's menu from the host's menu definition.
	/// </summary>
	public class MenuController
	{
		/// <summary>
		/// The menu, its controls calling the handlers by the indexes its definition gives.
		/// </summary>
		public NavMenu GetMenu(ApplicationMenu menu, ArrayList handlers)
		{
			NavMenu navMenu = new NavMenu();
			string panel = null;
			using (StreamReader reader = new StreamReader(typeof(MenuController).Assembly.GetManifestResourceStream(menu + ".menu")))
			{
				for (string line = reader.ReadLine(); line != null; line = reader.ReadLine())
				{
					if (line.StartsWith("#"))
						continue;
					string[] fields = line.Split('\t');
					if (fields.Length == 1)
						panel = line;
					else
						navMenu.AddControl(panel, CreateControl(navMenu, fields, (Delegate)handlers[int.Parse(fields[2])]));
				}
			}
			return navMenu;
		}

		private static Control CreateControl(NavMenu navMenu, string[] fields, Delegate handler)
		{
			Control control;
			if (handler is ScrollerValueChangedDelegate)
			{
				NumericUpDown scroller = new NumericUpDown();
				scroller.Maximum = 1000;
				scroller.ValueChanged += delegate { handler.DynamicInvoke(scroller, new NavScrollerEventArgs((int)scroller.Value)); };
				control = scroller;
			}
			else
			{
				MultiButton button = new MultiButton();
				button.Click += delegate
				{
					if (fields.Length > 3)
						navMenu.SetCurrentPanel(fields[3]);
					handler.DynamicInvoke(button, handler is ScrollerValueChangedCloseDelegate ? (EventArgs)new NavScrollerEventArgs(0) : new MultiChangedEventArgs());
				};
				button.Text = fields[1];
				control = button;
			}
			control.Name = fields[0];
			control.Width = 130;
			return control;
		}
	}

	/// <summary>
	/// An application's menu: panels of controls, one panel shown at a time.
	/// </summary>
	public class NavMenu : FlowLayoutPanel
	{
		private Hashtable _panels = new Hashtable();

		public NavMenu()
		{
			this.FlowDirection = FlowDirection.TopDown;
		}

		internal void AddControl(string panel, Control control)
		{
			if (!this._panels.Contains(panel))
				this._panels[panel] = new ArrayList();
			((ArrayList)this._panels[panel]).Add(control);
		}

		public void SetCurrentPanel(string panel)
		{
			this.Controls.Clear();
			this.Controls.AddRange((Control[])((ArrayList)this._panels[panel]).ToArray(typeof(Control)));
		}

		public MultiButton GetButton(string panel, string name)
		{
			foreach (Control control in (ArrayList)this._panels[panel])
			{
				if (control.Name == name)
					return (MultiButton)control;
			}
			return null;
		}

		/// <summary>
		/// Focuses the first control of the shown panel that can take it.
		/// </summary>
		public void InitFocus()
		{
			foreach (Control control in this.Controls)
			{
				if (control.CanFocus)
				{
					control.Focus();
					return;
				}
			}
		}
	}
}
