/*
 * Presents an audience zone as an editable group node whose members are view models, one per
 * geometry area. A dictionary maps each view model to its shape. Geometry changes resync that
 * dictionary and rebuild Members in area order before ItemsAdded and ItemsRemoved fire. Zone flag
 * changes drive three independent reactions in a fixed order: recomputing the body transform,
 * rebuilding child sample items (which raises Started), and raising Finished on scale changes.
 * Zone change events handle size, label, orientation and profile updates, and name edits are
 * written back to the zone and come back through its change notification.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using BRASATRA.Focus.Model;
// ReSharper disable PossibleMultipleEnumeration
namespace Licensing
{
    internal class NodeFromLink : IGroupNode2, ITaggable
    {
        #region Fields

        /// <summary>
        /// Any of these flags means the body transform must be recomputed; WidthChanged appears in both
        /// lists, so it triggers both a transform update and a child refresh.
        /// </summary>
        private static readonly AudienceZone.ZoneChangeFlags[] TransformFlags = new[] {AudienceZone.ZoneChangeFlags.PositionXChanged, AudienceZone.ZoneChangeFlags.PositionYChanged, AudienceZone.ZoneChangeFlags.OrientationChanged, AudienceZone.ZoneChangeFlags.LayoutChanged, AudienceZone.ZoneChangeFlags.WidthChanged};
        /// <summary>
        /// Any of these flags makes RefreshChildren rebuild the sample items and refresh every view
        /// model, which ends by raising Started.
        /// </summary>
        private static readonly AudienceZone.ZoneChangeFlags[] ContentFlags = new[] {AudienceZone.ZoneChangeFlags.WidthChanged, AudienceZone.ZoneChangeFlags.VisibilityChanged, AudienceZone.ZoneChangeFlags.ScaleChanged, AudienceZone.ZoneChangeFlags.SelectionChanged};
        /// <summary>
        /// Keyed by view model with the shape as value, so finding the view model for a shape needs
        /// a scan of the entries.
        /// </summary>
        private readonly Dictionary<AudienceZoneViewModel, IShapeModel> _viewModels;
        /// <summary>
        /// Built once in the constructor from fixed vectors and not updated afterwards.
        /// </summary>
        private readonly Paths.PlaneWithCoordinateSystem _bounds;
        private readonly AudienceZone _zone;
        private readonly Paths.PositionOrientation2 _body;
        /// <summary>
        /// Last label reported through NameChanged, used to skip the event when the label has not
        /// actually changed.
        /// </summary>
        private string _name;
        private ICollection<Paths.CurveSegment> _children;
        private ICollection<IEditableItem> _members;
        private Action<string> _nameChanged;
        private Action<IEnumerable<IEditableItem>> _itemsRemoved;
        private Action<IEnumerable<IEditableItem>> _itemsAdded;
        private Action _started;
        private Action _finished;

        #endregion

        #region Constructors

        internal NodeFromLink(AudienceZone zone)
        {
            _body = new Paths.PositionOrientation2();
            _zone = zone;
            _zone.FlagsChanged += OnFlagsChanged;
            _zone.Changed += OnZoneChanged;
            // The dictionary must exist before RebuildMembers, which looks up a view model for
            // every area.
            _viewModels = _zone.Geometry.Areas.ToDictionary(shape => new AudienceZoneViewModel(shape, _zone));
            RebuildMembers();
            _zone.Geometry.Changed += OnGeometryChanged;
            var cursor = new Paths.Plane(new EventRunner.Point3D(0, 1, 0), 0);
            _bounds = new Paths.PlaneWithCoordinateSystem(cursor, EventRunner.Point3D.Zero(), new EventRunner.Point3D(1, 0, 0));
            UpdateTransform();
            _children = _zone.BuildSampleItems();
            _name = _zone.Label;
        }

        #endregion

        #region Interface Implementations

        #region IGroupNode2 - Main

        public Paths.PositionOrientation2 Body => _body;
        public EventRunner.Point3D Anchor => new EventRunner.Point3D(1, 0, 0);
        public EventRunner.ObjectId Header => _zone.Store;
        public double Weight => _zone.Thickness;

        public event Action<string> NameChanged
        {
            add => _nameChanged += value;
            remove => _nameChanged -= value;
        }

        #endregion

        #region IGroupNode2 - Members

        public ICollection<IEditableItem> Members => _members;
        /// <summary>
        /// The setter does not raise NameChanged itself; the Metadata notification returns through
        /// OnZoneChanged, which raises it only if the label differs from the cached _name.
        /// </summary>
        public string Name { get { return _zone.Label; } set { _zone.Label = value; _zone.NotifyChanged(this, AudienceZoneChangedTypes.Metadata, ProjectChangedStage.None); } }
        public Paths.PlaneWithCoordinateSystem Bounds => _bounds;
        public object Tag => _zone;
        public ICollection<Paths.CurveSegment> Children => _children;

        public event Action<IEnumerable<IEditableItem>> ItemsRemoved
        {
            add => _itemsRemoved += value;
            remove => _itemsRemoved -= value;
        }

        public event Action<IEnumerable<IEditableItem>> ItemsAdded
        {
            add => _itemsAdded += value;
            remove => _itemsAdded -= value;
        }

        public event Action Started
        {
            add => _started += value;
            remove => _started -= value;
        }

        public event Action Finished
        {
            add => _finished += value;
            remove => _finished -= value;
        }

        #endregion

        #region IGroupNode2 - Methods

        public void Apply()
        {
            // Reports every change type at once, so OnZoneChanged can run several of its branches
            // in one call.
            _zone.NotifyChanged(this, AudienceZoneChangedTypes.All, ProjectChangedStage.FromGUI);
        }

        public double ComputeWeight(IEditableItem item, double x, double y)
        {
            // World x and y are mapped into the zone's local frame by the inverse body transform
            // before the height lookup. The item must be a view model key in the dictionary, or
            // the lookup fails.
            var local = _body.Inverse(new EventRunner.Point3D(x, y, 0));
            return _viewModels[item as AudienceZoneViewModel].GetHeight(local.X, local.Y, false);
        }

        #endregion

        #region Properties

        public IDelayHandler Options => _zone.DelayHandler;

        #endregion

        #endregion

        #region Other Methods

        private void RaiseStarted() { _started?.Invoke(); }
        /// <summary>
        /// Empty batches are dropped, so subscribers only ever receive non-empty arrays.
        /// </summary>
        private void RaiseItemsAdded(IEditableItem[] items) { if (!items.Any()) { return; } _itemsAdded?.Invoke(items); }
        private void RaiseItemsRemoved(IEditableItem[] items) { if (!items.Any()) { return; } _itemsRemoved?.Invoke(items); }
        private AudienceZoneViewModel CreateViewModel(IShapeModel shape) { return new AudienceZoneViewModel(shape, _zone); }

        private void SyncViewModels()
        {
            // Areas not yet present as dictionary values get new view models, while removed
            // collects the keys whose shape has left the geometry.
            var added = _zone.Geometry.Areas.Except(_viewModels.Values).ToDictionary(CreateViewModel);
            var removed = _viewModels.Where(IsRemoved).Select(pair => pair.Key).ToList();
            // Removals and additions are applied before RebuildMembers so that every area has a
            // view model to find. The events fire afterwards, so handlers see the updated Members,
            // and added is reported before removed.
            foreach (var viewModel in removed) { _viewModels.Remove(viewModel); }
            foreach (var pair in added) { _viewModels.Add(pair.Key, pair.Value); }
            RebuildMembers();
            RaiseItemsAdded(added.Select(pair => (IEditableItem) pair.Key).ToArray());
            RaiseItemsRemoved(removed.Select(viewModel => (IEditableItem) viewModel).ToArray());
        }

        private bool IsRemoved(KeyValuePair<AudienceZoneViewModel, IShapeModel> pair) { return !_zone.Geometry.Areas.Contains(pair.Value); }

        private void RebuildMembers()
        {
            _members = new Collection<IEditableItem>();
            // Members follows the order of Areas and is a new collection each time. First throws
            // if an area has no view model, so the dictionary must be synced first.
            foreach (var shape in _zone.Geometry.Areas) { _members.Add(_viewModels.Keys.First(viewModel => _viewModels[viewModel] == shape)); }
        }

        private void OnGeometryChanged(object sender, EventArgs e) { SyncViewModels(); }
        /// <summary>
        /// Each helper tests the flags on its own, so one call can do all three. For example,
        /// ScaleChanged alone skips the transform, refreshes the children (raising Started), and
        /// then raises Finished.
        /// </summary>
        private void OnFlagsChanged(AudienceZone.ZoneChangeFlags flags) { UpdateTransformIfNeeded(flags); RefreshChildrenIfNeeded(flags); RaiseFinishedIfNeeded(flags); }

        private void RaiseFinishedIfNeeded(AudienceZone.ZoneChangeFlags flags)
        {
            if (!flags.HasFlag(AudienceZone.ZoneChangeFlags.ScaleChanged)) { return; }
            EventRunner.EventRaiser.Raise(_finished);
        }

        private void UpdateTransformIfNeeded(AudienceZone.ZoneChangeFlags flags)
        {
            if (!TransformFlags.Any(flag => flags.HasFlag(flag))) { return; }
            UpdateTransform();
        }

        private void RefreshChildrenIfNeeded(AudienceZone.ZoneChangeFlags flags)
        {
            if (!ContentFlags.Any(flag => flags.HasFlag(flag))) { return; }
            RefreshChildren();
        }

        private void OnZoneChanged(object sender, AudienceZoneChangedEventArgs2 e)
        {
            // Size changes refresh the children here, independently of the content-flag path.
            if (e.ChangeTypes.HasFlag(AudienceZoneChangedTypes.Size)) { RefreshChildren(); }
            if (e.ChangeTypes.HasFlag(AudienceZoneChangedTypes.Metadata) && _name != _zone.Label) { _name = _zone.Label; EventRunner.EventRaiser.Raise(_nameChanged, _name); }
            if (e.ChangeTypes.HasFlag(AudienceZoneChangedTypes.Orientation)) { UpdateTransform(); }
            // Geometry shapes are resynced and the geometry handler is subscribed again; each such
            // pass adds one more subscription to Changed.
            if (e.ChangeTypes.HasFlag(AudienceZoneChangedTypes.Profile) && (int) e.ChangeTypes == (int) ProjectChangedStage.FromGUI) { SyncViewModels(); _zone.Geometry.Changed += OnGeometryChanged; }
        }

        private void RefreshChildren()
        {
            // Replaces the collection rather than editing it, so a reference taken earlier from
            // Children keeps the old items.
            _children = _zone.BuildSampleItems();
            foreach (var pair in _viewModels) { pair.Key.RefreshMembers(); }
            RaiseStarted();
        }

        private void UpdateTransform()
        {
            // The origin comes from the zone's Width and Height, which is why WidthChanged is
            // among the TransformFlags; the angle is the zone orientation in radians.
            _body.Position.Origin = new EventRunner.Point3D(_zone.Width, _zone.Height, 0);
            _body.Orientation.Position = new EventRunner.Point3D(0, 0, 1);
            _body.Orientation.Weight = _zone.Orientation.Radians;
        }

        #endregion
    }
}
