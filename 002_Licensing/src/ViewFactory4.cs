/*
 * Creates a new SourceTracker panel model for each sound source item it is given.
 */
using System.ComponentModel.Composition;
namespace Licensing
{
[Export]
internal class ViewFactory4 : IPanelFactory
{
public IPanelModel Create(ISoundSourceItem item)
{
return new AudioCoverage.SourceTracker(item);
}
}
}
