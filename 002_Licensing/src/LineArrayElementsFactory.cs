/*
 * Exported through MEF, the importing constructor receives the angle validator, element layout,
 * dialog service and worker. Every CreateElements call wraps the given sound source in a new
 * ElementArrayAdapter that shares these four services.
 */
namespace Licensing
{
  using BRASATRA.Plugin;
  using BRASATRA.Plugin.LineArrayElements;

  using System.ComponentModel.Composition;

  using Persistence2;

  [Export]
  internal class LineArrayElementsFactory : ILineArrayElementsProvider
  {
    private readonly IAngleValidator angleValidator;
    private readonly IElementLayout elementLayout;
    private readonly DialogService dialogService;
    private readonly IWorker projectServices;

    [ImportingConstructor]
    public LineArrayElementsFactory(IAngleValidator angleValidator, IElementLayout elementLayout, DialogService dialogService, IWorker projectServices)
    {
      this.angleValidator = angleValidator;
      this.elementLayout = elementLayout;
      this.dialogService = dialogService;
      this.projectServices = projectServices;
    }

    /// <summary>
    /// Nothing is cached: each call returns a separate adapter for the given source.
    /// </summary>
    public ILineArrayElements CreateElements(IEditableSoundSource soundSource)
    {
      return new ElementArrayAdapter(angleValidator, elementLayout, dialogService, soundSource, projectServices);
    }
  }
}
