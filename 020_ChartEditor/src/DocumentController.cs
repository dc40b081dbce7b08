/*
 * DocumentController relays a visual object's pointer, key, resize and menu events to every
 * registered PointerInfo element and exposes document settings as properties that read or write
 * the transformable and the visual object. Every layer change and most setting changes end in
 * _data.Invalidate. LayoutNode keeps clones of one scene node's usable shapes and labels, plus a
 * world transform and clickable flag derived from its parent. Parent nodes must be built first,
 * since a child reads the parent's transform and flag. The two enumerators yield LayoutNode
 * objects from SceneTree.DepthGroups: one follows the Depths order and skips depths without a
 * group, the other visits every group.
 */
using System;
using System.Collections.Generic;
using S4.Core;
using Highlighting;
using s4dtg;
using s4dti;
using Geometry;
using Figure = S4.Core.Point2D;
using Extent = Geometry.ViewBounds;
using EditState = S4.Core.ObjectId;
using SceneNode = s4dtg.IChartElement;
using Margins = System.Drawing.Printing.Margins;

namespace ChartEditor
{
    public class DocumentController : IGridVisualizerFactory
    {
        /// <summary>
        /// Subscribes all handlers once, so the three objects must be live when this runs. _args
        /// and _layerData changes only trigger a redraw, or a resize pass for Transformed, while
        /// each _data input event fans out to every element in _componentDataMap.
        /// </summary>
        public DocumentController(ITransformable args, IVisualObject data, SceneTree layerData)
        {
            _data = data;
            _args = args;
            _args.Transformed += RootResized;
            _args.Extents.Changed += OnResolutionChanged;

            _layerData = layerData;
            _layerData.Changed += OnResolutionChanged;

            _data.Resized += OnFramesizeChanged;
            _data.MenuItemClicked += OnComponentAdded;
            _data.PointerMoved += OnComponentRemoved;
            _data.PointerPressed += OnComponentMouseEntered;
            _data.PointerReleased += OnComponentMouseExited;
            _data.PointerDoubleClicked += OnComponentMouseUp;
            _data.WheelScrolled += OnComponentMouseDown;
            _data.PointerLeft += OnComponentMouseDoubleClick;
            _data.KeyPressed += OnKeyDown;
            _data.KeyReleased += OnKeyUp;
        }

        #region LAYER INTERFACE

        /// <summary>
        /// The getter and setter use _layerData.GroupByDepth. Setting it always redraws, even when
        /// the value does not change.
        /// </summary>
        public bool AutoRefresh
        {
            get { return _layerData.GroupByDepth; }
            set
            {
                _layerData.GroupByDepth = value;
                OnResolutionChanged();
            }
        }

        public IEnumerable<int> SelectedIds
          => _layerData.Depths;

        public RenderStyle Margins
        {
            // Each side goes through ConvertFromMMtoIN. The setter truncates to int, so a value
            // may not read back exactly as it was set.
            get { return new RenderStyle(ConvertFromMMtoIN(_args.Alignment2.Left), ConvertFromMMtoIN(_args.Alignment2.Right), ConvertFromMMtoIN(_args.Alignment2.Top), ConvertFromMMtoIN(_args.Alignment2.Bottom)); }
            set
            {
                // The (int) casts truncate toward zero: 12.9 becomes 12 and -0.5 becomes 0.
                var margins = new Margins((int)ConvertFromINtoMM(value.Left), (int)ConvertFromINtoMM(value.Right), (int)ConvertFromINtoMM(value.Top), (int)ConvertFromINtoMM(value.Bottom));
                // Each span is two opposite margins plus one, and it is passed to SetMinimumSize before
                // the margins are stored. For example, 10 and 15 give 26.
                var width = margins.Left + margins.Right + 1;
                var length = margins.Top + margins.Bottom + 1;
                _data.SetMinimumSize(width, length);
                _args.Alignment2 = margins;
            }
        }

        public Margins RawMargins
        {
            get { return _args.Alignment2; }
            set { _args.Alignment2 = value; }
        }

        public Brush Background
        {
            get { return _args.Fill; }
            set { _args.Fill = value; }
        }

        public double Left
        {
            // Left and Top are stored in _args.Scale and _args.Rotation, converted the same way as
            // the margins.
            get { return ConvertFromMMtoIN(_args.Scale); }
            set { _args.Scale = ConvertFromINtoMM(value); }
        }

        public double Top
        {
            get { return ConvertFromMMtoIN(_args.Rotation); }
            set { _args.Rotation = ConvertFromINtoMM(value); }
        }

