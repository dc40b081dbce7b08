using System.Collections.Generic;
using System.Linq;

namespace Licensing
{
    /// <summary>
    /// Draws the front and back lines of the current audience area together with its drag handles,
    /// labels and coordinate highlighting.
    /// </summary>
    internal class AudienceAreaVisual : s4dtd.VisualBase, IExtendedHandle
    {
        #region Constructors and destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="AudienceAreaVisual"/> class.
        /// </summary>
        /// <param name="referencePoint"> The reference Point. </param>
        /// <param name="area"> The area belonging to the reference Point. </param>
        /// <param name="highlightedObject">The currently highlighted object.</param>
        /// <param name="themeManager"> Manager for theme management. </param>
        /// <param name="layerInfo"> Info object for the owning visualization layer for this module. </param>
        /// <param name="singleSelectionForFrontDrag"> Selection used by the handle at the start of the area. </param>
        /// <param name="singleSelectionForBackDrag"> Selection used by the handle at the end of the area. </param>
        /// <param name="areaFrontBackLabelsVisuFactory"> Factory for the front and back labels. </param>
        /// <param name="areaCoordinateHighlightingVisuFactory"> Factory for the coordinate highlighting. </param>
        public AudienceAreaVisual(IDelayHandler referencePoint,
             IEditableItem area, 
             IValueHolder3 highlightedObject,
             s4dti.ThemeManager themeManager,
             IIntMap layerInfo,
             IValueHolder3 singleSelectionForFrontDrag,
             IValueHolder3 singleSelectionForBackDrag,
             IRecordFactory areaFrontBackLabelsVisuFactory,
             IRecordBuilder areaCoordinateHighlightingVisuFactory)
        {
            if (referencePoint == null)
            {
                throw new System.ArgumentNullException(nameof(referencePoint));
            }
            if (area == null)
            {
                throw new System.ArgumentNullException(nameof(area));
            }
            if (highlightedObject == null)
            {
                throw new System.ArgumentNullException(nameof(highlightedObject));
            }
            if (themeManager == null)
            {
                throw new System.ArgumentNullException(nameof(themeManager));
            }
            if (layerInfo == null)
            {
                throw new System.ArgumentNullException(nameof(layerInfo));
            }
            if (singleSelectionForFrontDrag == null)
            {
                throw new System.ArgumentNullException(nameof(singleSelectionForFrontDrag));
            }
            if (singleSelectionForBackDrag == null)
            {
                throw new System.ArgumentNullException(nameof(singleSelectionForBackDrag));
            }
            if (areaFrontBackLabelsVisuFactory == null)
            {
                throw new System.ArgumentNullException(nameof(areaFrontBackLabelsVisuFactory));
            }
            if (areaCoordinateHighlightingVisuFactory == null)
            {
                throw new System.ArgumentNullException(nameof(areaCoordinateHighlightingVisuFactory));
            }

            // Lines are given in world coordinates, while Kind reports mixed units because the
            // handle children use display units.
            PointUnit = s4dtg.Alignment2.Data;

            m_mapReference = referencePoint;
            m_area = area;
            m_highlightedObject = highlightedObject;
            m_themeManager = themeManager;
            m_layerInfo = layerInfo;
            m_singleSelectionForFrontDrag = singleSelectionForFrontDrag;
            m_singleSelectionForBackDrag = singleSelectionForBackDrag;
            m_areaFrontBackLabelsVisuFactory = areaFrontBackLabelsVisuFactory;
            m_areaCoordinateHighlightingVisuFactory = areaCoordinateHighlightingVisuFactory;

            m_area.StateChanged += OnAreaStateChanged;
            m_highlightedObject.ValueChanged += OnMouseHoveringChanged;
            m_themeManager.ThemeChanged += UpdateVisualization;
            m_themeManager.ThemeIdsChanged += OnUpdateColors;

            // The color must be set before the lines are built. The handles must exist before
            // UpdateVisualization moves them by index.
            UpdateVisualProperties();
            CreateSubVisualizations();
            UpdateVisualization();
        }

        #endregion

        #region Overrides

        public override ICollection<s4dtg.IDrawable> Lines
        {
            get
            {
                // The lock only guards reading the reference; callers still get the live list,
                // which UpdateVisualization clears and refills.
                lock (m_lock)
                {
                    return quadPolyLines;
                }
            }
        }

