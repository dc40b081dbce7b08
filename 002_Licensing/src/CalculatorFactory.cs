/*
 * Builds calculator nodes on demand: the constructor stores eight collaborators once, and each
 * CreateCalculator call wraps the given executable node and grid context in a new ConstraintNode
 * that receives those same stored instances.
 */
namespace Licensing
{
    // Creates calculator nodes for sources.
    internal class CalculatorFactory : IPathFactory
    {
        private readonly IRefreshable2 _refreshable;
        private readonly IPositionable _positionable;
        private readonly IIntMap _intMap;
        private readonly IRelationManager _relationManager;
        private readonly IHitTester _hitTester;
        private readonly IObservableSeries<IGroupNode2> _groups;
        private readonly IValueHolder3 _valueHolder;
        private readonly IProfileHolder _profileHolder;

        public CalculatorFactory(IRefreshable2 refreshable, IPositionable positionable, IIntMap intMap, IRelationManager relationManager, IHitTester hitTester, IObservableSeries<IGroupNode2> groups, IValueHolder3 valueHolder, IProfileHolder profileHolder)
        {
            this._refreshable = refreshable;
            this._positionable = positionable;
            this._intMap = intMap;
            this._relationManager = relationManager;
            this._hitTester = hitTester;
            this._groups = groups;
            this._valueHolder = valueHolder;
            this._profileHolder = profileHolder;
        }

        public s4dtd.IGridNode CreateCalculator(IExecutableNode node, s4dtd.IGridContext context)
        {
            // Every node built here shares the same collaborator instances, so state held by them
            // is visible to all nodes. Only the node and the context differ per call. No null
            // checks happen here; arguments are passed on as stored.
            return new ConstraintNode(node, _positionable, _intMap, _refreshable, context, _relationManager, _hitTester, _groups, _valueHolder, _profileHolder);
        }
    }
}
