/*
 * Pairs a key with display text as a channel item that does not change after construction. The
 * constructor sets both through private setters, and ToString returns the display text rather than
 * the key.
 */
namespace Licensing
{
    using s4fgi;

    internal class LabelledItem : IChannelItem
    {
        private string key;
        private string displayText;

        internal LabelledItem(string key, string displayText)
        {
            this.Key = key;
            this.DisplayText = displayText;
        }

        public string Key
        {
            get
            {
                return this.key;
            }

            private set
            {
                this.key = value;
            }
        }

        public string DisplayText
        {
            get
            {
                return this.displayText;
            }

            private set
            {
                this.displayText = value;
            }
        }

        public override string ToString()
        {
            return this.DisplayText;
        }
    }
}
