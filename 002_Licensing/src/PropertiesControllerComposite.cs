/*
 * Combines registered adapter factories into one. GetAdapterFor asks each factory in turn and
 * returns the first result that has a value, or the default Optional when none match. Because the
 * factories sit in a HashSet, the order tried is not guaranteed to be registration order, and
 * registering the same factory twice has no effect. Each Register or Unregister enables
 * projectInfo exactly when at least one factory remains.
 */
using S4.Core;
using Geometry;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;

namespace Licensing {
    [Export] class PropertiesControllerComposite : IQueryWriter, IQueryFactory2 {
        private readonly IEnableable projectInfo;
        private readonly HashSet<IQueryFactory2> factories = new HashSet<IQueryFactory2>();

        public PropertiesControllerComposite(IEnableable projectInfo) {
            ArgumentGuard.ThrowIfNullNamed(projectInfo,"projectInfo");
            this.projectInfo = projectInfo;
        }

        public Optional<IKeyValue> GetAdapterFor(object item) {
            foreach (var factory in factories) {
                var adapter = factory.GetAdapterFor(item);
                if (adapter.HasValue) {
                    return adapter;
                }
            }
            return default;
        }

        public void Register(IQueryFactory2 factory) {
            factories.Add(factory);
            UpdateEnabled();
        }

        public void Unregister(IQueryFactory2 factory) {
            factories.Remove(factory);
            UpdateEnabled();
        }

        private void UpdateEnabled() {
            // Recomputed after every change, so removing the last factory disables projectInfo.
            projectInfo.IsEnabled = factories.Any();
        }
    }
}
