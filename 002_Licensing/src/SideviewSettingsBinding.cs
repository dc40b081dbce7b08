/*
 * Binds the side view settings view to its sources. It sets the legend label from the viewport and
 * keeps the legend's open state in step with the enabled state. It mirrors the ready flag onto the
 * view as ResultsReady. An options request is forwarded as a Moved change notification.
 */
using System.ComponentModel.Composition;

#pragma warning disable 1591

namespace Licensing
{
	[Export]
	internal class SideviewSettingsBinding : IObjectProvider
	{
		private readonly s4fgi.ISideViewSettingsView      view;
		private readonly IFlagSource     readySource;
		private readonly IEnabledState   legendState;
		private readonly IChangeNotifier notifier;
		public SideviewSettingsBinding(s4fgi.ISideViewSettingsView settingsView, IFlagSource flagSource, IEnabledState enabledState, IViewPort viewPort,
		IChangeNotifier changeNotifier)
		{
			view = settingsView;
			readySource = flagSource;
			legendState = enabledState;
			notifier = changeNotifier;
			view.SetLegend(viewPort.SideViewLabel);
			view.LegendOpen = legendState.ColorLegendOpen;
			view.OptionsRequested += OnMoved;
			// Copies the current ready state before subscribing, so the view is correct even if
			// StateChanged never fires.
			UpdateReady();
			readySource.StateChanged += OnReadyChanged;
			view.LegendToggled += OnColorLegendToggled;
		}

		public object GetValue()
		{
			return view.GetView();
		}

		private void OnColorLegendToggled()
		{
			legendState.ColorLegendOpen = view.LegendOpen;
		}

		private void OnReadyChanged()
		{
			view.ResultsReady = readySource.IsReady;
		}

		private void OnMoved()
		{
			notifier.NotifyChange(ChangeKind.Moved);
		}

		private void UpdateReady()
		{
			view.ResultsReady = readySource.IsReady;
		}
	}

}
