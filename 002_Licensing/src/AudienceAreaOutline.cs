/*
 * Builds the outline lines of an audience area from the clusters its history handle returns. Each
 * cluster becomes a solid front line and a dashed copy shifted along y by the edited item's
 * Length. The item reaching Paused, theme changes and the handle's Invalidated event all lead to
 * OnRequestReCalculation, which refreshes the color and then the geometry, but only while visible.
 * UpdateGeometry rebuilds the shared line lists under m_lock, and Lines copies them under the same
 * lock. Dispose detaches the four handlers the constructor adds.
 */
using System.Collections.Generic;
using System.Linq;

namespace Licensing
{
    /// <summary>
    /// Draws the front and back outlines of the audience area clusters.
    /// </summary>
    class AudienceAreaOutline : s4dtd.VisualBase, IExtendedHandle
    {
        #region Constructors

        public AudienceAreaOutline(IEditableItem editedAreaModel,             
            IHistoryHandle audienceAreaInfo,
            s4dti.ThemeManager themeManager,
            int layerIndex)
        {
            PointUnit = s4dtg.Alignment2.Data;
            m_audienceAreaInfo = audienceAreaInfo;
            m_editedAreaModel = editedAreaModel;
            m_editedAreaModel.StateChanged += OnAreaStateChanged;
            m_themeManager = themeManager;
            m_themeManager.ThemeChanged += OnRequestRedraw;
            m_themeManager.ThemeIdsChanged += OnRequestReCalculation;
            m_layerIndex = layerIndex;
            m_audienceAreaInfo.Invalidated += OnRequestReCalculation;

            // Draws at once if the base class starts visible; otherwise nothing is built until
            // Resume.
            OnRequestReCalculation();
        }

        #endregion

        #region Overrides
        public override int Depth
        {
            get
            {
                return m_layerIndex;
            }
        }

        public override s4dtg.Alignment2 LineWidthUnit
        {
            get { return s4dtg.Alignment2.Physical; }
        }

        public override ICollection<s4dtg.IDrawable> Lines
        {
            get
            {
                lock (m_lock)
                {
                    // Returns a copy of the list; UpdateGeometry changes it under the same lock.
                    return new List<s4dtg.IDrawable>(m_areas);
                }
            }
        }

        public void Dispose()
        {
            m_themeManager.ThemeChanged -= OnRequestRedraw;
            m_themeManager.ThemeIdsChanged -= OnRequestReCalculation;
            m_audienceAreaInfo.Invalidated -= OnRequestReCalculation;

            m_editedAreaModel.StateChanged -= OnAreaStateChanged;
        }

        public void Resume()
        {
            // Visibility is set first because OnRequestReCalculation returns early while hidden;
            // changes that arrived during Suspend were skipped and are caught up here.
            IsVisible = true;
            OnRequestReCalculation();
        }

        public void Suspend()
        {
            // Leaves the last built lines in place; only later recalculations are skipped.
            IsVisible = false;
        }

        #endregion

        #region Event handlers

        /// <summary>
        /// Event handler for state changes of the edited area.
        /// </summary>
        private void OnAreaStateChanged(ItemState2 state)
        {
            // Other states are ignored, so the geometry is refreshed when the item reaches Paused
            // rather than on every state change.
            if (state == ItemState2.Paused)
            {
                OnRequestReCalculation();
            }
        }

        /// <summary>
        /// Event handler for color theme changes.
        /// </summary>
        private void OnRequestRedraw()
        {
            // Existing shapes hold the color they were built with, so a theme change needs a full
            // rebuild rather than only a redraw.
            OnRequestReCalculation();
        }

        /// <summary>
        /// Recalculates colors and geometry while the visualization is shown.
        /// </summary>
        private void OnRequestReCalculation()
        {
            if (!IsVisible)
            {
                return;
            }

            // Colors come first because each shape created in UpdateGeometry captures
            // m_areaEdgeOutlineColor when it is built.
            UpdateColors();
            UpdateGeometry();
        }

        /// <summary>
        /// Overload for ThemeIdsChanged; the id list is ignored and any change triggers a full
        /// recalculation.
        /// </summary>
        private void OnRequestReCalculation(List<long> ids)
        {
            OnRequestReCalculation();
        }

        #endregion

        #region Private methods

        private readonly s4dti.ThemeManager m_themeManager;
        private readonly IHistoryHandle m_audienceAreaInfo;
        private readonly int m_layerIndex;

        /// <summary>
        /// Deals with the outline color of the audience area
        /// </summary>
        private s4dti.IPaint m_areaEdgeOutlineColor;

        /// <summary>
        /// Lock object.
        /// </summary>
        private readonly object m_lock = new object();

        /// <summary>
        /// Combined list behind Lines: all front lines followed by all back lines.
        /// </summary>
        private readonly List<s4dtg.IDrawable> m_areas = new List<s4dtg.IDrawable>();

        private readonly List<s4dtg.IDrawable> m_areaEdges = new List<s4dtg.IDrawable>();
        private readonly List<s4dtg.IDrawable> m_backAreaEdges = new List<s4dtg.IDrawable>();
        /// <summary>
        /// Adjust of the graphical primitives to the current audience area
        /// </summary>
        private void UpdateColors()
        {
            m_areaEdgeOutlineColor = m_themeManager.GetColor("SideView_AudienceArea_OutlineColor");
        }

        private void UpdateGeometry()
        {
            lock (m_lock)
            {
                var areas = m_audienceAreaInfo.GetClusters();
                m_areaEdges.Clear();
                m_backAreaEdges.Clear();

                foreach (PointPath cluster in areas)
                {
                    m_areaEdges.Add(new s4dtd.LineShape(cluster.Points, m_areaEdgeOutlineColor, METER_UNIT_WIDTH_TO_MINISPEAKERLINE, s4dtg.FillMode.sold, s4dtg.LineEnd.Flat));
                    // Example: with Length 3, the cluster point (2, 0) becomes (2, 3); the back
                    // line has as many points as the front line.
                    m_backAreaEdges.Add(new s4dtd.LineShape(cluster.Points.Select(coord => coord + new EventRunner.Point2D(0, m_editedAreaModel.Length)).ToList(), m_areaEdgeOutlineColor, METER_UNIT_WIDTH_TO_MINISPEAKERLINE, s4dtg.FillMode.dash, s4dtg.LineEnd.Flat));
                }

                // m_areas is refilled only after both lists are complete, all under m_lock, so
                // Lines never copies a half-built set.
                m_areas.Clear();
                m_areas.AddRange(m_areaEdges);
                m_areas.AddRange(m_backAreaEdges);
                OnContentChanged();
            }
        }
         #endregion // Private methods

         #region Private members

         private readonly IEditableItem m_editedAreaModel;
         private const double METER_UNIT_WIDTH_TO_MINISPEAKERLINE = 0.0002645833333333333;
         #endregion
    }
}
