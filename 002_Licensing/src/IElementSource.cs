/*
 * Creates the element collection for a given panel model.
 */
namespace Licensing
{
    internal interface IElementSource
    {
        Licensing.IElementCollection CreateElementsFor(Licensing.IPanelModel source);
    }
}
