/*
 * Exported for composition. Each Lookup builds a new SoundSourceGeometry that shares the one
 * injected GuiFramework and stays subscribed to zone and area events until it is disposed.
 */
using System.ComponentModel.Composition;
using s4fgi;

namespace Licensing
{
    [Export]
    internal class SoundSourceGeometryFactory : ILookupService
    {
        private readonly GuiFramework guiFramework;
        public SoundSourceGeometryFactory(GuiFramework guiFramework)
        {
            this.guiFramework = guiFramework;
        }
        public IStreamMapper Lookup(IEditableItem area, IGroupNode2 zone)
        {
            return new SoundSourceGeometry(area, zone, this.guiFramework);
        }
    }
}
