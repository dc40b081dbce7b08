/*
 * Draws a round handle for one editable item as a single filled, outlined shape. Its radius grows
 * from 0.0008 to 0.0013 while the hovered-element holder points at that item. A hover change first
 * recomputes the hover flag and highlight state, then rebuilds the shape. A theme change rebuilds
 * it with freshly read background and outline colors. ReConstruct reads the hover flag, so the
 * flag must be current before each rebuild. Dispose detaches the three handlers the constructor
 * adds.
 */
using System;
using System.Collections.Generic;
using S4.Core;
using Highlighting;
using s4dti;
using s4dtd;
using s4dtg;
using Geometry;
using System.ComponentModel.Composition;

namespace Licensing
{
    /// <summary>
    /// Draws a circular handle that is enlarged while its item is hovered.
    /// </summary>
    internal class MouseHandle : s4dtd.VisualBase, IBackground
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="themeManager"> Manager for theme management. </param>
        /// <param name="layerIndex"> Layer index of the visualization. </param>
        /// <param name="lineArea"> Item the handle belongs to. </param>
        /// <param name="hoveredElement"> Holder of the currently hovered item. </param>
        public MouseHandle(s4dti.ThemeManager themeManager, int layerIndex, IEditableItem lineArea, IValueHolder3 hoveredElement)
        {
            Validation.ArgumentGuard.ThrowIfNull(lineArea);
            Validation.ArgumentGuard.ThrowIfNull(hoveredElement);

            m_themeManager = themeManager;
            // A theme change needs only new colors, so it goes straight to ReConstruct; a hover
            // change must also refresh the hover flag first.
            m_themeManager.ThemeChanged += ReConstruct;
            m_themeManager.ThemeIdsChanged += OnUpdateColors;
            m_layerIndex = layerIndex;
            m_lineArea = lineArea;
            m_hoveredElement = hoveredElement;
            m_hoveredElement.ValueChanged += OnMouseHoveringChanged;

            // Must run before ReConstruct, which picks the radius from m_hoveredElement_Visible.
            updateHighlightingFromTheme();
            ReConstruct();
        }

        public override ICollection<s4dtg.Arrow> Arrows
        {
            get
            {
                return m_areas;
            }
        }

        public override int Depth
        {
            get
            {
                return m_layerIndex;
            }
        }

        public override s4dtg.Alignment2 LineWidthUnit
        {
            get { return s4dtg.Alignment2.Pixel; }
        }

        public override s4dr.HighlightState Highlight
        {
            get { return m_colorVariant; }
        }

        /// <summary>
        /// IDisposable implementation
        /// </summary>
        public void Dispose()
        {
            m_hoveredElement.ValueChanged -= OnMouseHoveringChanged;
            m_themeManager.ThemeChanged -= ReConstruct;
            m_themeManager.ThemeIdsChanged -= OnUpdateColors;
        }

        private void OnUpdateColors(List<long> id)
        {
            ReConstruct();
        }

        private void OnMouseHoveringChanged(object sender)
        {
            // Updating the flag first means the rebuild below uses the new radius.
            updateHighlightingFromTheme();

            ReConstruct();
        }

        private void updateHighlightingFromTheme()
        {
            // The handle counts as hovered only while the holder's value equals this item's Tag;
            // any other value gives the normal state.
            m_hoveredElement_Visible = m_hoveredElement.Value == m_lineArea.Tag;
            m_colorVariant = m_hoveredElement_Visible ? s4dr.HighlightState.Highlighted : s4dr.HighlightState.None;
            OnAppearanceChanged();
        }

        private void ReConstruct()
        {
            // Clearing first leaves exactly one shape in m_areas after each rebuild.
            m_areas.Clear();
            m_highlightingColor = m_themeManager.GetColor("MouseHandleBackground");
            m_outlineHighlightingColor = m_themeManager.GetColor("MouseHandleOutline");

            // calculate highlighting radius depending on hovering
            double radius = m_hoveredElement_Visible ? 0.0013 : 0.0008;

            int resolution = 32;
            var vertices = new List<EventRunner.Point2D>();
            // Exactly 32 vertices at 11.25° steps, and the first one is not repeated; vertex 8,
            // for example, is (0, radius).
            for (int i = 0; i < resolution; ++i)
                vertices.Add(new EventRunner.Point2D(radius * Math.Cos(2 * Math.PI / resolution * i), radius * Math.Sin(2 * Math.PI / resolution * i)));

            // LineWidthUnit is Pixel, so the outline width 0.001 is measured in pixels.
            s4dtg.Arrow areaHighlighting = new s4dtd.ArrowShape(new PathGeometry(vertices), m_highlightingColor, m_outlineHighlightingColor, 0.001, s4dtg.FillMode.sold, s4dtg.LineEnd.Round);
            m_areas.Add(areaHighlighting);
            OnContentChanged();
        }

        private readonly s4dti.ThemeManager m_themeManager;
        private readonly int m_layerIndex;
        private IEditableItem m_lineArea;
        private readonly IValueHolder3 m_hoveredElement;

        private readonly List<s4dtg.Arrow> m_areas = new List<s4dtg.Arrow>();
        private bool m_hoveredElement_Visible = false;
        private s4dti.IPaint m_highlightingColor;
        private s4dti.IPaint m_outlineHighlightingColor;
        private s4dr.HighlightState m_colorVariant;
    }
}
