/*
 * Draws a grid node as two axis lines running 200 data units along x and y from the node's local
 * origin. It adds a dashed leader line to a label that names the node's runtime type, placed at a
 * small random offset. For each child of the source node it builds a child EditNode in the same
 * color, so a whole tree is mirrored. The frame's offset and angle are copied from the source node
 * once at construction and again on every Changed event.
 */
using S4.Core;
using s4dti;
using s4dtd;
using s4dtg;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Licensing
{
    /// <summary>
    ///     Represents a cell edit to be drawn in a scene.
    /// </summary>
    internal sealed class EditNode
        : VisualBase
    {
        /// <summary>
        /// Length of both axis lines, in data units because PointUnit is Data.
        /// </summary>
        private const double AxisLength = 200;

        private readonly IGridNode _edit;
        /// <summary>
        /// Every EditNode draws at the fixed depth 2000.
        /// </summary>
        private readonly int _layer = 2000;

        private readonly IPaint _lineColour;

        private readonly IList<IDrawable> _drawables = new List<IDrawable>();
        private readonly IList<ILabel> _labels = new List<ILabel>();
        private readonly IList<IChartElement> _children = new List<IChartElement>();
        /// <summary>
        /// Each coordinate lies in [1, 6). The leader line and the label both use this point.
        /// </summary>
        private readonly Point2D _labelOffset;

        public EditNode(IGridNode edit, IPaint foregroundColor)
        {
            PointUnit = s4dtg.Alignment2.Data;

            if (edit == null)
            {
                throw new ArgumentNullException(nameof(edit));
            }

            if (foregroundColor == null)
            {
                throw new ArgumentNullException(nameof(foregroundColor));
            }

            _edit = edit;
            _lineColour = foregroundColor;

            var random = new Random();

            // NextDouble returns a value in [0, 1), so each offset lies in [1.0, 6.0). For
            // example, 0.5 gives 3.5.
            var offsetX = 1.0 + (5.0 * random.NextDouble());
            var offsetY = 1.0 + (5.0 * random.NextDouble());

            _labelOffset = new Point2D(offsetX, offsetY);

            // Recursion builds the whole subtree before this node's own primitives, so the
            // recursion depth equals the depth of the source tree.
            foreach (var child in edit.Children.Select(child => new EditNode(child, foregroundColor)))
            {
                _children.Add(child);
            }

            CreatePrimitives(edit);
            // Copies the frame once, since the handler only runs on later changes.
            OnEditChanged(_edit);
            edit.Changed += OnEditChanged;
        }

        public override ICollection<IChartElement> Children => _children;

        public override int Depth => _layer;

        public override s4dtg.Alignment2 ImageSizeUnit => s4dtg.Alignment2.Pixel;

        public override s4dtg.Alignment2 TextSizeUnit => s4dtg.Alignment2.Pixel;

        public override ICollection<IDrawable> Lines => _drawables;

        public override ICollection<ILabel> Labels => _labels;

        private void OnEditChanged(IGridNode changedEdit)
        {
            // Reads from _edit rather than from the event argument, and copies only the offset and
            // angle.
            Layout.Frame.Offset = _edit.Layout.Frame.Offset;
            Layout.Frame.Angle = _edit.Layout.Frame.Angle;
        }

        private void CreatePrimitives(IGridNode edit)
        {
            var cellVertex = Point2D.Zero();
            var vertex1 = new Point2D(AxisLength, 0);
            var vertex2 = new Point2D(0, AxisLength);

            var pixelPrimitive = new LineShape(new List<Point2D> { cellVertex, vertex1 }, _lineColour)
            {
                Width = 1
            };
            var pixelPrimitive1 = new LineShape(new List<Point2D> { cellVertex, vertex2 }, _lineColour)
            {
                Width = 1
            };

            // Draw the leader line to the label
            var linePrimitive1 = new LineShape(new List<Point2D> { cellVertex, _labelOffset }, _lineColour)
            {
                Width = 1,
                Style = FillMode.dash
            };

            _drawables.Add(pixelPrimitive);
            _drawables.Add(pixelPrimitive1);
            _drawables.Add(linePrimitive1);

            // The label text is the runtime type name of the node, drawn at the random offset at
            // size 8 in the line color.
            _labels.Add(new TextLabel(edit.GetType().Name, _labelOffset, _lineColour, 8, LabelPosition.csewt, true, Justification.SansSerif, false, false, 0));
        }
    }
}
