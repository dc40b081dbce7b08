/*
 * Adds a named area to an audience zone's geometry when an editing session opens, and removes an
 * area when it closes. Each change is followed by a change notification on the zone, marked as
 * coming from the GUI. Both entry points first get the model object from the node's or item's Tag
 * through a guarded cast helper.
 */
using BRASATRA.Focus.Model;

namespace Licensing {
    internal class AudienceZoneEditor: ISessionController {
        private readonly IDocumentState audienceZonesFactory;

        public AudienceZoneEditor( IDocumentState audienceZonesFactory ) {
            this.audienceZonesFactory = audienceZonesFactory;
        }

        public void OpenSession( IGroupNode2 audienceZone ) {
            AudienceZone zone = this.GetZone( audienceZone );
            double width = zone.GetWidthMetric() + 3;
            int count = zone.Geometry.AreaCount;
            // The new area sits at Thickness * count / (count + 1). With Thickness 12 and two
            // existing areas it starts at 8; with no areas it starts at 0.
            zone.Geometry.AddNamedArea( zone, zone.Thickness * count / (count + 1), zone.Thickness, width, width, Anchor.Start, false );
            zone.NotifyChanged( this, BRASATRA.Focus.Model.AudienceZoneChangedTypes.Profile, BRASATRA.Focus.Model.ProjectChangedStage.FromGUI );
        }

        public void CloseSession( IEditableItem item ) {
            AreaComparer area = this.GetArea( item );
            // The area is removed before the zone is notified, so the notification follows the
            // change. area.Display must be an AudienceZone or the cast below throws.
            area.Remove( audienceZonesFactory );
            ((AudienceZone)area.Display).NotifyChanged( this, BRASATRA.Focus.Model.AudienceZoneChangedTypes.ProfileAreaRemoved, BRASATRA.Focus.Model.ProjectChangedStage.FromGUI );
        }

        private AudienceZone GetZone( IGroupNode2 node ) {
            AudienceZone zone = node.Tag as AudienceZone;
            if ( zone == null ) {
                throw new System.InvalidOperationException( "The zone's SelectionObject should be its legacy pendant." );
            }
            return zone;
        }

        private AreaComparer GetArea( IEditableItem item ) {
            AreaComparer area = item.Tag as AreaComparer;
            if ( area == null ) {
                throw new System.InvalidOperationException( "The area's SelectionObject should be its legacy pendant." );
            }
            return area;
        }
    }
}
