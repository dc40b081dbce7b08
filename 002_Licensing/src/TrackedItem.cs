/*
 * Immutable routing entry that ties an input to an output slot, together with an index and a
 * channel number. All four values are set once in the constructor, and the private setters keep
 * them fixed afterwards.
 */
using ProcessorArrays;
using s4sogll;

namespace Licensing {
    internal class TrackedItem: IRoutingEntry {
        private int index;
        /// <summary>
        /// Backs the Channel property; the constructor's channel argument is stored here.
        /// </summary>
        private int channelIndex;
        private Input source;
        private OutputSlot destination;

        public TrackedItem( Input source, int index, int channel, OutputSlot destination ) {
            this.Source = source;
            this.Index = index;
            this.Channel = channel;
            this.Destination = destination;
        }

        public int Index {
            get { return index; }
            private set { index = value; }
        }

        public int Channel {
            get { return channelIndex; }
            private set { channelIndex = value; }
        }

        public Input Source {
            get { return source; }
            private set { source = value; }
        }

        public OutputSlot Destination {
            get { return destination; }
            private set { destination = value; }
        }
    }
}
