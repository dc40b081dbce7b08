using System;
using System.Collections.Generic;
using S4.Core;
using s4dr;
using s4dtg;
using s4dth;
using s4dti;
using Geometry;

namespace ChartEditor
{
    public class DocumentController : ephg
    {
        /// <summary>
        /// Document, tree and surface events are all connected here, so every handler below runs
        /// only in response to them.
        /// </summary>
        public DocumentController(ITransformable args, IVisualObject data, SceneTree layerData)
        {
            _data = data;
            _args = args;
            _args.Transformed += RootResized;
            _args.Extents.vxcp += OnResolutionChanged;

            _layerData = layerData;
            _layerData.Changed += OnResolutionChanged;

            _data.Clicked += OnFramesizeChanged;
            _data.PointerEntered += OnComponentAdded;
            _data.Selected += OnComponentRemoved;
            _data.Dragged += OnComponentMouseEntered;
            _data.Dropped += OnComponentMouseExited;
            _data.Focused += OnComponentMouseUp;
            _data.Resized += OnComponentMouseDown;
            _data.Invalidated += OnComponentMouseDoubleClick;
            _data.ChildAdded += OnKeyDown;
            _data.ChildRemoved += OnKeyUp;
        }

        #region LAYER INTERFACE

        public bool AutoRefresh
        {
            // Returns the same DepthGroups collection that SelectedIds exposes.
            get { return _layerData.DepthGroups; }
            set
            {
                _layerData.DepthGroups = value;
                OnResolutionChanged();
            }
        }

        public IEnumerable<int> SelectedIds
          => _layerData.DepthGroups;

