/*
 * Reads the timeline from the session of the panel's Tag cast to ISoundSourceItem; any other Tag
 * type throws InvalidCastException.
 */
using System.ComponentModel.Composition;

namespace Licensing
{
    [Export]
    internal class SourceGeometryProvider : IShapeBuilder
    {
        public s4gvm.FilterBank GetSourceGeometry(IPanelModel panel)
        {
            return ((ISoundSourceItem)panel.Tag).Session.Timeline;
        }
    }
}
