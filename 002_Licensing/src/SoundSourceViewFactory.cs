/*
 * Exported for composition. It builds an InputSelector from the first element of the project
 * definition reached through the model's Tag, which must be a BoxArrayModel, and passes the model
 * itself as IStringStore.
 */
using System.Linq;

namespace Licensing
{
    [System.ComponentModel.Composition.Export]
    internal class SoundSourceViewFactory : IConfigProvider
    {
        public ISelectionTracker GetConfig(IDocumentModel soundSource)
        {
            return new InputSelector(((BoxArrayModel)soundSource.Tag).GllProject.Definition.Elements.First(), (IStringStore)soundSource);
        }
    }
}