        public RenderStyle Margins
        {
            get { return new RenderStyle(ConvertFromMMtoIN(_args.Alignment2.gely), ConvertFromMMtoIN(_args.Alignment2.gelz), ConvertFromMMtoIN(_args.Alignment2.gema), ConvertFromMMtoIN(_args.Alignment2.gemb)); }
            set
            {
                // Inch values are converted to millimetres and truncated to whole numbers before
                // they are stored, so reading Margins back can differ from the value just set.
                var margins = new Margins((int)ConvertFromINtoMM(value.xwlg), (int)ConvertFromINtoMM(value.xwlh), (int)ConvertFromINtoMM(value.xwli), (int)ConvertFromINtoMM(value.xwlj));
                // Each span is two opposite margins plus one, and it is passed to MoveTo before
                // the margins are stored. For example, 10 and 15 give 26.
                var width = margins.gely + margins.gelz + 1;
                var length = margins.gema + margins.gemb + 1;
                _data.MoveTo(width, length);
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

        public LayoutEngine Palette
        {
            get { return _shadowDrawable; }
            set
            {
                // A null value is ignored, and the current palette stays in place.
                if (value == null)
                    return;

                _shadowDrawable = value;
                _data.Tint = _shadowDrawable.xogm;
            }
        }

        public ObservableRange Grid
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
            // Adding a layer that is already selected does nothing, so no redraw happens.
            if (_layerData.DepthGroups.Contains(layer))
                return;

            _layerData.DepthGroups.Add(layer);
            OnResolutionChanged();
        }
        public void RemoveSelection(int layer)
        {
            // Removing a layer that is not selected does nothing, so no redraw happens.
            if (!_layerData.DepthGroups.Contains(layer))
                return;
            _layerData.DepthGroups.Remove(layer);
            OnResolutionChanged();
        }
        public void ApplyChange(Gesture component)
        {
            _data.Attach(component);
        }
        public void ReplaceNodes(IEnumerable<SceneNode> elements)
        {
            _layerData.RemoveIds(elements);
        }
        public void ReplaceSelection(IEnumerable<EditState> navs)
        {
            _layerData.RemoveIds(navs);
        }

        public object GetViewModel()
        {
            return _data;
        }
        /// <summary>
        /// The element is sized to the current document before it is stored. Dictionary.Add throws
        /// if its key is already there.
        /// </summary>
        public void AddElement(PointerInfo componentData)
        {
            componentData.kevw(_args.Width, _args.Height);
            _componentDataMap.Add(componentData.mlez, componentData);
        }

        public void RemoveElement(EditState navs)
        {
            // Removing a key that is not there does nothing.
            _componentDataMap.Remove(navs);
        }
        #endregion

        #region PUBLIC DATA INTERFACE
        public bool ShowGuides
        {
            get { return _data.IsSelected; }
            set { _data.IsSelected = value; }
        }
        public int GridSpacing
        {
            get { return _data.ZOrder; }
            set { _data.ZOrder = value; }
        }

        public bool SnapToGrid
        {
            get { return _data.IsEnabled; }
            set { _data.IsEnabled = value; }
        }

        public bool IsTransparent
        {
            get { return _data.IsVisible; }
            set
            {
                _data.IsVisible = value;
                // Turning this on also replaces Palette with a transparent one. Turning it off
                // keeps the current palette.
                if (value)
                    Palette = new srsi(System.Drawing.Color.Transparent);
            }
        }
        #endregion PUBLIC DATA INTERFACE

        internal void SetDocument(ITransformable args)
        {
            _args = args;
        }

        // Helpers
        private static double ConvertFromMMtoIN(double mm)
        {
            // Dividing by 39.37007874015748, the number of inches in a metre, gives inches.
            // ConvertFromINtoMM applies the same two factors in reverse, so the two helpers undo
            // each other.
            return mm / MetricUnits.hhdc / 39.37007874015748;
        }

        private static double ConvertFromINtoMM(double mm)
        {
            return mm * MetricUnits.hhdc * 39.37007874015748;
        }

        private void OnFramesizeChanged()
        {
            // The surface's left and top position are copied into the document offset.
            _args.Offset = new Tuple<int, int>(_data.Left, _data.Top);
        }

        private static void OnComponentAdded(PointerInfo component, EditState nav)
        {
            component.kevv(nav);
        }

        private void OnComponentRemoved(Figure nav)
        {
            // The figure is normalised once before the loop, and each element receives both the
            // normalised and the original figure.
            var processedNav = SelectElement(nav);
            foreach (var c in componentDataMap)
                c.kevq(processedNav, nav);
        }

        private Figure SelectElement(Figure nav)
          => _args.Normalize(nav);

        private void OnKeyDown(ChildNode obj)
        {
            foreach (var c in _componentDataMap.Values)
                c.kevs(obj);
        }

        private void OnKeyUp(ChildNode obj)
        {
            foreach (var c in _componentDataMap.Values)
                c.kevt(obj);
        }

        private void OnComponentMouseEntered(DragInfo button, Figure nav)
        {
            // Input of kind wszf is ignored by this handler and by the next one.
            if (button == DragInfo.wszf)
                return;

            foreach (var c in _componentDataMap.Values)
                c.kevm(button);
        }

        private void OnComponentMouseExited(DragInfo button, Figure nav)
        {
            if (button == DragInfo.wszf)
                return;

            foreach (var c in _componentDataMap.Values)
            {
                ChangeLogBase clickType;
                // For wsze, an element that reports a result through kevu is routed through _data.
                // All other elements receive kevn instead.
                if (button == DragInfo.wsze && c.kevu(out clickType))
                {
                    _data.Route(c, clickType);
                }
                else
                    c.kevn(button);
            }
        }

        private void OnComponentMouseUp(Figure nav)
        {
            foreach (var c in _componentDataMap.Values)
                c.kevp();
        }

        private void OnComponentMouseDown(DragInfo button, Figure nav)
        {
            foreach (var c in _componentDataMap.Values)
                c.kevo(button);
        }

        private void OnComponentMouseDoubleClick()
        {
            foreach (var c in _componentDataMap.Values)
                c.kevr();
        }

        private void OnResolutionChanged()
        {
            _data.Redraw();
        }

        /// <summary>
        /// Elements are resized first, then the tree is updated, the surface redrawn, and Refreshed
        /// raised last, so listeners see the finished state.
        /// </summary>
        private void RootResized()
        {
            foreach (var c in _componentDataMap.Values)
                c.kevw(_args.Width, _args.Height);
            _layerData.UpdateAll();
            OnResolutionChanged();
            ChangeNotifier.ajqd(Refreshed);
        }

        private readonly IVisualObject _data;
        private readonly SceneTree _layerData;
        private ITransformable _args;
        private LayoutEngine _shadowDrawable;
        private readonly Dictionary<EditState, PointerInfo> _componentDataMap = new Dictionary<EditState, PointerInfo>();
    }

