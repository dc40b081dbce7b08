namespace Licensing
{
    using System;
    using s4fgi;

    /// <summary>
    /// Runs one mapping calculation through its UI. On completion it draws the result into the
    /// renderable when the UI reports success, and it tears the UI down in every outcome.
    /// </summary>
    internal class ProgressCalculation : IRunHandle
    {
        private readonly MappingCalculationUi ui;
        private readonly IRenderable renderable;
        public ProgressCalculation(GuiFactory guiFactory,
            IBoundsProvider shownSection,
            IRenderable renderable)
        {
            this.renderable = renderable;
            // The 'as' cast gives null if the factory returns another type, and the next line
            // would then throw.
            this.ui = guiFactory.Resolve(typeof(MappingCalculationUi)) as MappingCalculationUi;
            this.ui.gvml += this.OnCancelled;
            this.ui.gvmk += this.OnFinished;
            this.ui.snky(this.renderable.Image,
                this.renderable.Width,
                this.renderable.Height,
                shownSection.Bounds.Max,
                this.renderable.Foreground,
                this.renderable.Background,
                this.renderable.Border);
        }
        public void Start()
        {
            this.ui.snkz();
        }
        public event Action Completed;
        public event Action Failed;
        private void OnCancelled()
        {
            // A cancel tears the UI down but raises neither Completed nor Failed.
            this.ui.snla();
        }
        private void OnFinished()
        {
            // On success the results are drawn before the UI is torn down and Completed is raised.
            // Otherwise only Failed is raised.
            if (this.ui.qsod)
            {
                this.renderable.Draw(this.ui.qsoe,
                    this.ui.qsof,
                    this.ui.qsog,
                    this.ui.qsoh,
                    this.ui.qsob,
                    this.ui.qsoc);
                this.ui.snla();
                this.RaiseCompleted();
            }
            else
            {
                this.ui.snla();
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
