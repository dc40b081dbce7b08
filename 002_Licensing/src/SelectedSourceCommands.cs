/*
 * Runs play and stop against the sound source whose Tag matches the current selection value.
 * Nothing happens if no source matches.
 */
using System;
using System.Linq;

namespace Licensing {
    internal class SelectedSourceCommands: IPlaybackControl2 {
        private readonly IStateQuery stateQuery;
        private readonly IObservableSeries<IPanelModel> soundSources;
        private readonly IValueHolder3 selection;

        public SelectedSourceCommands( IStateQuery stateQuery, IObservableSeries<IPanelModel> soundSources, IValueHolder3 selection ) {
            this.stateQuery = stateQuery;
            this.soundSources = soundSources;
            this.selection = selection;
        }

        public void Play() {
            this.ApplyToSelected( this.StartSource );
        }

        public void Stop() {
            this.ApplyToSelected( this.StopSource );
        }

        private void ApplyToSelected( Action<IPanelModel> action ) {
            IPanelModel selected = this.FindSelected();
            if ( selected != null ) {
                action( selected );
            }
        }

        private IPanelModel FindSelected() {
            // Tags are compared with ==, and the first match wins; later sources with the same Tag
            // are ignored.
            return this.soundSources.Items.FirstOrDefault( source => source.Tag == this.selection.Value );
        }

        private void StartSource( IPanelModel source ) {
            // Both commands end in Rebuild. They differ only in the state query that gates it,
            // CanStart for play and IsActive for stop, and that query runs before the rebuild.
            if ( this.stateQuery.CanStart( source ) ) {
                source.Rebuild();
            }
        }

        private void StopSource( IPanelModel source ) {
            if ( this.stateQuery.IsActive( source ) ) {
                source.Rebuild();
            }
        }
    }
}
