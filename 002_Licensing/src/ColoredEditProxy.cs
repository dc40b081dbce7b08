/*
 * Wraps another visual collection and forwards to it the enabled state, selection and all pointer
 * and keyboard input. Alongside this, it draws each added node again as an EditNode in a palette
 * color, through the grid visualizer. Two maps keyed by source node id record the EditNode id and
 * the paint chosen for each node. RemoveNodes looks up those maps, so it relies on the ids having
 * been added through AddNodes first.
 */
using S4.Core;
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
        : IVisualCollection, PointerInfo
    {
        /// <summary>
        /// The zoom, selection and mouse members cast this field to PointerInfo, so the wrapped
        /// collection must implement that interface as well.
        /// </summary>
        private readonly IVisualCollection _sceneManager;

        /// <summary>
        /// Receives the EditNodes through ReplaceNodes and the selection through ReplaceSelection.
        /// Its Palette is set to orange in the constructor.
        /// </summary>
        private readonly IGridVisualizerFactory _visualizer;

        /// <summary>
        /// Maps each source node id to the id of the EditNode drawn for it. Dictionary.Add throws
        /// ArgumentException if the same id is added twice without being removed in between.
        /// </summary>
        private readonly IDictionary<ObjectId, ObjectId> _nodeIds = new Dictionary<ObjectId, ObjectId>();

        /// <summary>
        /// Stores the paint chosen for each source node id. RemoveNodes drops these entries
        /// together with the id map entries.
        /// </summary>
        private readonly IDictionary<ObjectId, IPaint> _colors = new Dictionary<ObjectId, IPaint>();

        private readonly Random _random = new Random();

        /// <summary>
        /// Thirty named colors, from which GetColor picks by random index.
        /// </summary>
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
            _visualizer.Palette = new SolidColorPaint(Color.Orange);
        }

        public bool IsEnabled
        {
            get => _sceneManager.IsEnabled;
            set => _sceneManager.IsEnabled = value;
        }

        public SortedSet<int> SelectedIndices => _sceneManager.SelectedIndices;

        public IGridContext Context => _sceneManager.Context;

        /// <summary>
        /// This explicit implementation reads Context from the wrapped collection's PointerInfo
        /// side, which is distinct from the IGridContext Context above.
        /// </summary>
        ObjectId PointerInfo.Context => ((PointerInfo)_sceneManager).Context;

        public void SelectIndex(int intCode)
        {
            _sceneManager.SelectIndex(intCode);
        }

        public void DeselectIndex(int extCode)
        {
            _sceneManager.DeselectIndex(extCode);
        }

        public void AddNodes(IEnumerable<IGridNode> elements)
        {
            // The wrapped collection gets the nodes first. The EditNodes are then built from the
            // same sequence.
            _sceneManager.AddNodes(elements);

            var phs = new List<IChartElement>();
            foreach (var e in elements)
            {
                // Each EditNode builds its own child EditNodes in the same color, so one paint
                // covers a whole subtree.
                var ph = new EditNode(e, GetColor(e));

                _nodeIds.Add(e.Id, ph.Id);

                phs.Add(ph);
            }

            // Only this call's EditNodes are passed to the visualizer.
            _visualizer.ReplaceNodes(phs);
        }

        public void RemoveNodes(IEnumerable<ObjectId> elementUids)
        {
            // Materialized once, because the ids are enumerated four times below.
            var eUids = elementUids.ToArray();
            _sceneManager.RemoveNodes(eUids);

            // GetNodeId reads the id map, so the map entries must still exist at this point. They
            // are removed only in the loops that follow.
            _visualizer.ReplaceSelection(eUids.Select(GetNodeId));

            foreach (var eUid in eUids)
            {
                _nodeIds.Remove(eUid);
            }
            foreach (var eUid in eUids)
            {
                _colors.Remove(eUid);
            }
        }

        /// <summary>
        /// Each pointer and key handler forwards its arguments unchanged to the wrapped collection.
        /// </summary>
        public void OnPressed(EventClickMouseButton newZoomLevel)
        {
            ((PointerInfo)_sceneManager).OnPressed(newZoomLevel);
        }

        public void OnReleased(EventClickMouseButton zoomLevel)
        {
            ((PointerInfo)_sceneManager).OnReleased(zoomLevel);
        }

        public void OnWheel(EventClickMouseButton zoomLevel)
        {
            ((PointerInfo)_sceneManager).OnWheel(zoomLevel);
        }

        public void OnDoubleClicked()
        {
            ((PointerInfo)_sceneManager).OnDoubleClicked();
        }

        public void OnMoved(Point2D scrollOffset, Point2D size)
        {
            ((PointerInfo)_sceneManager).OnMoved(scrollOffset, size);
        }

        public void OnLeft()
        {
            ((PointerInfo)_sceneManager).OnLeft();
        }

        public void OnKeyDown(KeyCode newCoordinateSystem)
        {
            ((PointerInfo)_sceneManager).OnKeyDown(newCoordinateSystem);
        }

        public void OnKeyUp(KeyCode newCoordinateSystem)
        {
            ((PointerInfo)_sceneManager).OnKeyUp(newCoordinateSystem);
        }

        public bool TryGetMenu(out ChangeLogBase worldSpace)
        {
            return ((PointerInfo)_sceneManager).TryGetMenu(out worldSpace);
        }

        public void OnItemClicked(ObjectId clickedPhUid)
        {
            ((PointerInfo)_sceneManager).OnItemClicked(clickedPhUid);
        }

        public void OnResized(double x, double y)
        {
            ((PointerInfo)_sceneManager).OnResized(x, y);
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
        private IPaint GetColor(IGridNode d)
        {
            // A node id that already has a paint gets the same one back.
            if (_colors.ContainsKey(d.Id))
            {
                return _colors[d.Id];
            }

            IPaint colour;

            do
            {
                // Random.Next(0, 30) yields an index from 0 to 29, which covers every palette
                // entry.
                colour = new SolidColorPaint(_palette[_random.Next(0, _palette.Length)]);
            } while (_colors.Any(entry => entry.Value == colour));

            _colors.Add(d.Id, colour);

            return colour;
        }

        /// <summary>
        /// The indexer throws KeyNotFoundException for an id that AddNodes never recorded.
        /// </summary>
        private ObjectId GetNodeId(ObjectId uid)
        {
            return _nodeIds[uid];
        }
    }
}
