/*
 * MEF-exported IAsyncRunner whose RunAsync builds a new ElementBinding from the editor, change
 * callback and block, plus the worker injected at construction.
 */
using System.ComponentModel.Composition;
namespace Licensing {
    [Export]
    internal class LinearArrayModelFactory : IAsyncRunner {
        private readonly Persistence2.IWorker services;
        public LinearArrayModelFactory(Persistence2.IWorker services) {
            this.services = services;
        }
        public IPatchSession RunAsync(IPatchEditor editor, System.Action changed, s4sogll.LinearrayBlock block) {
            return new ElementBinding(editor, changed, block, services);
        }
    }
}
