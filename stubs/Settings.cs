// Stand-in for the Torrimex Navsuite framework (the maker's, not to be had): only what the Help application calls.
using System;
using System.Collections;
using System.Configuration;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Torrimex.Navsuite.Common.ConfigAddIns;

namespace Torrimex.Navsuite.Common.ConfigAddIns
{
	public enum ProductCode
	{
		Cyvofen8000i,
		GB40
	}

	/// <summary>
	/// The host's appSettings, with defaults that open the shipped manual.
	/// </summary>
	public static class AppSettingsHelper
	{
		public static ProductCode Product
		{
			get { return (ProductCode)Enum.Parse(typeof(ProductCode), Setting("Product", "Cyvofen8000i")); }
		}

		public static string ImageResourceBasePath
		{
			get { return Setting("ImageResourceBasePath", "Torrimex.Navsuite.Applications.Help"); }
		}

		internal static string Setting(string key, string fallback)
		{
			return ConfigurationManager.AppSettings[key] ?? fallback;
		}
	}
}

namespace Torrimex.Navsuite.SharedLocalModules
{
	public static class DataDirectoryHelper
	{
		/// <summary>
		/// The manuals folder; a relative one is taken from the program's folder.
		/// </summary>
		public static string ManualsPath
		{
			get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, AppSettingsHelper.Setting("ManualsPath", "Manuals")); }
		}
	}

	/// <summary>
	/// Loads the bitmaps that the loaded assemblies embed.
	/// </summary>
	public sealed class ImageLoader
	{
		public static readonly ImageLoader IL = new ImageLoader();

		/// <summary>
		/// The bitmap in the manifest resource of that name, or null.
		/// </summary>
		public Bitmap GetBitmap(string resourceName)
		{
			foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
			{
				Stream stream = assembly.IsDynamic ? null : assembly.GetManifestResourceStream(resourceName);
				if (stream != null)
					return new Bitmap(stream);
			}
			return null;
		}
	}
}

namespace Torrimex.Toolkit.LanguageTranslation
{
	/// <summary>
	/// Language translation for the configured language.
	/// </summary>
	public static class LT
	{
		/// <summary>
		/// The text in the configured language: the stand-in holds no translations, so the text itself.
		/// </summary>
		public static string Get(string text)
		{
			return text;
		}

		/// <summary>
		/// The file in the folder that the pattern names for the configured language code.
		/// </summary>
		public static string GetLanguageSpecificFilePath(string pattern, string folder)
		{
			return Path.Combine(folder, string.Format(pattern, AppSettingsHelper.Setting("Language", "en")));
		}
	}
}

namespace Torrimex.Navsuite.Common
{
	public enum UIMode
	{
		FULL
	}

	/// <summary>
	/// Orders controls across the screen: row by row, left to right.
	/// </summary>
	public sealed class FocusPolicy2D : IComparer
	{
		public int Compare(object x, object y)
		{
			Point a = ((Control)x).PointToScreen(Point.Empty);
			Point b = ((Control)y).PointToScreen(Point.Empty);
			return a.Y != b.Y ? a.Y.CompareTo(b.Y) : a.X.CompareTo(b.X);
		}
	}

	/// <summary>
	/// Gives a pane's controls their focus order.
	/// </summary>
	public sealed class PaneFocusManager
	{
		private IComparer _policy;

		public void SetPolicy(FocusPolicy2D policy)
		{
			this._policy = policy;
		}

		/// <summary>
		/// Orders the controls that take focus, the whole pane's or only the menu's, by the policy.
		/// </summary>
		public void SetFocusableControls(bool wholePane, Control pane, Control menu)
		{
			ArrayList controls = new ArrayList();
			Collect(wholePane ? pane : menu, controls);
			if (this._policy != null)
				controls.Sort(this._policy);
			for (int i = 0; i < controls.Count; i++)
				((Control)controls[i]).TabIndex = i;
		}

		private static void Collect(Control parent, ArrayList controls)
		{
			foreach (Control control in parent.Controls)
			{
				if (control.TabStop)
					controls.Add(control);
				Collect(control, controls);
			}
		}
	}
}
