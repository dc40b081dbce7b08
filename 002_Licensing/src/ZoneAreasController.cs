/*
 * Runs the areas panel for one zone. It owns one area controller per zone member, passes their
 * views in the zone's member order, and switches between a default and a relative mode. The mode
 * lives in zone.Options.IsEnabled: switching sets the flag and applies the zone only when it
 * differs, points createController at the matching factory, then discards and rebuilds every
 * member controller. Member changes, offset changes in either direction, and copy and operations
 * requests from the view arrive as events wired in the constructor and detached in Dispose. Copy
 * is enabled only while more than one zone exists.
 */
using s4fgi;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Licensing {
    internal class ZoneAreasController : IRecordScope, IDisposable {
        /// <summary>
        /// Maps each zone member to its controller under the current mode. Dictionary.Add throws on
        /// a duplicate item, and the indexer throws for an item with no controller.
        /// </summary>
        private readonly IDictionary<IEditableItem,IDrawingScope> controllers = new Dictionary<IEditableItem,IDrawingScope>();
        private readonly ISessionController zoneOperations;
        private readonly IRefresherFactory copyAreasFactory;
        private readonly IDrawingFactory defaultAreaFactory;
        private readonly IDrawingFactory relativeAreaFactory;
        private readonly IZoneAreasView view;
        private readonly IGroupNode2 zone;
        private readonly IObservableSeries<IGroupNode2> zones;
        /// <summary>
        /// Set only by SwitchToRelative or SwitchToDefault, so one of them must run before any
        /// AddController call.
        /// </summary>
        private Func<IEditableItem,IDrawingScope> createController;

        public ZoneAreasController(IGroupNode2 zone, IObservableSeries<IGroupNode2> zones, IZoneAreasViewFactory viewFactory, ISessionController zoneOperations, IDrawingFactory defaultAreaControllerFactory, IDrawingFactory relativeAreaControllerFactory, IRefresherFactory copyAreasBetweenZonesControllerFactory) {
            if (zone == null) {
                throw new ArgumentNullException("zone");
            }

            if (viewFactory == null) {
                throw new ArgumentNullException("viewFactory");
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

            if (zones == null) {
                throw new ArgumentNullException("zones");
            }

            this.zone = zone;
            this.zones = zones;
            this.zoneOperations = zoneOperations;
            this.defaultAreaFactory = defaultAreaControllerFactory;
            this.relativeAreaFactory = relativeAreaControllerFactory;
            this.copyAreasFactory = copyAreasBetweenZonesControllerFactory;
            this.view = viewFactory.CreateView();
            // The view gets the stored offset before the mode switch creates any member views.
            this.view.SetOffset(this.zone.Options.Amount);
            // The switch also builds the initial controllers; since the flag already matches here,
            // neither branch calls Apply.
            if (this.zone.Options.IsEnabled) {
                this.SwitchToRelative();
            }
            else {
                this.SwitchToDefault();
            }
            // Sets the copy state once for the current zone list before the add and remove
            // handlers start listening.
            this.OnZonesChanged(this.zones.Items);
            this.zones.ItemsAdded += this.OnZonesChanged;
            this.zones.ItemsRemoved += this.OnZonesChanged;
            this.zone.ItemsAdded += this.OnItemsAdded;
            this.zone.ItemsRemoved += this.OnItemsRemoved;
            this.zone.Options.AmountChanged += this.OnOffsetChanged;
            this.view.OperationsRequested += this.OnOperationsRequested;
            this.view.CopyRequested += this.OnCopyRequested;
            this.view.DefaultModeRequested += this.SwitchToDefault;
            this.view.RelativeModeRequested += this.SwitchToRelative;
            this.view.ViewOffsetChanged += this.OnViewOffsetChanged;
        }

        public IZoneAreasView View {
            get {
                return view;
            }
        }

        public void Dispose() {
            this.zones.ItemsAdded -= this.OnZonesChanged;
            this.zones.ItemsRemoved -= this.OnZonesChanged;
            this.zone.ItemsAdded -= this.OnItemsAdded;
            this.zone.ItemsRemoved -= this.OnItemsRemoved;
            this.zone.Options.AmountChanged -= this.OnOffsetChanged;
            this.view.OperationsRequested -= this.OnOperationsRequested;
            this.view.CopyRequested -= this.OnCopyRequested;
            this.view.DefaultModeRequested -= this.SwitchToDefault;
            this.view.RelativeModeRequested -= this.SwitchToRelative;
            this.view.ViewOffsetChanged -= this.OnViewOffsetChanged;
            this.view.Dispose();
            foreach (var controller in this.controllers.Values) {
                controller.Dispose();
            }
        }

        /// <summary>
        /// Each removed item loses its view and controller, then open state is recomputed for the
        /// members that remain.
        /// </summary>
        private void OnItemsRemoved(IEnumerable<IEditableItem> items) {
            foreach (var item in items) {
                this.RemoveController(item);
            }
            this.UpdateOpenState();
        }

        private void OnItemsAdded(IEnumerable<IEditableItem> items) {
            foreach (var item in items) {
                this.AddController(item);
            }
            this.UpdateOpenState();
            // Runs after the new views are added so ArrangeViews can order them with the existing
            // ones.
            this.ArrangeViews();
        }

        private void ArrangeViews() {
            // GetView indexes controllers, so every item in zone.Members must already have a
            // controller, or the lookup throws.
            this.View.ArrangeViews(this.zone.Members.Select(this.GetView));
        }

        private void AddController(IEditableItem item) {
            var controller = this.createController(item);
            this.controllers.Add(item,controller);
            this.view.AddView(controller.View);
        }

        /// <summary>
        /// Model-to-view direction: a changed zone offset is only shown, not applied.
        /// </summary>
        private void OnOffsetChanged(double offset) {
            this.view.SetOffset(offset);
        }

        /// <summary>
        /// View-to-model direction: the new value is stored in the zone's options and the zone is
        /// applied.
        /// </summary>
        private void OnViewOffsetChanged(double offset) {
            this.zone.Options.Amount = offset;
            this.zone.Apply();
        }

        private void AddAllControllers() {
            foreach (var item in this.zone.Members) {
                this.AddController(item);
            }
            this.ArrangeViews();
        }

        /// <summary>
        /// createController must point at the relative factory before AddAllControllers runs, and
        /// RemoveAllControllers must run first so Add never meets an existing key.
        /// </summary>
        private void SwitchToRelative() {
            if (!this.zone.Options.IsEnabled) {
                this.zone.Options.IsEnabled = true;
                this.zone.Apply();
            }
            this.createController = this.relativeAreaFactory.CreateController;
            this.view.ShowRelativeMode();
            this.RemoveAllControllers();
            this.AddAllControllers();
            this.UpdateOpenState();
        }

        /// <summary>
        /// Mirrors SwitchToRelative with the default factory and the flag cleared.
        /// </summary>
        private void SwitchToDefault() {
            if (this.zone.Options.IsEnabled) {
                this.zone.Options.IsEnabled = false;
                this.zone.Apply();
            }
            this.createController = this.defaultAreaFactory.CreateController;
            this.view.ShowDefaultMode();
            this.RemoveAllControllers();
            this.AddAllControllers();
            this.UpdateOpenState();
        }

        private void RemoveAllControllers() {
            // ToArray copies the keys first, because RemoveController changes the dictionary
            // during the loop.
            foreach (var item in this.controllers.Keys.ToArray()) {
                this.RemoveController(item);
            }
        }

        private void RemoveController(IEditableItem item) {
            // The view is taken out of the panel before its controller is disposed.
            var controller = this.controllers[item];
            this.view.RemoveView(controller.View);
            this.controllers.Remove(item);
            controller.Dispose();
        }

        /// <summary>
        /// With exactly one controller it is closed; with zero or several, each is opened. For
        /// example, going from two members to one closes the remaining controller.
        /// </summary>
        private void UpdateOpenState() {
            if (this.controllers.Count == 1) {
                this.controllers.Single().Value.Close();
            }
            else {
                foreach (var controller in this.controllers.Values) {
                    controller.Open();
                }
            }
        }

        /// <summary>
        /// A fresh copy controller is made for this zone on each request and refreshed at once; it
        /// is not kept.
        /// </summary>
        private void OnCopyRequested() {
            var copyController = this.copyAreasFactory.Create(this.zone);
            copyController.Refresh();
        }

        private void OnOperationsRequested() {
            this.zoneOperations.OpenSession(this.zone);
        }

        private void OnZonesChanged(IEnumerable<IGroupNode2> changedZones) {
            // Counts the full zone list, not the changed items passed in; for example, two zones
            // enable copy and one disables it.
            if (this.zones.Items.Count() > 1) {
                this.view.EnableCopy();
            }
            else {
                this.view.DisableCopy();
            }
        }

        private IAudienceView GetView(IEditableItem item) {
            return this.controllers[item].View;
        }
    }
}
