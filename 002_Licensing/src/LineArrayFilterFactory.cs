/*
 * Builds an ElementAngleTracker for a panel from an element collection that the injected element
 * source creates for that same panel, plus the given status and the shared dialog service.
 */
namespace Licensing
{
  using System.ComponentModel.Composition;

  [Export]
  internal class LineArrayFilterFactory : IMechanicsFactory
  {
    private readonly IElementSource elementSource;
    private readonly DialogService dialogService;

    [ImportingConstructor]
    public LineArrayFilterFactory(IElementSource elementSource, DialogService dialogService)
    {
      this.elementSource = elementSource;
      this.dialogService = dialogService;
    }

    public IMechanicsModel CreateFilter(IPanelModel panel, IStatusSource3 status)
    {
      return new ElementAngleTracker(elementSource.CreateElementsFor(panel), panel, status, dialogService);
    }
  }
}
