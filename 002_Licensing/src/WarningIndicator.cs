/*
 * Shows the theme's warning image as one image shape at a fixed pixel position. The constructor
 * reads the image, then builds the shape and adds it to the list returned by Images. Later theme
 * or theme-id changes fetch the image again, put it into that same shape and signal a content
 * change. Dispose detaches both theme handlers and passes the shape to the plugin context's
 * Release.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Licensing
{
    /// <summary>
    /// Draws the warning symbol of the current theme at a fixed position.
    /// </summary>
    internal class WarningIndicator : s4dtd.VisualBase, IBackground
    {
        public WarningIndicator(s4dti.ThemeManager themeManager, IIntMap layerInfo, EventRunner.Point2D position, IMessageHandler pluginContext)
        {
            PointUnit = s4dtg.Alignment2.Pixel;
            m_themeManager = themeManager;
            m_themeManager.ThemeChanged += OnUpdateColors;
            m_themeManager.ThemeIdsChanged += OnUpdateColors;
            m_layerInfo = layerInfo;
            m_position = position;
            m_pluginContext = pluginContext;
            // Order matters: updateSymbol reads m_themeQuotient, which updateQuotientForTheme
            // sets.
            updateQuotientForTheme();
            updateSymbol();
        }


        #region IDisposable implementation

        /// <summary>
        /// IDisposable implementation
        /// </summary>
        public void Dispose()
        {
            m_themeManager.ThemeChanged -= OnUpdateColors;
            m_themeManager.ThemeIdsChanged -= OnUpdateColors;
            // release the symbol shape
            m_pluginContext.Release(m_symbolQuotientForTheme);
        }

        #endregion

        #region IBackground implementation

        public override int Depth
        {
            get
            {
                // One more than Dimension6000, the depth that CrossingAreaVisual uses.
                return m_layerInfo.Dimension6000 + 1;
            }
        }

        public override s4dtg.Alignment2 ImageSizeUnit
        {
            get { return s4dtg.Alignment2.Pixel; }
        }

        public override ICollection<s4dtg.IImageItem> Images
        {
            get
            {
                return m_commands;
            }
        }

        #endregion

        #region Private members

        private void OnUpdateColors()
        {
            // Both theme events share one path; the id list is ignored, so null is passed.
            OnUpdateColors(null);
        }

        private void OnUpdateColors(List<long> obj)
        {
            updateQuotientForTheme();
            // Only the image is swapped on the existing shape; the width and height passed in
            // updateSymbol are not recomputed.
            m_symbolQuotientForTheme.Image = m_themeQuotient.Image;
            OnContentChanged();
        }

        /// <summary>
        /// Reads the warning image from the current theme.
        /// </summary>
        private void updateQuotientForTheme()
        {
            m_themeQuotient = m_themeManager.GetImage("warning");
        }

        private void updateSymbol()
        {
            double w = m_themeQuotient.Image.Width;
            double h = m_themeQuotient.Image.Height;
            // ImageSizeUnit is Pixel, so the shape's size equals the theme image size in pixels;
            // the shape is created once and reused by later theme updates.
            m_symbolQuotientForTheme = new s4dtd.ImageShape(m_themeQuotient.Image, w, h, m_position, s4dtg.LabelPosition.clctr, 1);

            m_commands.Add(m_symbolQuotientForTheme);
        }


        private readonly s4dti.ThemeManager m_themeManager;
        private s4dtd.ImageShape m_symbolQuotientForTheme;
        private s4dti.IImagePaint m_themeQuotient;

        private readonly IIntMap m_layerInfo;
        private readonly EventRunner.Point2D m_position;
        private readonly IMessageHandler m_pluginContext;

        #endregion

        #region Private constants

        /// <summary>
        /// The draw command collection that is returned in the Shapes property
        /// </summary>
        private readonly List<s4dtg.IImageItem> m_commands = new List<s4dtg.IImageItem>();

        #endregion
    }
}
