/*
 * A plain mutable node with a kind, description, id, channel slot and parent link. The setters
 * make no checks.
 */
namespace DspConfiguration {
    public class SchemaNode {
        private string kind;
        private string description;
        private long id;
        private ChannelSlot slot;
        /// <summary>
        /// Null means no parent. Setting it updates nothing else, because nodes keep no child list.
        /// </summary>
        private SchemaNode parent;

        public string Kind {
            get { return kind; }
            set { kind = value; }
        }

        public string Description {
            get { return description; }
            set { description = value; }
        }

        public long Id {
            get { return id; }
            set { id = value; }
        }

        public ChannelSlot Slot {
            get { return slot; }
            set { slot = value; }
        }

        public SchemaNode Parent {
            get { return parent; }
            set { parent = value; }
        }
    }
}
