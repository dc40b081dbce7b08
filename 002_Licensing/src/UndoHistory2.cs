/*
 * Implements the plugin undo history: each request for a restore point calls Start on the worker.
 */
namespace Licensing
{
    [System.ComponentModel.Composition.Export]
    internal class UndoHistory2 : BRASATRA.Plugin.UndoHistory.IUndoHistory
    {
        private readonly Persistence2.IWorker projectServices;

        public UndoHistory2(
            Persistence2.IWorker systemRestorePointManager
        )
        {
            projectServices = systemRestorePointManager;
        }

        public void CreateRestorePoint(
            string version,
            string name
        )
        {
            // Start is called with no arguments; neither the version nor the name is passed to the
            // worker.
            projectServices.
                Start(
                );
        }
    }
}
