/*
 * Creates one SnapSession per document, passing along the teamData, state, eqData and worldSpace
 * given at construction.
 */
namespace Licensing {
    internal class SnapSessionFactory : IRouteFactory
    {
        private readonly IPositionable teamData;
        private readonly IRefreshable2 state;
        private readonly IIntMap eqData;
        private readonly IProfileHolder worldSpace;

        public SnapSessionFactory(IPositionable teamData, IRefreshable2 state, IIntMap eqData, IProfileHolder worldSpace) {
            this.eqData = eqData;
            this.worldSpace = worldSpace;
            this.teamData = teamData;
            this.state = state;
        }

        /// <summary>
        /// Every session from this factory shares those four objects, and each session stays
        /// subscribed to its document until its Dispose is called.
        /// </summary>
        public ISession2 Create(IPanelModel document) {
            return new SnapSession(document, teamData, state, eqData, worldSpace);
        }
    }
}
