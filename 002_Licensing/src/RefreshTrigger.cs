/*
 * Resets the panel controller whenever the value holder reports a change, ignoring the new value
 * itself.
 */
#pragma warning disable 1591

namespace Licensing
{
	internal class RefreshTrigger
	{
		private readonly IPanelController panel;
		private readonly IValueHolder3 selection;

		public RefreshTrigger(IPanelController panelController, IValueHolder3 valueHolder)
		{
			panel = panelController;
			selection = valueHolder;
			selection.ValueChanged += OnValueChanged;
		}

		private void OnValueChanged(object value)
		{
			panel.Reset();
		}
	}
}