    public class LayoutNode
    {
        /// <summary>
        /// A root node uses its own transform and clickable flag. A child combines its transform
        /// with its parent's, and it is clickable only if its parent is too.
        /// </summary>
        internal LayoutNode(SceneNode data, IBoundsProvider rootCache, LayoutNode parentCache = null)
        {
            _data = data;
            _lku = data.leyt;
            _rootCache = rootCache;
            _autoSize = _data.lezc;
            if (parentCache == null)
            {
                _resDif = data.leyx.pcfp();
                _lightClickable = data.leyu;
            }
            else
            {
                _parent = parentCache;
                // The node is added to the parent's children before RebuildAll. The transform is
                // worked out first, because RebuildPoints reads _resDif.
                _parent.AddChild(this);
                _resDif = IMapping.pcfp(parentCache._resDif, data.leyx);
                _lightClickable = data.leyu && _parent.IsClickable;
            }
            RebuildAll();
        }

        private void AddChild(LayoutNode child) => _children.Add(child);

        /// <summary>
        /// Each shape list is cleared and rebuilt from the data. Entries whose counts fall below
        /// the shown minimum (2, 3, 2, 3) are left out, not added.
        /// </summary>
        private void RebuildShapes()
        {
            _lines.Clear();
            foreach (var l in _data.lezg)
                if (l.wvqq.Count >= 2)
                    _lines.Add(l.eutz());

            _circles.Clear();
            foreach (var l in _data.leze)
                if (l.tbuo.oiaf >= 3)
                    _circles.Add(l.cxkq());

            _arcs.Clear();
            foreach (var l in _data.lezd)
                if (l.egpm.oiaf >= 2)
                    _arcs.Add(l.okuc());

            _bezierCurves.Clear();
            foreach (var l in _data.lezf)
                if (l.whew.oiaf >= 3)
                    _bezierCurves.Add(l.mcmg());
        }

        /// <summary>
        /// _meshConnectors, _opt and _activeDown are filled together, so the same index refers to
        /// the same mesh in all three. Every mesh starts out active.
        /// </summary>
        public void RebuildPoints()
        {
            _meshConnectors.Clear();
            _opt.Clear();
            _activeDown.Clear();
            foreach (var m in _data.lezh)
            {
                _meshConnectors.Add(m.bfvc());
                _opt.Add(_rootCache.ComputeBounds(m, _resDif, _data.lezb));
                _activeDown.Add(true);
            }
        }

        // Getter only properities
        public SceneNode Data => _data;
        public int Depth => _lku;
        public IMapping Transform => _resDif;
        public bool IsClickable => _lightClickable;

        public IList<epgw> BezierCurves => _bezierCurves;
        public IList<epgx> Circles => _circles;
        public IList<epgy> Arcs => _arcs;
        public IList<epha> Lines => _lines;
        public IList<LayerRef> MeshConnectors => _meshConnectors;

        public bool IsClosed => _autoSize;
        public IList<BoundingBox?> MeshBounds => _opt;

        public IList<bool> ActiveStates => _activeDown;

        public void DetachFromParent()
        {
            // Only the parent's child set is changed. _parent itself is kept.
            _parent?._children.Remove(this);
        }

        /// <summary>
        /// The parent is updated before the recursion, so each child combines with the transform
        /// its parent has just computed.
        /// </summary>
        public void RecomputeTransform()
        {
            _resDif = _parent != null ? IMapping.pcfp(_parent._resDif, _data.leyx) : _data.leyx.pcfp();
            foreach (var c in _children)
                c.RecomputeTransform();
        }

