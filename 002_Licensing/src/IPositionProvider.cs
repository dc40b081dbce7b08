/*
 * Creates plugin position and orientation for a panel model.
 */
namespace Licensing
{
    internal interface IPositionProvider
    {
        BRASATRA.Plugin.PositionOrientation.IPositionOrientation CreatePositionOrientation(Licensing.IPanelModel source);
    }
}