        public AlignmentKind Anchor
        {
            get { return _args.Pivot; }
            set { _args.Pivot = value; }
        }

        public double Right
    => ConvertFromMMtoIN(_args.Width);

        public double Bottom
          => ConvertFromMMtoIN(_args.Height);

        public Extent Viewport
          => _args.Extents;

        public IPaint Palette
        {
            get { return _shadowDrawable; }
            set
            {
                // A null palette is ignored, so the previous paint and background colour stay in
                // place.
                if (value == null)
                    return;

                _shadowDrawable = value;
                // Only the paint's Color reaches _data. Anything else in the IPaint is kept here
                // and returned by the getter.
                _data.BackgroundColor = _shadowDrawable.Color;
            }
        }

        public ViewBounds Grid
        {
            get { return _args.Bounds; }
        }
        #endregion

        #region PRIVATE LAYER INTERFACE
        private IEnumerable<PointerInfo> componentDataMap
          => _componentDataMap.Values;
        #endregion

        public event Action Refreshed;

        #region PUBLIC LAYERDATA INTERFACE
        public void AddSelection(int layer)
        {
            // A duplicate depth returns before the redraw, so adding an existing selection causes
            // no invalidate.
            if (_layerData.Depths.Contains(layer))
                return;

            _layerData.Depths.Add(layer);
            OnResolutionChanged();
        }
        public void RemoveSelection(int layer)
        {
            // Removing a depth that is not present is a no-op and does not redraw.
            if (!_layerData.Depths.Contains(layer))
                return;
            _layerData.Depths.Remove(layer);
            OnResolutionChanged();
        }
        public void ApplyChange(CursorType component)
        {
            _data.SetCursor(component);
        }
        public void ReplaceNodes(IEnumerable<SceneNode> elements)
        {
            // Forwards to _layerData.AddNodes without invalidating here. A redraw comes only if
            // _layerData raises Changed.
            _layerData.AddNodes(elements);
        }
        public void ReplaceSelection(IEnumerable<EditState> navs)
        {
            _layerData.RemoveIds(navs);
        }

        public object GetViewModel()
        {
            return _data;
        }
        public void AddElement(PointerInfo componentData)
        {
            // The element learns the current width and height before it is stored. Dictionary.Add
            // throws ArgumentException for a Context already present, and by then the element has
            // already been resized.
            componentData.OnResized(_args.Width, _args.Height);
            _componentDataMap.Add(componentData.Context, componentData);
        }

        public void RemoveElement(EditState navs)
        {
            // Dictionary.Remove returns false for an unknown id, so removing twice does not throw.
            _componentDataMap.Remove(navs);
        }
        #endregion

        #region PUBLIC DATA INTERFACE
        public bool ShowGuides
        {
            get { return _data.AutoRedraw; }
            set { _data.AutoRedraw = value; }
        }
        public int GridSpacing
        {
            get { return _data.FramesPerSecond; }
            set { _data.FramesPerSecond = value; }
        }

        public bool SnapToGrid
        {
            get { return _data.HitTestTransparent; }
            set { _data.HitTestTransparent = value; }
        }

        public bool IsTransparent
        {
            get { return _data.TransparentBackground; }
            set
            {
                _data.TransparentBackground = value;
                // Only setting true replaces the palette, through the Palette setter, which also
                // pushes the transparent colour to _data. Setting false leaves the current palette
                // untouched.
                if (value)
                    Palette = new SolidColorPaint(System.Drawing.Color.Transparent);
            }
        }
        #endregion PUBLIC DATA INTERFACE

        internal void SetDocument(ITransformable args)
        {
            // Only the reference changes. Later property reads, Normalize calls and resize passes
            // use the new object.
            _args = args;
        }

        // Helpers
        private static double ConvertFromMMtoIN(double mm)
        {
            // Divides by MetricUnits.DotsPerInch and then by the constant. ConvertFromINtoMM
            // multiplies by the same two factors, so a round trip gives back the input apart from
            // floating-point rounding.
            return mm / MetricUnits.DotsPerInch / 39.37007874015748;
        }

        private static double ConvertFromINtoMM(double mm)
        {
            return mm * MetricUnits.DotsPerInch * 39.37007874015748;
        }

        private void OnFramesizeChanged()
        {
            // Copies the visual object's current pixel size into _args.Offset as a (SizeX, SizeY)
            // pair.
            _args.Offset = new Tuple<int, int>(_data.SizeX, _data.SizeY);
        }

