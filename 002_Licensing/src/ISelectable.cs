/*
 * Tells whether a panel model is the main source.
 */
namespace Licensing
{
    internal interface ISelectable
    {
        bool IsMainSource(Licensing.IPanelModel source);
    }
}
