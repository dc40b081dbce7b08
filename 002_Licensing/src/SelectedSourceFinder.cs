/*
 * Finds the panel model whose Tag is the currently selected object. It scans the source collection
 * in order and hands back the first match through an out parameter.
 */
using System.Linq;

namespace Licensing
{
    internal class SelectedSourceFinder : IPickable
    {
        private readonly IValueHolder3 _selectedObject;
        private readonly IObservableSeries<IPanelModel> _soundSourceCollection;

        public SelectedSourceFinder(
            IValueHolder3 selectedObject,
            IObservableSeries<IPanelModel> soundSourceCollection)
        {
            Validation.ArgumentGuard.ThrowIfNullNamed(selectedObject, "selectedObject");
            Validation.ArgumentGuard.ThrowIfNullNamed(soundSourceCollection, "soundSourceCollection");
            this._selectedObject = selectedObject;
            this._soundSourceCollection = soundSourceCollection;
        }

        public bool TryFindSelectedSource(out IPanelModel source)
        {
            // With no match, or an empty collection, FirstOrDefault yields null, so source is null
            // and the method returns false.
            source = _soundSourceCollection.Items.FirstOrDefault(IsSelected);
            return source != null;
        }

        private bool IsSelected(IPanelModel source)
        {
            return source.Tag == this._selectedObject.Value;
        }
    }
}
