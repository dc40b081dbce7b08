/*
 * Runs one mapping calculation through an editor UI. The constructor resolves the UI, subscribes
 * to its cancel and finish events, and loads it with the renderable's image and the shown
 * section's upper bound; Start then opens the editor. Finishing with an image draws the result
 * back into the renderable and raises Completed, while finishing without one raises Failed.
 */
namespace Licensing
{
    using System;
    using s4fgi;

    internal class ProgressCalculation : IRunHandle
    {
        private readonly MappingCalculationUi ui;
        private readonly IRenderable renderable;
        public ProgressCalculation(GuiFactory guiFactory,
            IBoundsProvider shownSection,
            IRenderable renderable)
        {
            this.renderable = renderable;
            // If the resolved object is not a MappingCalculationUi, the as cast gives null and the
            // next line throws a NullReferenceException.
            this.ui = guiFactory.Resolve(typeof(MappingCalculationUi)) as MappingCalculationUi;
            this.ui.Cancelled += this.OnCancelled;
            this.ui.Finished += this.OnFinished;
            this.ui.SetImage(this.renderable.Image,
                this.renderable.Width,
                this.renderable.Height,
                shownSection.Bounds.Max,
                this.renderable.Foreground,
                this.renderable.Background,
                this.renderable.Border);
        }
        public void Start()
        {
            this.ui.ShowEditor();
        }
        public event Action Completed;
        public event Action Failed;
        /// <summary>
        /// Cancelling closes the editor but raises neither Completed nor Failed.
        /// </summary>
        private void OnCancelled()
        {
            this.ui.CloseEditor();
        }
        private void OnFinished()
        {
            if (this.ui.HasImage)
            {
                // The UI's values are read before the editor is closed, and Completed fires only
                // after both steps.
                this.renderable.Draw(this.ui.Image,
                    this.ui.ImageScale,
                    this.ui.HeightMeters,
                    this.ui.Position,
                    this.ui.PointA,
                    this.ui.PointB);
                this.ui.CloseEditor();
                this.RaiseCompleted();
            }
            else
            {
                this.ui.CloseEditor();
                this.RaiseFailed();
            }
        }
        private void RaiseCompleted()
        {
            this.Completed?.Invoke();
        }
        private void RaiseFailed()
        {
            this.Failed?.Invoke();
        }
    }
}
