/*
 * Runs an action at once on an STA thread and otherwise hands it to the GUI framework's
 * BeginInvoke.
 */
using System.ComponentModel.Composition;
using System.Threading;

namespace Licensing {
    [Export]
    internal class UiThreadDispatcher : s4siso.IUiThreadDispatcher {
        private readonly s4fgi.GuiFramework framework;
        public UiThreadDispatcher(s4fgi.GuiFramework framework) {
            this.framework = framework;
        }
        public void RunOnUiThread(System.Action action) {
            // The test is the apartment state, so any STA thread runs the action directly.
            if (Thread.CurrentThread.ApartmentState == ApartmentState.STA) {
                action.Invoke();
                return;
            }
            framework.BeginInvoke(action);
        }
    }
}
