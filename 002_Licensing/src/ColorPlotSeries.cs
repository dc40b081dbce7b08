using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows.Forms;
using S4.Core;

namespace Licensing
{
    /// <summary>
    /// Draws the outlines of the grid cells in the color plot color while level lines are shown.
    /// </summary>
    [Export]
    internal class ColorPlotSeries : s4dtd.VisualBase
    {
        #region Constructors

        public ColorPlotSeries(IGridData tapeLengthReferenceModel,
                              s4dti.ThemeManager themeManager,
                              IStatusReader drawingSectionChanger,
                              IIntMap layerInfo)
        {
            // Cell outlines use world units, although Kind reports display units.
            PointUnit = s4dtg.Alignment2.Data;

            m_tapeLengthReference = tapeLengthReferenceModel;
            m_tapeLengthReference.Changed += OnUpdateVisualization;

            m_themeManager = themeManager;
            m_sectionChanger = drawingSectionChanger;
            m_layerInfo = layerInfo;
            m_themeManager.ThemeChanged += OnUpdateColors;
            // A family change passes the changed color ids, and lines are rebuilt only when the
            // plot color is among them.
            m_themeManager.ThemeIdsChanged += OnUpdateVisualization;

            m_sectionChanger.ShowLevelLinesChanged += OnSectionChanged;

            // Sets visibility from the current level line setting before the first build.
            OnSectionChanged();

            OnUpdateVisualization();
        }
        #endregion

        #region Overrides

        public override ICollection<s4dtg.IDrawable> Lines
        {
            get
            {
                return m_quotientDrawingCommands;
            }
        }

        public override int Depth
        {
            get { return m_layerInfo.Dimension3500; }
        }

        public override s4dtg.Alignment2 LineWidthUnit
        {
            get { return s4dtg.Alignment2.Pixel; }
        }
        #endregion

        #region Private methods

        /// <summary>
        /// Shows or hides the visualization according to the level line setting.
        /// </summary>
        private void OnSectionChanged()
        {
            IsVisible = m_sectionChanger.ShowLevelLines;
        }

        private void OnUpdateColors()
        {
            OnUpdateVisualization();
        }

        /// <summary>
        /// Redraws if the color used for the lines has changed.
        /// </summary>
        private void OnUpdateVisualization(List<long> list)
        {
            // The color is read before the check, so m_color_AreaEdgeOutline must be set, which
            // the constructor does first.
            if (list.Contains(m_color_AreaEdgeOutline.Magnitude))
                OnUpdateVisualization();
        }

        private void OnSetColor()
        {
            m_color_AreaEdgeOutline = m_themeManager.GetColor("ColorPlot");
        }

        private void OnUpdateVisualization()
        {
            // Reads the color again before the lines are rebuilt, so new lines use the current
            // theme.
            OnSetColor();
            m_quotientDrawingCommands.Clear();

            // Each cell becomes one line through its points in order.
            foreach (s4dtd.LineShape line in from IEnumerable<Point2D> area in m_tapeLengthReference.Cells
                                             select area.ToList() into points
                                             select new s4dtd.LineShape(points, m_color_AreaEdgeOutline))
            {
                m_quotientDrawingCommands.Add(line);
            }

            OnContentChanged();
        }

        #endregion

        #region Private members

        #region services

        /// <summary>
        /// Model of the cells being the base of the visualization.
        /// </summary>
        private readonly IGridData m_tapeLengthReference;

        /// <summary>
        /// Manager for theme management
        /// </summary>
        private readonly s4dti.ThemeManager m_themeManager;

        /// <summary>
        /// Info object for the owning visualization layer for this module.
        /// </summary>
        private readonly IIntMap m_layerInfo;

        /// <summary>
        /// Tells whether level lines are shown.
        /// </summary>
        private readonly IStatusReader m_sectionChanger;

        #endregion

        #region other members

        /// <summary>
        /// Color used for drawing the lines of the cells.
        /// </summary>
        private s4dti.IPaint m_color_AreaEdgeOutline;

        #endregion
        #endregion

        #region Private constants

        /// <summary>
        /// The draw command collection that defines the visualization
        /// </summary>
        private readonly List<s4dtg.IDrawable> m_quotientDrawingCommands = new List<s4dtg.IDrawable>();

        #endregion
    }
}
