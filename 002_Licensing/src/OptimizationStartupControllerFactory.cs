using System.ComponentModel.Composition;

namespace Licensing
{
    /// <summary>
    /// Makes the controller that starts the filter optimization of the selected sound source.
    /// </summary>
    [Export]
    internal class OptimizationStartupControllerFactory : IFinisherFactory
    {
        private readonly IDocumentState document;
        private readonly ILifecycleFactory sessionFactory;

        public OptimizationStartupControllerFactory(IDocumentState document, ILifecycleFactory sessionFactory)
        {
            this.document = document;
            this.sessionFactory = sessionFactory;
        }

        public IFinisher CreatePresenter()
        {
            return new OptimizationStartupController(document, sessionFactory);
        }
    }
}
