using System;
using System.Collections.Generic;
using System.Linq;

using BRASATRA.Focus;
using ProcessorArrays;
using s4sogll;

namespace Licensing {
    internal class NoInputTracker: IPlaybackHandle {
        private const string NoInputPrefix = "noinput";
        /// <summary>
        /// Lists the routing inputs of a channel, numbering only the signal paths that have at
        /// least one output without the noinput prefix.
        /// </summary>
        private readonly Channel signalNetwork;
        private object tag;
        private IList<IRoutingEntry> entries;

        public NoInputTracker( Channel signalNetwork ) {
            this.Tag = new object();
            this.Entries = new List<IRoutingEntry>();
            this.signalNetwork = signalNetwork;
            this.signalNetwork.Definition.OutputsChanged += this.Refresh;
            this.Refresh();
        }

        public object Tag {
            get { return tag; }
            private set { tag = value; }
        }

        public event Action Finished;

        public IList<IRoutingEntry> Entries {
            get { return entries; }
            private set { entries = value; }
        }

        private void Refresh() {
            lock ( this.Tag ) {
                IList<IList<OutputSlot>> outputs = this.signalNetwork.Definition.GetOutputs();
                // The list is rebuilt and Finished is raised only when the flat sequence of
                // outputs differs from the stored destinations.
                if ( !this.HasChanged( outputs ) ) {
                    return;
                }
                List<IRoutingEntry> newEntries = new List<IRoutingEntry>();
                int channelIndex = 0;
                for ( int i = 0; i < outputs.Count; i++ ) {
                    IList<OutputSlot> pathOutputs = outputs[ i ];
                    // A path that is all noinput, or empty, is skipped and does not use up a
                    // cabinet number.
                    if ( pathOutputs.All( output => output.Name.StartsWith( NoInputPrefix ) ) ) {
                        continue;
                    }

                    channelIndex++;
                    int channelCount = pathOutputs.Count;
                    for ( int j = 0; j < channelCount; j++ ) {
                        Input request = new Input( FormatName( channelIndex, channelCount, j ) );
                        OutputSlot output = pathOutputs[ j ];
                        newEntries.Add( new TrackedItem( request, i, j, output ) );
                    }
                }
                this.Entries = newEntries;
            }

            // Raised outside the lock so handlers cannot hold it.
            EventRunner.EventRaiser.Raise( this.Finished );
        }

        private bool HasChanged( IEnumerable<IList<OutputSlot>> signalPathOutputsHelper ) {
            int position = 0;
            foreach ( IList<OutputSlot> outputs in signalPathOutputsHelper ) {
                foreach ( OutputSlot output in outputs ) {
                    if ( this.Entries.Count <= position ) {
                        return true;
                    }

                    if ( output != this.Entries[ position ].Destination ) {
                        return true;
                    }

                    position++;
                }
            }
            return this.Entries.Count > position;
        }

        /// <summary>
        /// i is already numbered from 1; an input number is added only when a path has several
        /// channels, as in "Cabinet 2 Input 1".
        /// </summary>
        private static string FormatName( int i, int channelsInPath, int j ) {
            string value = string.Format( "{0} {1}", Strings.Cabinet, i );
            if ( channelsInPath > 1 ) {
                value = value + string.Format( " {0} {1}", Strings.Input, j + 1 );
            }
            return value;
        }
    }
}
