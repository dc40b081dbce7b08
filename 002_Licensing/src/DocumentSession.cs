/*
 * Gathers document state once, in the constructor: areas rebuilt from the audience zones, a key
 * from the span source, a channel group model for the selected source's session, and that
 * session's settings with the document applied. Each property has a private setter used only
 * there.
 */
using System.Collections.Generic;

namespace Licensing {
    internal class DocumentSession : ICacheEntry {
        private IMetrics spanKey;
        private s4siso.ILevelResult areas;
        private s4siso.IChannelGroupModel channelGroups;
        private OptimizerSettings settings;
        public DocumentSession(IDocumentState document, ISpanSource spanSource) {
            Value = new AreaCollection2();
            ((AreaCollection2)Value).Rebuild((IList<AudienceZone>)document.AudienceZones);
            ISoundSourceItem source = document.SelectedSoundSource;
            Key = spanSource.GetSpan();
            // Key is assigned first because the channel group model is built from it.
            Metadata = new ChannelGroupModel(new List<ISoundProject>(){
                source.Session
            }, Key);
            Timestamp = source.Session.GetSettings();
            Timestamp.ApplyModel(document);
        }
        public IMetrics Key {
            get {
                return spanKey;
            }

            private set {
                spanKey = value;
            }
        }
        public s4siso.ILevelResult Value {
            get {
                return areas;
            }

            private set {
                areas = value;
            }
        }
        public s4siso.IChannelGroupModel Metadata {
            get {
                return channelGroups;
            }

            private set {
                channelGroups = value;
            }
        }
        public OptimizerSettings Timestamp {
            get {
                return settings;
            }

            private set {
                settings = value;
            }
        }
    }
}