        private static void OnComponentAdded(PointerInfo component, EditState nav)
        {
            // Bound to MenuItemClicked. _data supplies both the element and the id, so no lookup
            // in _componentDataMap is needed.
            component.OnItemClicked(nav);
        }

        private void OnComponentRemoved(Figure nav)
        {
            // Bound to PointerMoved. The point is normalized once through _args, and then each
            // element gets both the normalized point and the raw one.
            var processedNav = SelectElement(nav);
            foreach (var c in componentDataMap)
                c.OnMoved(processedNav, nav);
        }

        private Figure SelectElement(Figure nav)
          => _args.Normalize(nav);

        private void OnKeyDown(KeyCode obj)
        {
            // Elements must not be added or removed from inside these callbacks, because changing
            // a Dictionary during foreach throws InvalidOperationException.
            foreach (var c in _componentDataMap.Values)
                c.OnKeyDown(obj);
        }

        private void OnKeyUp(KeyCode obj)
        {
            foreach (var c in _componentDataMap.Values)
                c.OnKeyUp(obj);
        }

        private void OnComponentMouseEntered(EventClickMouseButton button, Figure nav)
        {
            // The middle button is ignored by this handler and by the next one.
            if (button == EventClickMouseButton.Middle)
                return;

            foreach (var c in _componentDataMap.Values)
                c.OnPressed(button);
        }

        private void OnComponentMouseExited(EventClickMouseButton button, Figure nav)
        {
            if (button == EventClickMouseButton.Middle)
                return;

            foreach (var c in _componentDataMap.Values)
            {
                ChangeLogBase clickType;
                // For the right button, an element that has a context menu gets it shown by _data.
                // All other elements receive OnReleased instead.
                if (button == EventClickMouseButton.Right && c.TryGetMenu(out clickType))
                {
                    // The element is passed to ShowContextMenu together with the value TryGetMenu
                    // produced, and OnReleased is not called for it.
                    _data.ShowContextMenu(c, clickType);
                }
                else
                    c.OnReleased(button);
            }
        }

        private void OnComponentMouseUp(Figure nav)
        {
            // Bound to PointerDoubleClicked. The point is ignored, and every element is told
            // without any button filtering.
            foreach (var c in _componentDataMap.Values)
                c.OnDoubleClicked();
        }

        private void OnComponentMouseDown(EventClickMouseButton button, Figure nav)
        {
            // Bound to WheelScrolled. Only the button value is forwarded, and the position is
            // dropped.
            foreach (var c in _componentDataMap.Values)
                c.OnWheel(button);
        }

        private void OnComponentMouseDoubleClick()
        {
            // Bound to PointerLeft, which carries no arguments.
            foreach (var c in _componentDataMap.Values)
                c.OnLeft();
        }

        private void OnResolutionChanged()
        {
            _data.Invalidate();
        }

        private void RootResized()
        {
            // Elements are resized first, then every layer is updated, then the view is redrawn.
            // Refreshed is raised last, so listeners see the finished state.
            foreach (var c in _componentDataMap.Values)
                c.OnResized(_args.Width, _args.Height);
            _layerData.UpdateAll();
            OnResolutionChanged();
            EventRaiser.Raise(Refreshed);
        }

        private readonly IVisualObject _data;
        private readonly SceneTree _layerData;
        private ITransformable _args;
        private IPaint _shadowDrawable;
        /// <summary>
        /// Keyed by each element's Context, so one id maps to at most one element.
        /// </summary>
        private readonly Dictionary<EditState, PointerInfo> _componentDataMap = new Dictionary<EditState, PointerInfo>();
    }

    public class LayoutNode
    {
        internal LayoutNode(SceneNode data, IBoundsProvider rootCache, LayoutNode parentCache = null)
        {
            // _depth is a snapshot. It does not follow data.Depth until RefreshDepth is called.
            _data = data;
            _depth = data.Depth;
            _rootCache = rootCache;
            _isClosed = _data.lezc;
            if (parentCache == null)
            {
                // A root node uses the node's own mapping and visibility.
                _transform = data.Layout.WorldMapping();
                _isClickable = data.IsVisible;
            }
            else
            {
                _parent = parentCache;
                // The node is added to the parent's children before RebuildAll. The transform is
                // worked out first, because RebuildPoints reads _transform.
                _parent.AddChild(this);
                _transform = data.Layout.WorldMapping(parentCache._transform);
                // A child is clickable only when it is visible and its parent is clickable, so one
                // hidden ancestor disables the whole subtree.
                _isClickable = data.IsVisible && _parent.IsClickable;
            }
            RebuildAll();
        }

