/*
 * MEF-exported factory returning a new PositionProvider for each panel model.
 */
using System.ComponentModel.Composition;

namespace Licensing;

[Export]
internal class PositionFactory : IDisplayInfoFactory
{
    public IDisplayInfo CreateDisplayInfo(IPanelModel subArray)
    {
        return new PositionProvider(subArray);
    }
}
