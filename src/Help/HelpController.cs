/*
 * Routes Help menu actions to the HelpPaneForm. SetUpApplicationMenu fetches the Help menu with
 * this controller's handlers attached, and each handler switches the menu's current panel, calls
 * the matching pane method, or both. The field _helpSection records whether radar, sounder or NMEA
 * diagnostics or the main help is active: the launch handlers set it and the return handlers reset
 * it to Help. DoScroll swaps in the scroller panel, and DoScrollerClosed reads _helpSection to
 * choose which panel to put back.
 */
using System.Collections;
using System.Reflection;

using Torrimex.Navsuite.Common.UI;
using Torrimex.Navsuite.Applications.Common;
using Torrimex.Navsuite.DataCommon;
using Torrimex.Navsuite.UI;

namespace Torrimex.Navsuite.Applications.Help
{
	[Obfuscation( Feature="renaming" )]
	internal enum DiagnosticSection
	{
		/// <summary>
		/// Radar is pinned to 0 and the later members follow in declaration order; DoScrollerClosed
		/// switches on these values.
		/// </summary>
		Radar = 0,
		Sounder,
		NMEA,
		Help
	};

	/// <summary>
	/// Help Controller
	///	The Controller links the Help Pane (HelpPaneForm) with the Application's menus,
	///	passing menu actions on to the pane.
	/// </summary>
	public sealed class HelpController : ControllerBase
	{
		private HelpPaneForm _pane;

		/// <summary>
		/// Starts as Help, so closing the scroller before any diagnostic launch restores MainPanel;
		/// the launch handlers set it and the return handlers reset it to Help.
		/// </summary>
		DiagnosticSection _helpSection = DiagnosticSection.Help;

		/// <summary>
		/// Construct the Controller for the given Pane
		/// </summary>
		/// <param name="pane">The Controllers View of the Application.</param>
		/// <param name="app">The Applications Instance onto which we link.</param>
		public HelpController( HelpPaneForm pane, HelpApplication app)
		{
			// Only the pane is kept, and every handler works through it.
			_pane = pane;
		}

		public override void SetUpApplicationMenu(MenuController menuController)
		{
			// The menu is assigned here, before the panel and button calls below, because those
			// calls reach it through _pane.ApplicationMenu.
			_pane.ApplicationMenu = menuController.GetMenu(ApplicationMenu.Help, GetApplicationMenuDelegates());
			_pane.ApplicationMenu.SetCurrentPanel("MainPanel");
			// The main panel opens with the move-up-level and previous-topic buttons in the
			// LeftClickedDisabled state.
			_pane.ApplicationMenu.GetButton("MainPanel", "btnMoveUpLevel").State = ButtonState.LeftClickedDisabled;
			_pane.ApplicationMenu.GetButton("MainPanel", "btnPreviousTopic").State = ButtonState.LeftClickedDisabled;
		}

		public override void SetUpDialogs(MenuController menuController)
		{
		}
		
		private ArrayList GetApplicationMenuDelegates()
		{
			// An untyped ArrayList is used because the list holds a mix of
			// MultiChangedEventHandler, ScrollerValueChangedDelegate and
			// ScrollerValueChangedCloseDelegate instances.
			ArrayList methods = new ArrayList();

			methods.Add(new MultiChangedEventHandler(DoLaunchRadarDiagnostics));
			methods.Add(new MultiChangedEventHandler(DoLaunchSounderDiagnostics));
			methods.Add(new MultiChangedEventHandler(DoLaunchNMEAData));
			methods.Add(new MultiChangedEventHandler(DoRefreshRadarData));
			methods.Add(new MultiChangedEventHandler(DoScroll));
			methods.Add(new MultiChangedEventHandler(DoReturnFromRadarDiagnostics));
			methods.Add(new MultiChangedEventHandler(DoRefreshSounderData));
			methods.Add(new MultiChangedEventHandler(DoReturnFromSounderDiagnostics));
			methods.Add(new MultiChangedEventHandler(DoRefreshNMEAData));
			methods.Add(new MultiChangedEventHandler(DoReturnFromNMEAData));
			methods.Add(new ScrollerValueChangedDelegate(DoScrollerChanged));
			methods.Add(new ScrollerValueChangedCloseDelegate(DoScrollerClosed));
			methods.Add(new MultiChangedEventHandler(DoMoveUpLevel));
			methods.Add(new MultiChangedEventHandler(DoNextTopic));
			methods.Add(new MultiChangedEventHandler(DoPreviousTopic));

			return methods;
		}

