/*
 * Exported for composition; each call wraps the given settings store and the two ids in a new
 * SystemDefinitionIdReplacer, which rejects null arguments.
 */
using Persistence2;

namespace Licensing
{
    [System.ComponentModel.Composition.Export]
    public class IdReplacerFactory : IRefreshFactory
    {
        public IRefreshable3 CreateRefreshable(Persistence2.IValueStore projectSettings, string idToBeReplaced, string replacementId)
        {
            return new SystemDefinitionIdReplacer(projectSettings, idToBeReplaced, replacementId);
        }
    }
}
