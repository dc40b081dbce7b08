/*
 * Exported element source that wraps each panel passed in a new ElementCollection and keeps no
 * state of its own.
 */
namespace Licensing
{
  using BRASATRA.Plugin;
  using BRASATRA.Plugin.LineArrayMechanics;
  using System.ComponentModel.Composition;

  [Export]
  internal class LineArrayInputFactory : IElementSource
  {
    public IElementCollection CreateElementsFor(IPanelModel panel)
    {
      return new ElementCollection(panel);
    }
  }
}
