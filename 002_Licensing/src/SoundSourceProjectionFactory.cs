/*
 * Exported factory that validates and holds the shared inputs for sound source projections. These
 * are the global max height, the options, and the observable series of sound sources, zones,
 * receivers and line segments. It builds one SoundSourceProjectionModel per panel. Every
 * constructor argument is checked for null before any field is set.
 */
using System;
using System.ComponentModel.Composition;

namespace Licensing {
    [Export] class SoundSourceProjectionFactory : IPartLookup<IPanelModel> {
        private readonly IScalable maxHeight;
        private readonly IObservableSeries<IPanelModel> soundSources;
        private readonly IObservableSeries<IGroupNode2> zones;
        private readonly IObservableSeries<IExecutableNode> receivers;
        private readonly IObservableSeries<IPresetSource> lineSegments;
        private readonly IStatusReader options;

        public SoundSourceProjectionFactory(IScalable maxHeight, IObservableSeries<IPanelModel> soundSources, IObservableSeries<IGroupNode2> zones, IObservableSeries<IExecutableNode> receivers, IObservableSeries<IPresetSource> lineSegments, IStatusReader options) {
            if (maxHeight == null) {
                throw new ArgumentNullException("Cannot create sound source projection factory " + "without valid global max height.");
            }

            if (options == null) {
                throw new ArgumentNullException("Cannot create sound source projection factory " + "without valid options.");
            }

            if (soundSources == null) {
                throw new ArgumentNullException("Cannot create sound source projection factory " + "without valid soundsource collection.");
            }

            if (zones == null) {
                throw new ArgumentNullException("Cannot create sound source projection factory " + "without valid audience zone collection.");
            }

            if (receivers == null) {
                throw new ArgumentNullException("Cannot create sound source projection factory " + "without valid receiver collection.");
            }

            if (lineSegments == null) {
                throw new ArgumentNullException("Cannot create sound source projection factory " + "without valid horizontal-line-segment collection.");
            }

            this.maxHeight = maxHeight;
            this.soundSources = soundSources;
            this.zones = zones;
            this.receivers = receivers;
            this.lineSegments = lineSegments;
            this.options = options;
        }

        /// <summary>
        /// Each call creates a new SoundSourceProjectionModel that subscribes to all these shared
        /// sources. That model is IDisposable even though only IScope2 is returned, and disposing
        /// it releases those subscriptions.
        /// </summary>
        public IScope2 CreateProjection(IPanelModel panel) {
            return new SoundSourceProjectionModel(panel, this.maxHeight, this.soundSources, this.zones, this.receivers, this.lineSegments, this.options);
        }
    }
}
