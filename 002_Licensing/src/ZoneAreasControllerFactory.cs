/*
 * Checks and stores the shared dependencies for zone area panels, and builds a ZoneAreasController
 * for each zone passed to Create. All created controllers share the same zone list, view factory,
 * operations and area factories. Every constructor argument is rejected when null, while the zone
 * itself is checked later by the controller's own constructor. Each returned object is IDisposable
 * and keeps subscriptions to the shared zone list, its zone and its view until it is disposed.
 */
using s4fgi;
using System;

namespace Licensing {
    class ZoneAreasControllerFactory : IRecordOpener {
        private readonly IObservableSeries<IGroupNode2> allZones;
        private readonly ISessionController zoneOperations;
        private readonly IRefresherFactory copyAreasFactory;
        private readonly IDrawingFactory defaultAreaFactory;
        private readonly IDrawingFactory relativeAreaFactory;
        private readonly IZoneAreasViewFactory viewFactory;

        public ZoneAreasControllerFactory(IZoneAreasViewFactory viewFactory, IObservableSeries<IGroupNode2> allZones, ISessionController zoneOperations, IDrawingFactory defaultAreaControllerFactory, IDrawingFactory relativeAreaControllerFactory, IRefresherFactory copyAreasBetweenZonesControllerFactory) {
            if (viewFactory == null) {
                throw new ArgumentNullException("viewFactory");
            }

            if (allZones == null) {
                throw new ArgumentNullException("allZones");
            }

            if (zoneOperations == null) {
                throw new ArgumentNullException("audienceZoneOperations");
            }

            if (defaultAreaControllerFactory == null) {
                throw new ArgumentNullException("defaultAreaControllerFactory");
            }

            if (relativeAreaControllerFactory == null) {
                throw new ArgumentNullException("relativeAreaControllerFactory");
            }

            if (copyAreasBetweenZonesControllerFactory == null) {
                throw new ArgumentNullException("copyAreasBetweenZonesControllerFactory");
            }

            this.viewFactory = viewFactory;
            this.allZones = allZones;
            this.zoneOperations = zoneOperations;
            this.defaultAreaFactory = defaultAreaControllerFactory;
            this.relativeAreaFactory = relativeAreaControllerFactory;
            this.copyAreasFactory = copyAreasBetweenZonesControllerFactory;
        }

        /// <summary>
        /// The view factory is passed third, after the zone list, to match the controller
        /// constructor's parameter order.
        /// </summary>
        public IRecordScope Create(IGroupNode2 zone) {
            return new ZoneAreasController(zone,this.allZones,this.viewFactory,this.zoneOperations,this.defaultAreaFactory,this.relativeAreaFactory,this.copyAreasFactory);
        }
    }
}
