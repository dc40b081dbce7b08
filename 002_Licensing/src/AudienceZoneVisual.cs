using System.ComponentModel.Composition;

namespace Licensing
{
    /// <summary>
    /// Draws the profile line of an audience zone.
    /// </summary>
    class AudienceZoneVisual : s4dtd.VisualBase, IExtendedHandle
    {
        #region Constructors

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="audienceZone"> The audience zone to be drawn. </param>
        /// <param name="highlightedObject"> The currently highlighted object. </param>
        /// <param name="themeManager"> Manager for theme management. </param>
        /// <param name="layerInfo"> Info object for the owning visualization layer for this module. </param>
        public AudienceZoneVisual(IGroupNode2 audienceZone,
                              IValueHolder3 highlightedObject, s4dti.ThemeManager themeManager,
                              IIntMap layerInfo)
        {
            Validation.ArgumentGuard.ThrowIfNullNamed(audienceZone, "audienceZone");
            Validation.ArgumentGuard.ThrowIfNullNamed(highlightedObject, "highlightedObject");
            Validation.ArgumentGuard.ThrowIfNullNamed(themeManager, "themeManager");
            Validation.ArgumentGuard.ThrowIfNullNamed(layerInfo, "layerInfo");
            PointUnit = s4dtg.Alignment2.Data;
            m_audienceZone = audienceZone;
            // The profile line is rebuilt only when the zone signals Finished.
            m_audienceZone.Finished += OnAreaChanged;

            m_highlightedObject = highlightedObject;
            m_highlightedObject.ValueChanged += OnMouseHoverchanged;

            m_themeManager = themeManager;
            m_themeManager.ThemeChanged += OnColorThemeChanged;
            // Any family change rebuilds the line; the changed ids are ignored.
            m_themeManager.ThemeIdsChanged += OnValidationHasChanged;

            m_layerInfo = layerInfo;

            // Draws at once unless the visual is hidden.
            OnValidationHasChanged();
        }

        #endregion

        #region Overrides

        public override System.Collections.Generic.ICollection<s4dtg.IDrawable> Lines
        {
            get
            {
                lock (m_lock)
                {
                    return m_areas;
                }
            }
        }

        public override int Depth
        {
            get
            {
                return m_layerInfo.Dimension3000;
            }
        }

        public override s4dtg.Alignment2 LineWidthUnit
        {
            get { return s4dtg.Alignment2.Physical; }
        }

        public override s4dr.HighlightState Highlight
        {
            get
            {
                // Highlighting only changes State; the line itself is not rebuilt on hover.
                if (m_highlightedObject.Value == m_audienceZone.Tag)
                {
                    return s4dr.HighlightState.Highlighted;
                }
                return s4dr.HighlightState.None;
            }
        }

        /// <summary>
        /// Disposes given instance.
        /// </summary>
        public void Dispose()
        {
            m_highlightedObject.ValueChanged -= OnMouseHoverchanged;
            m_audienceZone.Finished -= OnAreaChanged;
            m_themeManager.ThemeChanged -= OnColorThemeChanged;
            m_themeManager.ThemeIdsChanged -= OnValidationHasChanged;
        }

        #endregion

        #region Services calling interface methods

        /// <summary>
        /// Shows the visualization and redraws it.
        /// </summary>
        public void Resume()
        {
            IsVisible = true;
            // Changes made while hidden are applied when the visual is shown again.
            OnValidationHasChanged();
        }

        /// <summary>
        /// Hides the visualization.
        /// </summary>
        public void Suspend()
        {
            IsVisible = false;
        }

        #endregion

        #region Private members

        #region services

        /// <summary>
        /// The audience zone to be drawn.
        /// </summary>
        private readonly IGroupNode2 m_audienceZone;

        /// <summary>
        /// Manager for theme management
        /// </summary>
        private readonly s4dti.ThemeManager m_themeManager;
        private readonly IIntMap m_layerInfo;

        #endregion

        #region other members

        /// <summary>
        /// Outline color of the current zone
        /// </summary>
        private s4dti.IPaint m_areaEdgeOutlineColor;

        private readonly object m_lock = new object();

        private readonly System.Collections.Generic.List<s4dtg.IDrawable> m_areas = new System.Collections.Generic.List<s4dtg.IDrawable>();

        /// <summary>
        /// Deals with the highlighting of the audience zone
        /// </summary>
        private readonly IValueHolder3 m_highlightedObject;

        #endregion
        #endregion

        #region Private methods

        /// <summary>
        /// Event handler for the zone being finished
        /// </summary>
        private void OnAreaChanged()
        {
            OnValidationHasChanged();
        }

        /// <summary>
        /// Event handler for color theme changes
        /// </summary>
        private void OnColorThemeChanged()
        {
            OnValidationHasChanged();
        }

        private void OnValidationHasChanged(System.Collections.Generic.List<long> ids)
        {
            OnValidationHasChanged();
        }

        /// <summary>
        /// Updates colors and geometry while the visualization is shown.
        /// </summary>
        private void OnValidationHasChanged()
        {
            if (!IsVisible)
            {
                return;
            }

            UpdateColors();
            DrawValidated();
        }

        /// <summary>
        /// Adjust of the graphical primitives to the current audience zone
        /// </summary>
        private void UpdateColors()
        {
            m_areaEdgeOutlineColor = m_themeManager.GetColor("SideView_AudienceZoneProfile_OutlineColor");
        }

        private void DrawValidated()
        {
            lock (m_lock)
            {
                m_areas.Clear();
                // A single dashed line from the origin along x, as long as the zone's Weight, with
                // a width of one pixel given in meters.
                var drawCommand = new s4dtd.LineShape(new System.Collections.Generic.List<EventRunner.Point2D> { EventRunner.Point2D.Zero(), new EventRunner.Point2D(m_audienceZone.Weight, 0) }, m_areaEdgeOutlineColor, DisplayUnits.PixelSizeMeters, s4dtg.FillMode.dash, s4dtg.LineEnd.Round);
                m_areas.Add(drawCommand);
                OnContentChanged();
            }
        }

        /// <summary>
        /// Event handler Mouse hover highlight change
        /// </summary>
        /// <param name="sender">New highlighted object</param>
        private void OnMouseHoverchanged(object sender)
        {
            // Only the state is reported; the line geometry stays the same.
            OnAppearanceChanged();
        }
        #endregion // Private methods
    }
}
