// Stand-in for the Torrimex Navsuite framework (the maker's, not to be had): only what the Help application calls.
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace Torrimex.Navsuite.Common.UI
{
	public enum ButtonState
	{
		Off,
		Disabled,
		LeftClickedDisabled
	}

	/// <summary>
	/// A menu button; the disabled states disable it.
	/// </summary>
	public class MultiButton : Button
	{
		private ButtonState _state = ButtonState.Off;

		public ButtonState State
		{
			get { return this._state; }
			set
			{
				this._state = value;
				this.Enabled = value == ButtonState.Off;
			}
		}
	}

	public class NavRichTextEditBox : RichTextBox
	{
	}

	public class NavLabel : Label
	{
	}

	public class NavPanel : Panel
	{
	}

	public enum NavScrollButton
	{
		Up,
		PageUp,
		One,
		MoveDown,
		PageDown,
		Down
	}

	public delegate void NavScrollButtonClickedDelegate(object sender, NavScrollButtonClickedEventArgs e);

	public class NavScrollButtonClickedEventArgs : EventArgs
	{
		public NavScrollButtonClickedEventArgs(NavScrollButton button)
		{
			this.Button = button;
		}

		public NavScrollButton Button { get; private set; }
	}

	/// <summary>
	/// Six scroll buttons, top to bottom: to the top, a page up, one up, one down, a page down, to the bottom.
	/// </summary>
	public class NavScrollButtons : UserControl
	{
		private static readonly string[] _labels = { "Top", "PgUp", "Up", "Down", "PgDn", "End" };

		public event NavScrollButtonClickedDelegate ButtonClicked;

		public NavScrollButtons()
		{
			foreach (NavScrollButton which in Enum.GetValues(typeof(NavScrollButton)))
			{
				Button button = new Button();
				button.Text = _labels[(int)which];
				button.Click += delegate
				{
					if (this.ButtonClicked != null)
						this.ButtonClicked(this, new NavScrollButtonClickedEventArgs(which));
				};
				this.Controls.Add(button);
			}
		}

		public Theme CurrentTheme
		{
			set
			{
				foreach (Control button in this.Controls)
				{
					button.BackColor = value.GetColor("PageTitleBackColor");
					button.ForeColor = value.GetColor("PageTitleForeColor");
				}
			}
		}

		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);
			int height = this.Height / this.Controls.Count;
			for (int i = 0; i < this.Controls.Count; i++)
				this.Controls[i].Bounds = new Rectangle(0, i * height, this.Width, height);
		}
	}

	public enum ThemeDimension
	{
		Margin
	}

	/// <summary>
	/// The day theme: its colours, its dimensions and the screen it is drawn for.
	/// </summary>
	public class Theme
	{
		private Hashtable _colors = new Hashtable();

		public Theme()
		{
			this._colors["PageTitleBackColor"] = Color.Navy;
			this._colors["PageTitleForeColor"] = Color.White;
		}

		public Size CurrentScreenResolution
		{
			get { return Screen.PrimaryScreen.Bounds.Size; }
		}

		/// <summary>
		/// A dimension in pixels; the margin is the only one.
		/// </summary>
		public int GetDimension(ThemeDimension dimension)
		{
			return 50;
		}

		public Color GetColor(string name)
		{
			return (Color)this._colors[name];
		}
	}
}
