namespace Licensing
{
    using BRASATRA.Focus.Model;
    using global::Geometry;

#pragma warning disable

    /// <summary>
    /// Implements <see cref="IRefreshable" />.
    /// </summary>
    internal class LogoPanelUpdater : IRefreshable
    {
        private readonly IValueHolder logoPanel;
        private readonly IPickable sourcePicker;

        /// <summary>
        /// Initializes a new instance of the <see cref="LogoPanelUpdater" /> class.
        /// </summary>
        /// <param name="panelLogo">The panelLogo.</param>
        /// <param name="getSelectedSoundSource">The getSelectedSoundSource.</param>
        public LogoPanelUpdater(IValueHolder panelLogo, IPickable getSelectedSoundSource)
        {
            Validation.ArgumentGuard.ThrowIfNullNamed(panelLogo, "panelLogo");
            Validation.ArgumentGuard.ThrowIfNullNamed(getSelectedSoundSource, "getSelectedSoundSource");
            logoPanel = panelLogo;
            sourcePicker = getSelectedSoundSource;
        }

        public void UpdateLogo()
        {
            // The return value is ignored, so panel has to be non-null here. A Tag that is not an
            // ISoundSourceItem makes the as cast null and throws on Owner.
            sourcePicker.TryFindSelectedSource(out var panel);
            logoPanel.CurrentSystem = (panel.Tag as ISoundSourceItem).Owner;
        }
    }
}
