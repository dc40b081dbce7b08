using S4.Core;
using s4dth;
using s4dti;
using s4dtd;
using s4dtg;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace Licensing
{
    /// <summary>
    ///     Represents a scene where cell lines and cells for a subsignal are drawn.
    /// </summary>
    internal class ColoredEditProxy
        : IVisualCollection, ILevelListener
    {
        /// <summary>
        /// The zoom, selection and mouse members cast this field to ILevelListener, so the wrapped
        /// collection must implement that interface as well.
        /// </summary>
        private readonly IVisualCollection _sceneManager;

        private readonly IGridVisualizerFactory _visualizer;

        private readonly IDictionary<ObjectId, ObjectId> _nodeIds = new Dictionary<ObjectId, ObjectId>();

        private readonly IDictionary<ObjectId, ColorBrush> _colors = new Dictionary<ObjectId, ColorBrush>();

        private readonly Random _random = new Random();

        private readonly Color[] _palette =
        {
      Color.Blue, Color.BlueViolet, Color.Brown, Color.CadetBlue,
      Color.Chocolate, Color.Coral, Color.CornflowerBlue,
      Color.Crimson, Color.DarkBlue, Color.DarkGoldenrod, Color.DarkGreen, Color.DarkKhaki,
      Color.DarkMagenta, Color.DarkOliveGreen, Color.DarkOrange, Color.DarkOrchid,
      Color.DarkRed, Color.DarkSalmon, Color.DarkSeaGreen, Color.DarkSlateBlue,
      Color.DarkSlateGray, Color.DarkTurquoise, Color.DarkViolet, Color.DeepPink,
      Color.DeepSkyBlue, Color.DodgerBlue, Color.Firebrick, Color.ForestGreen,
      Color.Fuchsia, Color.Goldenrod
    };

        public ColoredEditProxy(IVisualCollection sceneManager, IGridVisualizerFactory scene2D)
        {
            _sceneManager = sceneManager;
            _visualizer = scene2D;
            // Orange is fixed as the highlight colour and is not taken from the theme.
            _visualizer.HighlightColor = new ArrowFill(Color.Orange);
        }

        public bool IsEnabled
        {
            get => _sceneManager.IsEnabled;
            set => _sceneManager.IsEnabled = value;
        }

        public SortedSet<int> SelectedIndices => _sceneManager.SelectedIndices;

        public IGridContext Context => _sceneManager.Context;

        public ObjectId ActiveId => ((ILevelListener)_sceneManager).ActiveId;

        public void SelectIndex(int intCode)
        {
            _sceneManager.SelectIndex(intCode);
        }

        public void DeselectIndex(int extCode)
        {
            _sceneManager.DeselectIndex(extCode);
        }

        public void AddEdits(IEnumerable<IGridNode> elements)
        {
            // Forwarded first, so the wrapped collection receives the edits even if marker
            // creation below throws.
            _sceneManager.AddEdits(elements);

            var phs = new List<IChartElement>();
            // elements is enumerated twice, here and in the wrapped collection, so it must yield
            // the same items both times.
            foreach (var e in elements)
            {
                var ph = new EditNode(e, GetColor(e));

                // Dictionary.Add throws on an edit id that is already present, so each edit can be
                // added only once until it is removed.
                _nodeIds.Add(e.Id, ph.Id);

                phs.Add(ph);
            }

            _visualizer.AddChildren(phs);
        }

        public void RemoveEdits(IEnumerable<ObjectId> elementUids)
        {
            var eUids = elementUids.ToArray();
            _sceneManager.RemoveEdits(eUids);

            // Marker ids are looked up before the map entries are removed. GetNodeId throws for an
            // id that was never added.
            _visualizer.RemoveChildren(eUids.Select(GetNodeId));

            foreach (var eUid in eUids)
            {
                _nodeIds.Remove(eUid);
            }
            // Removing the colour lets a re-added edit receive a new random colour.
            foreach (var eUid in eUids)
            {
                _colors.Remove(eUid);
            }
        }

        public void OnZoomLevelChanged(ILevelEvent newZoomLevel)
        {
            ((ILevelListener)_sceneManager).OnZoomLevelChanged(newZoomLevel);
        }

        public void OnZoomStarted(ILevelEvent zoomLevel)
        {
            ((ILevelListener)_sceneManager).OnZoomStarted(zoomLevel);
        }

        public void OnZoomEnded(ILevelEvent zoomLevel)
        {
            ((ILevelListener)_sceneManager).OnZoomEnded(zoomLevel);
        }

        public void OnZoomReset()
        {
            ((ILevelListener)_sceneManager).OnZoomReset();
        }

        public void OnViewportChanged(Point2D scrollOffset, Point2D size)
        {
            ((ILevelListener)_sceneManager).OnViewportChanged(scrollOffset, size);
        }

        public void OnRefresh()
        {
            ((ILevelListener)_sceneManager).OnRefresh();
        }

        public void OnSelectionStarted(ISelectionEvent newCoordinateSystem)
        {
            ((ILevelListener)_sceneManager).OnSelectionStarted(newCoordinateSystem);
        }

        public void OnSelectionEnded(ISelectionEvent newCoordinateSystem)
        {
            ((ILevelListener)_sceneManager).OnSelectionEnded(newCoordinateSystem);
        }

        public bool TryGetCellBrush(out CellBrush worldSpace)
        {
            return ((ILevelListener)_sceneManager).TryGetCellBrush(out worldSpace);
        }

        public void OnElementClicked(ObjectId clickedPhUid)
        {
            ((ILevelListener)_sceneManager).OnElementClicked(clickedPhUid);
        }

        public void OnMouseMoved(double x, double y)
        {
            ((ILevelListener)_sceneManager).OnMouseMoved(x, y);
        }

        /// <summary>
        ///     Gets the colour to draw for a subsignal.
        /// </summary>
        /// <param name="d">
        ///     The subsignal data.
        /// </param>
        /// <returns>
        ///     The colour.
        /// </returns>
        private ColorBrush GetColor(IGridNode d)
        {
            // An edit keeps the colour it was first given for as long as its entry exists.
            if (_colors.ContainsKey(d.Id))
            {
                return _colors[d.Id];
            }

            ColorBrush colour;

            // Draws random palette entries until none already stored compares equal under ==. The
            // palette has 30 entries.
            do
            {
                colour = new ArrowFill(_palette[_random.Next(0, _palette.Length)]);
            } while (_colors.Any(entry => entry.Value == colour));

            _colors.Add(d.Id, colour);

            return colour;
        }

        private ObjectId GetNodeId(ObjectId uid)
        {
            return _nodeIds[uid];
        }
    }
}