        public override s4dtg.Alignment2 LineWidthUnit
        {
            get { return s4dtg.Alignment2.Physical; }
        }

        public override int Depth
        {
            get
            {
                return m_layerInfo.Dimension3000;
            }
        }

        public override s4dr.HighlightState Highlight
        {
            get
            {
                if (IsHighlighted())
                {
                    return s4dr.HighlightState.Highlighted;
                }
                return s4dr.HighlightState.None;
            }
        }

        /// <summary>
        /// IDisposable implementation
        /// </summary>
        public void Dispose()
        {
            m_area.StateChanged -= OnAreaStateChanged;
            m_highlightedObject.ValueChanged -= OnMouseHoveringChanged;
            m_themeManager.ThemeChanged -= UpdateVisualization;
            m_themeManager.ThemeIdsChanged -= OnUpdateColors;

            // Disposes all children, including the handles and the factory-made labels and
            // highlighting.
            foreach (IBackground commandProvider in m_subVisualizations.OfType<IBackground>() )
            {
                commandProvider.Dispose();
            }
        }

        #endregion

        #region Services calling interface methods

        public void Resume()
        {
            IsVisible = true;
            // Updates are skipped while suspended, so the lines are rebuilt when the visual is
            // shown again.
            UpdateVisualization();
        }

        public void Suspend()
        {
            IsVisible = false;
        }

        public override ICollection<s4dtg.IChartElement> Children
        {
            get
            {
                return m_subVisualizations;
            }
        }

        #endregion

        #region Private members

        private void CreateSubVisualizations()
        {
            // The handles must come first, because UpdateHandlePositions uses indices 0 and 1 for
            // start and end.
            AddMouseHandles();
            OnAddAreaFrontBackLabelsVisu();
        }

        private void OnAddAreaFrontBackLabelsVisu()
        {
            IBackground labelSectionVisualization = m_areaFrontBackLabelsVisuFactory.Create(m_area, m_themeManager, m_layerInfo);
            m_subVisualizations.Add(labelSectionVisualization);
            IBackground areaHighlightingVisu = m_areaCoordinateHighlightingVisuFactory.Create(m_mapReference, m_area, m_themeManager, m_layerInfo);
            m_subVisualizations.Add(areaHighlightingVisu);
        }

        /// <summary>
        /// Adds the drag handles at the start and the end of the area.
        /// </summary>
        private void AddMouseHandles()
        {
            // Both handles use the area's layer; each gets its own selection holder, so they are
            // hovered separately.
            m_subVisualizations.Add(new MouseHandle(m_themeManager, m_layerInfo.Dimension3000, m_area, m_singleSelectionForFrontDrag));
            m_subVisualizations.Add(new MouseHandle(m_themeManager, m_layerInfo.Dimension3000, m_area, m_singleSelectionForBackDrag));
        }

        /// <summary>
        /// Event handler for state changes of the area
        /// </summary>
        private void OnAreaStateChanged(ItemState2 state)
        {
            // Rebuilds only in the idle, pending and paused states, and ignores the others.
            if (state == ItemState2.Unset || state == ItemState2.Pending || state == ItemState2.Paused)
            {
                UpdateVisualization();
            }
        }

        /// <summary>
        /// Event handler for theme family changes
        /// </summary>
        private void OnUpdateColors(List<long> ids)
        {
            UpdateVisualization();
        }

        /// <summary>
        /// Rebuilds colors, lines and handle positions while the layer is shown.
        /// </summary>
        private void UpdateVisualization()
        {
            lock (m_lock)
            {
                // While suspended nothing is rebuilt; Resume catches up.
                if (!IsVisible)
                {
                    return;
                }

                UpdateVisualProperties();
                UpdateVisuAreaLine();
                UpdateHandlePositions();
            }
        }

        /// <summary>
        /// Adjust of the graphical primitives to the current audience area
        /// </summary>
        private void UpdateVisualProperties()
        {
            m_areaEdgeOutlineColor = m_themeManager.GetColor("SideView_AudienceArea_OutlineColor");
        }

