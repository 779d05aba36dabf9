using Torrimex.Navsuite.Applications.Common;

namespace Torrimex.Navsuite.Applications.Help
{
	/// <summary>
	/// The Help application, which also offers radar, sounder and NMEA diagnostics.
	/// </summary>
	public sealed class HelpApplication : ApplicationBase
	{
		#region Construction
		/// <summary>
		/// Standard Construction
		/// </summary>
		public HelpApplication() : base()
		{
		}

		#endregion
		#region Implement ApplicationBase
		/// <summary>
		/// Initialises this Navigation Application
		/// </summary>
		public override void Initialise()
		{
		}

		#endregion
		#region Implementation
		/// <summary>
		/// Creates an instance of the Application's PaneForm.
		/// Creates a Controller and associates that with the form.
		/// </summary>
		/// <param name="paneArgs">Pane Information - we don't do any position calculations</param>
		/// <returns>An instance of the Applications Pane.</returns>
		protected override PaneBaseControl DeliverPaneChild(ChangePaneContentsEventArgs paneArgs)
		{
			// Each call builds a fresh pane with its own controller. paneArgs is never read, so no
			// position or size from it reaches the pane.
			HelpPaneForm    pane     = new HelpPaneForm();

			// The controller keeps a reference to this pane, and the pane gets the controller, so
			// each can reach the other.
			pane.Controller = new HelpController( pane, this);

			return pane;
		}
		#endregion
	}
}
