/*
 * Creates a mechanics model for a panel source and a status source.
 */
namespace Licensing
{
    internal interface IMechanicsFactory
    {
        Licensing.IMechanicsModel CreateFilter(Licensing.IPanelModel source, Licensing.IStatusSource3 status);
    }
}
