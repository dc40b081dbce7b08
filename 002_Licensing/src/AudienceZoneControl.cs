using System;
using System.Linq;
using System.Windows.Forms;

namespace Licensing
{
    /// <summary>
    /// Control to configure the selected audience zone: shows the areas view of the zone's node.
    /// </summary>
    internal class AudienceZoneControl : UserControl
    {
        private readonly IDocumentState project;
        private readonly IObservableSeries<IGroupNode2> zones;
        private readonly IRecordOpener areasControllerFactory;
        private AudienceZone zone;
        private IRecordScope areasController;

        public AudienceZoneControl(IDocumentState project, IObservableSeries<IGroupNode2> zones, IValueHolder3 highlightedObject, IRecordOpener areasControllerFactory)
        {
            Validation.ArgumentGuard.ThrowIfNullNamed(project, "project");
            Validation.ArgumentGuard.ThrowIfNullNamed(zones, "zones");
            Validation.ArgumentGuard.ThrowIfNullNamed(areasControllerFactory, "areasControllerFactory");
            this.project = project;
            this.zones = zones;
            this.areasControllerFactory = areasControllerFactory;
            project.OwnerChanged += OnOwnerChanged;
        }

        private void OnOwnerChanged(object sender, EventArgs e)
        {
            if (project.SelectedZone == zone)
                return;

            CloseAreasController();
            zone = project.SelectedZone;
            // The zone's node is the one whose Tag is the legacy zone object.
            IGroupNode2 node = zone == null ? null : zones.Items.FirstOrDefault(item => item.Tag == (object) zone);
            if (node == null)
                return;

            areasController = areasControllerFactory.Create(node);
            var view = areasController.View as Control;
            if (view != null)
            {
                view.Dock = DockStyle.Fill;
                Controls.Add(view);
            }
        }

        private void CloseAreasController()
        {
            if (areasController == null)
                return;
            var view = areasController.View as Control;
            if (view != null)
                Controls.Remove(view);
            // Disposing the controller also disposes its view.
            areasController.Dispose();
            areasController = null;
        }

        protected override void Dispose(bool disposing)
        {
            project.OwnerChanged -= OnOwnerChanged;
            if (disposing)
                CloseAreasController();
            base.Dispose(disposing);
        }
    }
}
