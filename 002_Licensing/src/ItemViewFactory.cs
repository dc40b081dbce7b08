/*
 * Exported for composition; on each call it wraps the given document in a SpeakerAdapter and
 * builds a new InputSelector from the document's Origin and that adapter.
 */
namespace Licensing
{
    [System.ComponentModel.Composition.Export]
    internal class ItemViewFactory : IConfigLoader
    {
        public ISelectionTracker LoadConfig(IEditableDocument soundSource)
        {
            SpeakerAdapter adapter = new SpeakerAdapter(soundSource);
            return new InputSelector(soundSource.Origin, adapter);
        }
    }
}
