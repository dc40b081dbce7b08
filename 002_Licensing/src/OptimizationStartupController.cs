namespace Licensing
{
    /// <summary>
    /// Runs one optimization of the sound source selected when Finish is called; with nothing
    /// selected it does nothing.
    /// </summary>
    internal class OptimizationStartupController : IFinisher
    {
        private readonly IDocumentState document;
        private readonly ILifecycleFactory sessionFactory;

        public OptimizationStartupController(IDocumentState document, ILifecycleFactory sessionFactory)
        {
            this.document = document;
            this.sessionFactory = sessionFactory;
        }

        public void Finish()
        {
            ISoundSourceItem source = document.SelectedSoundSource;
            if (source == null)
            {
                return;
            }

            // Start returns once the optimization window is closed and its results are written
            // back, so the run is stopped straight after it.
            ILifecycle lifecycle = sessionFactory.CreateSession(source);
            // A run that leaves another set or mode active is one change of the source from the GUI: one undo step.
            lifecycle.Finished += () => source.OnProjectChanged(this, Option.ConfigurationChanged, BRASATRA.Focus.Model.ProjectChangedStage.FromGUI);
            lifecycle.Start();
            lifecycle.Stop();
        }
    }
}
