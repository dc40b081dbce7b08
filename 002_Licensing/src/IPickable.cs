/*
 * Tries to find the selected source; returns a bool and gives the source through an out parameter.
 */
namespace Licensing
{
    internal interface IPickable
    {
        bool TryFindSelectedSource(out Licensing.IPanelModel source);
    }
}