        /// <summary>
        /// Rebuilds the front and back lines of the area.
        /// </summary>
        private void UpdateVisuAreaLine()
        {
            quadPolyLines.Clear();

            // The front line runs from start to end. The back line is the same segment moved up by
            // Length and drawn dashed.
            var frontPoints = new List<EventRunner.Point2D> { m_area.StartPoint, m_area.EndPoint };
            // Hovering widens the lines from AREA_LINE_WIDTH to AREA_LINE_HIGHLIGHT_WIDTH, 1.5
            // times as wide.
            double width = IsHighlighted() ? AREA_LINE_HIGHLIGHT_WIDTH : AREA_LINE_WIDTH;
            m_frontLine = new s4dtd.LineShape(frontPoints, m_areaEdgeOutlineColor, width, s4dtg.FillMode.sold, s4dtg.LineEnd.Flat);

            var backPoints = new List<EventRunner.Point2D> { m_area.StartPoint + new EventRunner.Point2D(0, m_area.Length), m_area.EndPoint + new EventRunner.Point2D(0, m_area.Length) };
            m_backLine = new s4dtd.LineShape(backPoints, m_areaEdgeOutlineColor, width, s4dtg.FillMode.dash, s4dtg.LineEnd.Flat);

            quadPolyLines.Add(m_frontLine);
            quadPolyLines.Add(m_backLine);
            OnContentChanged();
        }

        /// <summary>
        /// Moves the drag handles to the start and the end of the area.
        /// </summary>
        private void UpdateHandlePositions()
        {
            // Depends on the order in which CreateSubVisualizations added the children.
            m_subVisualizations[0].Layout.Frame.Offset = m_area.StartPoint;
            m_subVisualizations[1].Layout.Frame.Offset = m_area.EndPoint;
        }

        private bool IsHighlighted()
        {
            return m_highlightedObject.Value == m_area.Tag;
        }

        private void OnMouseHoveringChanged(object sender)
        {
            UpdateVisualization();
            // State depends on the hover match, so listeners are told after the redraw.
            OnAppearanceChanged();
        }

        #endregion

        #region Private members

        #region services

        /// <summary>
        /// The mapReference object that visualization is tied to
        /// </summary>
        private readonly IDelayHandler m_mapReference;

        /// <summary>
        /// The area to be drawn
        /// </summary>
        private readonly IEditableItem m_area;

        /// <summary>
        /// Manager for theme management
        /// </summary>
        private readonly s4dti.ThemeManager m_themeManager;

        /// <summary>
        /// Info object for the owning visualization layer for this module.
        /// </summary>
        private readonly IIntMap m_layerInfo;

        /// <summary>
        /// Selection used by the handle at the start of the area.
        /// </summary>
        private readonly IValueHolder3 m_singleSelectionForFrontDrag;

        /// <summary>
        /// Selection used by the handle at the end of the area.
        /// </summary>
        private readonly IValueHolder3 m_singleSelectionForBackDrag;

        /// <summary>
        /// Factory for the front and back labels
        /// </summary>
        private readonly IRecordFactory m_areaFrontBackLabelsVisuFactory;

        /// <summary>
        /// Factory for the coordinate highlighting
        /// </summary>
        private readonly IRecordBuilder m_areaCoordinateHighlightingVisuFactory;
         private readonly IValueHolder3 m_highlightedObject;

        #endregion

        #region other members

        /// <summary>
        /// Color of the edge of the audience area
        /// </summary>
        private s4dti.IPaint m_areaEdgeOutlineColor;

        private s4dtd.LineShape m_frontLine;
        private s4dtd.LineShape m_backLine;

        /// <summary>
        /// Binding between instances of other visualization producing classes and this instance.
        /// </summary>
        private readonly List<s4dtg.IChartElement> m_subVisualizations = new List<s4dtg.IChartElement>();

        #endregion
        #endregion

        #region Private constants

        /// <summary>
        /// The draw command collection that defines the visualization
        /// </summary>
        private readonly List<s4dtg.IDrawable> quadPolyLines = new List<s4dtg.IDrawable>();

        private readonly object m_lock = new object();

        private const double AREA_LINE_WIDTH = 0.0005291666666666666;
        private const double AREA_LINE_HIGHLIGHT_WIDTH = 0.00079375;
        #endregion
    }
}
