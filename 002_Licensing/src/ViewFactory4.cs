using System.ComponentModel.Composition;
using BRASATRA.Focus.Product.Interfaces;
namespace Licensing
{
[Export]
internal class ViewFactory4 : IPanelFactory
{
/// <summary>
/// Each call builds a new tracker, and nothing is cached.
/// </summary>
public IPanelModel Create(ISoundSourceItem item)
{
return new SourceTracker(item);
}
}
}
