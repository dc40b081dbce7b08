using System.ComponentModel.Composition;
using Persistence2;
using BRASATRA.Focus.Model;

namespace Licensing
{
    [Export]
    internal class ProjectChangeNotifier : IValueBinder
    {
        private readonly IWorker projectServices;

        public ProjectChangeNotifier(IWorker projectServices)
        {
            this.projectServices = projectServices;
        }

        /// <summary>
        /// Runs the containment step with IsRunning set, clears it, then signals the target as changed
        /// from the GUI.
        /// </summary>
        public void BindValue(ISoundSourceItem source, ISoundSourceItem target, object value)
        {
            this.projectServices.IsRunning = true;
            target.Contains(source);
            Option changes = Option.HeightChanged | Option.ConfigurationChanged | Option.Rigging | Option.TiltChanged;
            this.projectServices.IsRunning = false;
            target.OnProjectChanged(value, changes, ProjectChangedStage.FromGUI);
        }
    }
}
