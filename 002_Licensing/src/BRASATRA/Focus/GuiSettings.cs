namespace BRASATRA.Focus {
    
    internal sealed partial class GuiSettings {
        
        /// <summary>A blank value that Mono read back stands for the default (see Properties.Settings.ReadBlankAsDefault).</summary>
        protected override void OnSettingsLoaded(object sender, global::System.Configuration.SettingsLoadedEventArgs e) {
            global::BRASATRA.Focus.Properties.Settings.ReadBlankAsDefault(this.PropertyValues);
            base.OnSettingsLoaded(sender, e);
        }
    }
}
