using System.ComponentModel.Composition;

namespace Licensing
{
    /// <summary>
    /// Makes the optimization controller of a sound source: an OptimizerPresenter over a filter-set
    /// view from the GUI factory.
    /// </summary>
    [Export]
    internal class OptimizationControllerFactory : ISessionOpener
    {
        private readonly IDocumentState document;
        private readonly s4fgi.IFilterSetsViewFactory viewFactory;
        private readonly ILifecycleFactory sessionFactory;
        private readonly IItemSink itemSink;
        private readonly IPermissionCheck permissionCheck;

        public OptimizationControllerFactory(IDocumentState document, s4fgi.IFilterSetsViewFactory viewFactory, ILifecycleFactory sessionFactory, IItemSink itemSink, IPermissionCheck permissionCheck)
        {
            this.document = document;
            this.viewFactory = viewFactory;
            this.sessionFactory = sessionFactory;
            this.itemSink = itemSink;
            this.permissionCheck = permissionCheck;
        }

        public ISession3 CreateAnalyzer(ISoundSourceItem item)
        {
            return new OptimizerPresenter(item, document, viewFactory, sessionFactory, itemSink, permissionCheck);
        }
    }
}
