/*
 * Keeps the chart's Value equal to the envelope's Loop. The constructor copies Loop into the
 * chart, a chart ValueChanged writes Value back to Loop, and an envelope ReleaseChanged copies
 * Loop into the chart again. GetSourceObject exposes the chart for an editor to host, and Detach
 * removes both handlers.
 */
using BRASATRA.Focus.Model;

namespace Licensing
{
	internal class SyncedItemBinder : IValueBoxAlt
	{
		private IEnvelopeParams envelope;
		private s4fgi.ChartModel chart;
		public SyncedItemBinder(s4fgi.ChartModel chart, IEnvelopeParams envelope)
		{
			this.chart = chart;
			this.envelope = envelope;

			UpdateSource();

			this.chart.ValueChanged += OnSourceChanged;
			this.envelope.ReleaseChanged += OnReleaseChanged;
		}

		public object GetSourceObject()
		{
			return chart;
		}

		public void Detach()
		{
			chart.ValueChanged -= OnSourceChanged;
			envelope.ReleaseChanged -= OnReleaseChanged;
		}

		private void OnSourceChanged()
		{
			envelope.Loop = chart.Value;
		}

		private void OnReleaseChanged()
		{
			UpdateSource();
		}

		private void UpdateSource()
		{
			chart.Value = envelope.Loop;
		}
	}
}