        /// <summary>
        /// This works top down, so a node that is not clickable makes its whole subtree not
        /// clickable.
        /// </summary>
        public void RecomputeEnabled()
        {
            if (_parent != null)
                _lightClickable = _parent.IsClickable && _data.leyu;
            else
                _lightClickable = _data.leyu;

            foreach (var c in _children)
                c.RecomputeEnabled();
        }

        /// <summary>
        /// Only the cached depth is refreshed. The node is not moved between depth groups here.
        /// </summary>
        public void RefreshDepth()
        {
            _lku = _data.leyt;
        }

        // Wrappers
        public void RebuildAll()
        {
            RebuildShapes();
            RebuildPoints();
        }

        /// <summary>
        /// meshIdx must be within the range filled by RebuildPoints. Otherwise the List indexer
        /// throws ArgumentOutOfRangeException.
        /// </summary>
        public void SetFlag(bool isActive, int meshIdx)
        {
            _activeDown[meshIdx] = isActive;
        }

        private SceneNode _data;
        private HashSet<LayoutNode> _children = new HashSet<LayoutNode>();
        private IMapping _resDif;
        private bool _lightClickable;
        private int _lku;
        private readonly List<epgx> _circles = new List<epgx>();
        private readonly List<epgy> _arcs = new List<epgy>();
        private readonly List<epha> _lines = new List<epha>();
        private readonly List<epgw> _bezierCurves = new List<epgw>();
        private readonly List<LayerRef> _meshConnectors = new List<LayerRef>();
        private readonly bool _autoSize;
        private readonly List<BoundingBox?> _opt = new List<BoundingBox?>();
        private readonly List<bool> _activeDown = new List<bool>();
        private LayoutNode _parent;
        private IBoundsProvider _rootCache;
    }

    internal class NodeEnumerator : IEnumerator<LayoutNode>
    {
        #region Constructor
        internal NodeEnumerator(SceneTree d)
        {
            _data = d;
            _keyEnumerator = _data.DepthGroups.GetEnumerator();
            // If there are no keys, _innerEnumerator stays null and the first MoveNext returns
            // false.
            SetInnerEnumerator();
        }
        #endregion

        #region Public Methods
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

            if (_innerEnumerator.MoveNext())
                return true;

            // When the current group runs out, this moves on to the next key that is present in
            // DepthGroups. It returns false once all keys are used up.
            if (!SetInnerEnumerator())
                return false;

            var key = (int)_keyEnumerator.Current;
            // The group is looked up again by the current key. A new enumerator starts before its
            // first item, so it is advanced once before Current is read.
            _innerEnumerator = _data.DepthGroups[key].GetEnumerator();
            _innerEnumerator.MoveNext(); // Better be in a valid set!
            return true;
        }

        public void Reset()
        {
            // The walk runs once only. Start a new enumerator to go through the nodes again.
            throw new NotSupportedException();
        }
        #endregion

        #region Private Methods
        private bool SetInnerEnumerator()
        {
            while (_keyEnumerator.MoveNext())
            {
                var key = (int)_keyEnumerator.Current;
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
            _keyEnumerator = _data.DepthGroups.GetEnumerator();
            // With no depth groups, _outerEnumerator stays null, so MoveNext returns false from
            // the start.
            if (!_keyEnumerator.MoveNext())
                return;

            // Unlike NodeEnumerator, this takes every key as it comes and does not check that it
            // is present.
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

            if (_outerEnumerator.MoveNext())
                return true;

            if (!_keyEnumerator.MoveNext())
                return false;

            var key = ((KeyValuePair<int, HashSet<LayoutNode>>)_keyEnumerator.Current).Key;
            _outerEnumerator = _data.DepthGroups[key].GetEnumerator();
            // The new group's enumerator must be advanced once before Current is valid. An empty
            // group would leave Current without an item.
            _outerEnumerator.MoveNext();
            return true;
        }

        public void Reset()
        {
            throw new NotSupportedException();
        }
        #endregion

        private readonly SceneTree _data;
        private readonly System.Collections.IEnumerator _keyEnumerator;
        private System.Collections.IEnumerator _outerEnumerator;
    }
}