        private void AddChild(LayoutNode child) => _children.Add(child);

        private void RebuildShapes()
        {
            // Only shapes with enough points are cloned: lines and arrows need 2, areas and
            // gradients need 3. For example, with a one-point line first in _data.Lines, Lines[0]
            // is the source's second line, so indices can differ from the source lists.
            _lines.Clear();
            foreach (var l in _data.Lines)
                if (l.Points.Count >= 2)
                    _lines.Add(l.Clone());

            _areas.Clear();
            foreach (var l in _data.Areas)
                if (l.Area.Count >= 3)
                    _areas.Add(l.Clone());

            _arrows.Clear();
            foreach (var l in _data.Arrows)
                if (l.Corners.Count >= 2)
                    _arrows.Add(l.Clone());

            _gradients.Clear();
            foreach (var l in _data.Gradients)
                if (l.Area.Count >= 3)
                    _gradients.Add(l.Clone());
        }

        /// <summary>
        /// _labels, _labelBounds and _activeStates are filled together, so the same index refers to
        /// the same mesh in all three. Every mesh starts out active.
        /// </summary>
        public void RebuildPoints()
        {
            // Bounds are computed with the current _transform. After RecomputeTransform they stay
            // as they were until this runs again, and every ActiveStates flag is reset to true.
            _labels.Clear();
            _labelBounds.Clear();
            _activeStates.Clear();
            foreach (var m in _data.Labels)
            {
                _labels.Add(m.Clone());
                _labelBounds.Add(_rootCache.ComputeBounds(m, _transform, _data.TextSizeUnit));
                _activeStates.Add(true);
            }
        }

        // Getter only properities
        public SceneNode Data => _data;
        public int Depth => _depth;
        public IMapping Transform => _transform;
        public bool IsClickable => _isClickable;

        public IList<IGradientArea> Gradients => _gradients;
        public IList<IAreaShape> Areas => _areas;
        public IList<Arrow> Arrows => _arrows;
        public IList<IDrawable> Lines => _lines;
        public IList<ILabel> Labels => _labels;

        public bool IsClosed => _isClosed;
        public IList<BoundingBox?> LabelBounds => _labelBounds;

        public IList<bool> ActiveStates => _activeStates;

        public void DetachFromParent()
        {
            _parent?._children.Remove(this);
        }

        public void RecomputeTransform()
        {
            // Parent first, then children, depth first. Each child then reads a parent transform
            // that has already been updated.
            _transform = _parent != null ? _data.Layout.WorldMapping(_parent._transform) : _data.Layout.WorldMapping();
            foreach (var c in _children)
                c.RecomputeTransform();
        }

        public void RecomputeEnabled()
        {
            // Uses the parent's already recomputed flag, because the recursion runs top-down like
            // RecomputeTransform.
            if (_parent != null)
                _isClickable = _parent.IsClickable && _data.IsVisible;
            else
                _isClickable = _data.IsVisible;

            foreach (var c in _children)
                c.RecomputeEnabled();
        }

        public void RefreshDepth()
        {
            // Updates only the cached depth. Shapes, transform and flags are left as they are.
            _depth = _data.Depth;
        }

        // Wrappers
        public void RebuildAll()
        {
            // Shapes are rebuilt before labels. The two parts are independent, so the order only
            // matters for side effects of the cloning calls.
            RebuildShapes();
            RebuildPoints();
        }

        public void SetFlag(bool isActive, int meshIdx)
        {
            // meshIdx must be below the label count from the last RebuildPoints, otherwise the
            // List indexer throws ArgumentOutOfRangeException.
            _activeStates[meshIdx] = isActive;
        }

        private SceneNode _data;
        /// <summary>
        /// A set, so adding the same child twice keeps one entry.
        /// </summary>
        private HashSet<LayoutNode> _children = new HashSet<LayoutNode>();
        private IMapping _transform;
        private bool _isClickable;
        private int _depth;
        private readonly List<IAreaShape> _areas = new List<IAreaShape>();
        private readonly List<Arrow> _arrows = new List<Arrow>();
        private readonly List<IDrawable> _lines = new List<IDrawable>();
        private readonly List<IGradientArea> _gradients = new List<IGradientArea>();
        private readonly List<ILabel> _labels = new List<ILabel>();
        private readonly bool _isClosed;
        private readonly List<BoundingBox?> _labelBounds = new List<BoundingBox?>();
        private readonly List<bool> _activeStates = new List<bool>();
        private LayoutNode _parent;
        private IBoundsProvider _rootCache;
    }

