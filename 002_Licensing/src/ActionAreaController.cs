/*
 * Wraps a single callback as a refresher, so each Refresh call simply runs the stored action.
 */
using System;

namespace Licensing {
    internal class ActionAreaController : IRefresher {
        private readonly Action action;

        public ActionAreaController(Action action) {
            this.action = action;
        }

        public void Refresh() {
            this.action();
        }
    }
}
