/*
 * MEF-exported factory that builds an ElementCollection2 from the caller's change callback,
 * read-only flag and block, plus the runner, worker and status source injected at construction,
 * and keeps the latest result in Boxes.
 */
using System.ComponentModel.Composition;
namespace Licensing {
    [Export]
    internal class BoxCollectionFactory : IAsyncRunnerFactory {
        private readonly IAsyncRunner runner;
        private readonly Persistence2.IWorker services;
        private readonly IStatusSource status;
        private ElementCollection2 boxes;
        public BoxCollectionFactory(IAsyncRunner runner, Persistence2.IWorker services, IStatusSource status) {
            this.runner = runner;
            this.services = services;
            this.status = status;
        }
        public ElementCollection2 Boxes {
            get {
                return boxes;
            }
            private set {
                boxes = value;
            }
        }
        /// <summary>
        /// Each call replaces Boxes, so only the most recently created collection is reachable
        /// through this factory.
        /// </summary>
        public ElementCollection2 CreateRunner(System.Action changed, bool readOnly, s4sogll.LinearrayBlock block) {
            Boxes = new ElementCollection2(changed, readOnly, block, runner, services, status);
            return Boxes;
        }
    }
}