    internal class NodeEnumerator : IEnumerator<LayoutNode>
    {
        #region Constructor
        internal NodeEnumerator(SceneTree d)
        {
            _data = d;
            // Depths are visited in the order that collection enumerates them. The cast in
            // MoveNext assumes each depth is an int.
            _keyEnumerator = _data.Depths.GetEnumerator();
            // Positions on the first depth that has a group. If none does, _innerEnumerator stays
            // null and MoveNext always returns false.
            SetInnerEnumerator();
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Current is null if the group item is not a LayoutNode.
        /// </summary>
        public LayoutNode Current => _innerEnumerator.Current as LayoutNode;

        public void Dispose()
        {
            // Nothing to handle here
        }

        object System.Collections.IEnumerator.Current => Current;

        public bool MoveNext()
        {
            if (_innerEnumerator == null)
                return false;

            // Trace with Depths {2,5,7} and groups 2:{a}, 7:{b,c}. The calls return a, then b (5
            // is skipped), then c, and then false once the depth keys run out.
            if (_innerEnumerator.MoveNext())
                return true;

            if (!SetInnerEnumerator())
                return false;

            var key = (int)_keyEnumerator.Current;
            // SetInnerEnumerator already found this key. A fresh enumerator is made for the same
            // group and advanced once, onto its first node.
            _innerEnumerator = _data.DepthGroups[key].GetEnumerator();
            _innerEnumerator.MoveNext(); // Better be in a valid set!
            return true;
        }

        public void Reset()
        {
            // Single pass only. Create a new enumerator to walk again.
            throw new NotSupportedException();
        }
        #endregion

        #region Private Methods
        private bool SetInnerEnumerator()
        {
            while (_keyEnumerator.MoveNext())
            {
                var key = (int)_keyEnumerator.Current;
                // Depths with no entry in DepthGroups are skipped rather than treated as the end.
                if (!_data.DepthGroups.ContainsKey(key))
                    continue;

                _innerEnumerator = _data.DepthGroups[key].GetEnumerator();
                return true;
            }
            return false;
        }
        #endregion

        #region Containers
        private readonly SceneTree _data;
        private readonly System.Collections.IEnumerator _keyEnumerator;
        private System.Collections.IEnumerator _innerEnumerator;
        #endregion
    }

    internal class NodeGroupEnumerator : IEnumerator<LayoutNode>
    {
        #region Constructor
        internal NodeGroupEnumerator(SceneTree d)
        {
            _data = d;
            // Walks DepthGroups directly, so it visits every group whether or not its depth is
            // selected, in dictionary enumeration order.
            _keyEnumerator = _data.DepthGroups.GetEnumerator();
            if (!_keyEnumerator.MoveNext())
                return;

            // DepthGroups must enumerate as KeyValuePair<int, HashSet<LayoutNode>>, or this cast
            // throws InvalidCastException. An empty DepthGroups leaves _outerEnumerator null.
            var key = ((KeyValuePair<int, HashSet<LayoutNode>>)_keyEnumerator.Current).Key;
            _outerEnumerator = _data.DepthGroups[key].GetEnumerator();
        }
        #endregion

        #region Public Methods

        public LayoutNode Current => _outerEnumerator.Current as LayoutNode;

        public void Dispose()
        {
            // Nothing to handle here
        }

        object System.Collections.IEnumerator.Current => Current;

        public bool MoveNext()
        {
            if (_outerEnumerator == null)
                return false;

            // When a group is exhausted, the walk moves to the next key and advances once onto
            // that group's first node.
            if (_outerEnumerator.MoveNext())
                return true;

            if (!_keyEnumerator.MoveNext())
                return false;

            var key = ((KeyValuePair<int, HashSet<LayoutNode>>)_keyEnumerator.Current).Key;
            // Changing DepthGroups during the walk makes the key enumerator throw on its next
            // MoveNext.
            _outerEnumerator = _data.DepthGroups[key].GetEnumerator();
            _outerEnumerator.MoveNext();
            return true;
        }

        public void Reset()
        {
            // Like NodeEnumerator, this walk cannot be restarted.
            throw new NotSupportedException();
        }
        #endregion

        private readonly SceneTree _data;
        private readonly System.Collections.IEnumerator _keyEnumerator;
        private System.Collections.IEnumerator _outerEnumerator;
    }
}
