/*
 * Hands out refreshers that all run the same stored action, and the zone passed to Create is
 * ignored.
 */
using System;

namespace Licensing {
    internal class ActionAreaControllerFactory : IRefresherFactory {
        private readonly Action action;

        public ActionAreaControllerFactory(Action action) {
            this.action = action;
        }

        public IRefresher Create(IGroupNode2 zone) {
            return new ActionAreaController(this.action);
        }
    }
}
