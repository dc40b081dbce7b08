namespace BRASATRA.Focus.Properties {
    
    internal sealed partial class Settings {
        
        private global::Geometry.EventHub2<object, global::System.ComponentModel.PropertyChangedEventArgs> changes;
        
        private bool raisingSettingsLoaded;
        
        /// <summary>
        /// Raises SettingsLoaded once per load, as .NET does: Mono raises it again when a handler
        /// sets a value that Upgrade cleared, which would run the handler (and Upgrade) endlessly.
        /// </summary>
        protected override void OnSettingsLoaded(object sender, global::System.Configuration.SettingsLoadedEventArgs e) {
            ReadBlankAsDefault(this.PropertyValues);
            if (this.raisingSettingsLoaded) {
                return;
            }
            this.raisingSettingsLoaded = true;
            try {
                base.OnSettingsLoaded(sender, e);
            }
            finally {
                this.raisingSettingsLoaded = false;
            }
        }
        
        /// <summary>
        /// Mono saves a value that was never set, and an empty text, as a blank line, which it reads back as that
        /// blank (or as an empty text, where nothing was stored yet): a blank reads as the default.
        /// </summary>
        internal static void ReadBlankAsDefault(global::System.Configuration.SettingsPropertyValueCollection values) {
            foreach (global::System.Configuration.SettingsPropertyValue value in values) {
                if (string.IsNullOrWhiteSpace(value.SerializedValue as string)) {
                    value.SerializedValue = null;
                }
            }
        }
        
        /// <summary>
        /// Setting changes for listeners that keep their subscription in a SubscriptionTable: the
        /// hub holds the table weakly, so a listener is dropped together with its owner.
        /// </summary>
        public global::Geometry.EventHub2<object, global::System.ComponentModel.PropertyChangedEventArgs> Changes {
            get {
                if (this.changes == null) {
                    this.changes = new global::Geometry.EventHub2<object, global::System.ComponentModel.PropertyChangedEventArgs>();
                    this.PropertyChanged += (sender, e) => this.changes.Raise(sender, e);
                }
                return this.changes;
            }
        }
    }
}
