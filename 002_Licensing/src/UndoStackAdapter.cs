/*
 * Exported undo stack whose CreateCheckpoint only calls Start on the worker passed to its
 * constructor.
 */
using System.ComponentModel.Composition;

using BRASATRA.SoundSources;

namespace Licensing
{
  [Export]
  internal class UndoStackAdapter : IUndoStack
  {
    private readonly Persistence2.IWorker projectServices;

    public UndoStackAdapter(Persistence2.IWorker projectServices)
    {
      this.projectServices = projectServices;
    }

    public void CreateCheckpoint()
    {
      this.projectServices.Start();
    }
  }
}
