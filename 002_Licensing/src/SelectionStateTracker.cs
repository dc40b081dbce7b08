/*
 * Derives a playback state for the current selection by finding which observed series holds an
 * item tagged with the selected value. The state is recomputed, and StateChanged raised, when the
 * selection changes or any series gains items. The State getter also recomputes lazily if the
 * selection moved without an event, but that update is silent.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Licensing
{
    internal class SelectionStateTracker : IStateHolder
    {

        private readonly List<IObservableSeries<ITaggable>> seriesList;
        private readonly IValueHolder3 selection;
        private PlaybackState2 state;
        private object lastValue;
        public SelectionStateTracker(IObservableSeries<IGroupNode2> groups, IObservableSeries<IPresetSource> presets, IObservableSeries<IPanelModel> panels, IObservableSeries<IExecutableNode> nodes, IValueHolder3 selection)
        {
            seriesList = new List<IObservableSeries<ITaggable>>();
            seriesList.Add(groups);
            seriesList.Add(panels);
            // Order matters: ComputeState lets a later series overwrite an earlier match, so
            // groups lose to panels, panels to presets, and presets to nodes.
            seriesList.Add(presets);
            seriesList.Add(nodes);
            groups.ItemsAdded += this.OnItemsAdded;
            panels.ItemsAdded += this.OnItemsAdded;
            presets.ItemsAdded += this.OnItemsAdded;
            nodes.ItemsAdded += this.OnItemsAdded;
            this.selection = selection;
            this.selection.ValueChanged += this.OnSelectionChanged;
        }

        public PlaybackState2 State
        {
            get
            {
                if (lastValue != selection.Value)
                {
                    // This writes the field directly rather than through the setter, so this path
                    // never raises StateChanged.
                    lastValue = selection.Value;
                    state = ComputeState(selection.Value);
                }
                return state;
            }
            private set
            {
                if (value != state)
                {
                    state = value;
                    RaiseStateChanged();
                }
            }
        }

        /// <summary>
        /// Newly added items may carry the selected tag, so the state is recomputed against the
        /// current selection.
        /// </summary>
        private void OnItemsAdded<T>(IEnumerable<T> items) { OnSelectionChanged(selection.Value); }

        private void OnSelectionChanged(object value)
        {
            lastValue = value;
            State = ComputeState(value);
        }

        private PlaybackState2 ComputeState(object value)
        {
            if (value == null)
            {
                // No selection maps to Error, and a selection found in no series stays Stopping.
                return PlaybackState2.Error;
            }

            var result = PlaybackState2.Stopping;
            foreach (var series in seriesList)
            {
                // Tags are matched by reference, and the last matching series supplies its
                // Summary.
                if (series.Items.Any(item => item.Tag == value))
                {
                    result = series.Summary;
                }

            }

            return result;
        }

        private void RaiseStateChanged()
        {
            Action stateChangedCopy;
            stateChangedCopy = this.StateChanged;
            if (stateChangedCopy != null)
            {
                stateChangedCopy();
            }
        }

        public event Action StateChanged;
    }
}