		private void DoLaunchRadarDiagnostics(object sender, MultiChangedEventArgs e)
		{
			// Records Radar, so that closing the scroller later switches the menu to RadarPanel.
			_helpSection = DiagnosticSection.Radar;
			_pane.LaunchRadarDiagnostics();
		}

		private void DoLaunchSounderDiagnostics(object sender, MultiChangedEventArgs e)
		{
			// Records Sounder before switching to SounderPanel, so that a later scroller close
			// returns to that panel.
			_helpSection = DiagnosticSection.Sounder;
			_pane.ApplicationMenu.SetCurrentPanel("SounderPanel");
			_pane.LaunchSounderDiagnostics();
		}

		private void DoLaunchNMEAData(object sender, MultiChangedEventArgs e)
		{
			_helpSection = DiagnosticSection.NMEA;
			_pane.ApplicationMenu.SetCurrentPanel("NMEAPanel");
			_pane.LaunchNMEAData();
		}

		private void DoRefreshRadarData(object sender, MultiChangedEventArgs e)
		{
			_pane.RefreshRadarData();
		}

		private void DoScrollerChanged(object sender, NavScrollerEventArgs e)
		{
			// Passes the scroller's value straight to the pane's grid; the current panel is not
			// changed here.
			_pane.ScrollGrid(e.Value);
		}

		private void DoScrollerClosed(object sender, NavScrollerEventArgs e)
		{
			// Example: launching the sounder sets Sounder, DoScroll shows ScrollerPanel, and
			// closing the scroller lands back on SounderPanel.
			switch (_helpSection)
			{
				case DiagnosticSection.Radar:
					_pane.ApplicationMenu.SetCurrentPanel("RadarPanel");
					break;
				case DiagnosticSection.Sounder:
					_pane.ApplicationMenu.SetCurrentPanel("SounderPanel");
					break;
				case DiagnosticSection.NMEA:
					_pane.ApplicationMenu.SetCurrentPanel("NMEAPanel");
					break;
                case DiagnosticSection.Help:
                    _pane.ApplicationMenu.SetCurrentPanel("MainPanel");
					break;
			}
		}

		private void DoReturnFromRadarDiagnostics(object sender, MultiChangedEventArgs e)
		{
			// Resetting to Help means a scroller opened later from the main panel returns to
			// MainPanel.
			_helpSection = DiagnosticSection.Help;
			_pane.ApplicationMenu.SetCurrentPanel("MainPanel");
			_pane.ReturnFromRadarDiagnostics();
		}

		private void DoRefreshSounderData(object sender, MultiChangedEventArgs e)
		{
			_pane.RefreshSounderData();
		}

		private void DoReturnFromSounderDiagnostics(object sender, MultiChangedEventArgs e)
		{
			_helpSection = DiagnosticSection.Help;
			_pane.ApplicationMenu.SetCurrentPanel("MainPanel");
			_pane.ReturnFromSounderDiagnostics();
		}

		private void DoRefreshNMEAData(object sender, MultiChangedEventArgs e)
		{
			_pane.RefreshNMEAData();
		}

		private void DoReturnFromNMEAData(object sender, MultiChangedEventArgs e)
		{
			_helpSection = DiagnosticSection.Help;
			_pane.ApplicationMenu.SetCurrentPanel("MainPanel");
			_pane.ReturnFromNMEAData();
		}

		private void DoScroll(object sender, MultiChangedEventArgs e)
		{
			// The scroller panel replaces the current one until DoScrollerClosed picks the panel
			// to restore from _helpSection.
			_pane.ApplicationMenu.SetCurrentPanel("ScrollerPanel");
			_pane.DoScroll();
		}

		private void DoMoveUpLevel(object sender, MultiChangedEventArgs e)
		{
			_pane.MoveToPreviousLevel();
		}

		private void DoNextTopic(object sender, MultiChangedEventArgs e)
		{
			_pane.MoveToNextTopic();
		}

		private void DoPreviousTopic(object sender, MultiChangedEventArgs e)
		{
			_pane.MoveToPreviousTopic();
		}
	}
}
