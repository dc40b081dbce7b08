namespace Licensing
{
    using BRASATRA.Focus.Model;
    using System.ComponentModel.Composition;

#pragma warning disable

    /// <summary>
    /// Used to register the mouse over highlight event handler.
    /// </summary>
    [Export]
    internal class ProjectFormatter : ICommandSink
    {
        private readonly IDocumentState documentState;

        /// <summary>
        /// Initializes a new instance of the <see cref="ProjectFormatter" /> class.
        /// </summary>
        /// <param name="state">The document state.</param>
        public ProjectFormatter(IDocumentState state)
        {
            documentState = state;
        }

        /// <summary>
        /// Applies the highlight on a MouseOver event.
        /// </summary>
        /// <param name="hovered">The hovered object.</param>
        /// <param name="renderable">The highlight to draw.</param>
        public void FormatSelected(object hovered, IRenderable renderable)
        {
            // Reference equality is used, so only the very instance that was hovered gets
            // highlighted. A single call can highlight both an audience zone and a line.
            foreach (AudienceZone measurement in documentState.AudienceZoneManager.Strokes)
            {
                if (measurement == hovered)
                {
                    Highlight(renderable, measurement.Overlay);
                }
            }

            foreach (LineElement line in documentState.SectionPlaneManager.Planes)
            {
                if (line == hovered)
                {
                    Highlight(renderable, line.LayoutImage);
                }
            }
        }

        /// <summary>
        /// Removes highlighting.
        /// </summary>
        /// <param name="hovered">The object that was hovered.</param>
        public void RefreshSelected(object hovered)
        {
            // This mirrors FormatSelected with the same matching, and clears the overlays instead
            // of drawing them.
            foreach (AudienceZone measurement in documentState.AudienceZoneManager.Strokes)
            {
                if (measurement == hovered)
                {
                    ClearHighlight(measurement.Overlay);
                }
            }

            foreach (LineElement line in documentState.SectionPlaneManager.Planes)
            {
                if (line == hovered)
                {
                    ClearHighlight(line.LayoutImage);
                }
            }
        }

        private static void Highlight(IRenderable renderable, ImageOverlay overlay)
        {
            var progressive = new ImageSource(overlay);
            progressive.Draw(renderable.Image, renderable.Width, renderable.Height, renderable.Foreground, renderable.Background, renderable.Border);
        }

        private static void ClearHighlight(ImageOverlay overlay)
        {
            overlay.Clear();
        }

        /// <summary>
        /// Causes the hovering highlighting to be removed
        /// </summary>
        public void RequestRefresh()
        {
            // Raising the property change lets listeners redraw without the highlight.
            documentState.RaiseProperty(new ProjectChangedEventArgs2(Access.Highlight));
        }
    }
}
