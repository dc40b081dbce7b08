/*
 * Exported lookup that builds a ReceiverProjection for a given receiver. It passes in the shared
 * global max height and the four shared collections, so every projection watches the same model
 * data.
 */
using System;
using System.ComponentModel.Composition;

namespace Licensing
{
	[Export]
	internal class ReceiverProjectionFactory : IPartLookup<IExecutableNode>
	{
		// Fields
		private IScalable maxHeight;
		private IObservableSeries<IPanelModel> sources;
		private IObservableSeries<IGroupNode2> zones;
		private IObservableSeries<IExecutableNode> receivers;
		private IObservableSeries<IPresetSource> segments;

		public ReceiverProjectionFactory(IScalable globalMaxHeight, IObservableSeries<IPanelModel> soundSources, IObservableSeries<IGroupNode2> audienceZones, IObservableSeries<IExecutableNode> receiverCollection, IObservableSeries<IPresetSource> segmentCollection)
		{
			// Each dependency is checked up front, so a missing one fails at construction with a
			// message naming it, not later when a projection is created.
			if (null == globalMaxHeight) {
				throw new ArgumentNullException("Cannot create receiver "
					+"projection factory without valid global max height.");
			}
			if (null == soundSources) {
				throw new ArgumentNullException("Cannot create receiver "
					+"projection factory without valid soundsource collection.");
			}
			if (null == audienceZones) {
				throw new ArgumentNullException("Cannot create receiver "
					+"projection factory without valid audience zone collection.");
			}
			if (null == receiverCollection) {
				throw new ArgumentNullException("Cannot create receiver "
					+"projection factory without valid receiver collection.");
			}
			if (null == segmentCollection) {
				throw new ArgumentNullException("Cannot create receiver "
					+"projection factory without valid horizontal-line-segment collection.");
			}
			maxHeight = globalMaxHeight;
			sources = soundSources;
			zones = audienceZones;
			receivers = receiverCollection;
			segments = segmentCollection;
		}

		public IScope2 CreateProjection(IExecutableNode receiver)
		{
			// Each call returns a new projection with its own subscriptions, which its Dispose
			// releases.
			return new ReceiverProjection(receiver, maxHeight, sources, zones, receivers, segments);
		}
	}
}
