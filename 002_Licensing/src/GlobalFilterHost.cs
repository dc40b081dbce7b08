/*
 * Puts a filter panel, built on the sound group network of the scene, into a labelled filter host
 * and hands out the host's view through GetFilter. Each render request from the scene throws the
 * panel away and builds a new one with the same arguments, so the host shows a panel over the
 * network as it is at that moment.
 */
using BRASATRA.Focus;
using s4fgi;
using s4gveq;

namespace Licensing
{
    /// <summary>
    /// Hosts the global filter panel
    /// </summary>
    internal class GlobalFilterHost
    {
        private readonly FilterHost filterHost;

        private readonly SoundScene scene;

        private FilterPanel filterPanel;

        public GlobalFilterHost(SoundScene scene)
        {
            this.scene = scene;
            this.filterHost = ServiceLocator.GetContainer().CreateFilterHost(Strings.GlobalFilterLabel, "GlobalFilter");
            this.filterPanel = new FilterPanel(scene.soundGroupManager.Network, ServiceLocator.GetUnitSettings(), ServiceLocator.GetCurrent(), ThemeManager.CurrentTheme, new FilterDefaults(), null, false);
            this.filterHost.SetContent(this.filterPanel.tlxw());
            scene.RenderRequested += RebuildPanel;
        }

        public object GetFilter()
        {
            return this.filterHost.GetView();
        }

        private void RebuildPanel()
        {
            // The old panel is disposed before its replacement is built, and the host's content is
            // then set to the new panel, so the host never keeps pointing at a disposed panel.
            this.filterPanel.Dispose();
            this.filterPanel = new FilterPanel(this.scene.soundGroupManager.Network, ServiceLocator.GetUnitSettings(), ServiceLocator.GetCurrent(), ThemeManager.CurrentTheme, new FilterDefaults(), null, false);
            this.filterHost.SetContent(this.filterPanel.tlxw());
        }
    }
}
