/*
 * Hands out a new SourceBoundsCalculator on each call, and every instance shares the same source
 * collection and box factory. Bounds therefore reflect the collection's contents at the time
 * CalculateBounds runs.
 */
using System.ComponentModel.Composition;

namespace Licensing
{
    [Export]
    internal class SourceBoundsCalculatorFactory : IGeometryHolder
    {
        private readonly IObservableSeries<IPanelModel> _sourceCollection;
        private readonly IDisplayInfoFactory _boxFactory;

        public SourceBoundsCalculatorFactory(
            IObservableSeries<IPanelModel> sourceCollection,
            IDisplayInfoFactory boxFactory)
        {
            this._sourceCollection = sourceCollection;
            this._boxFactory = boxFactory;
        }

        public IGeometryProvider CreateBoundsCalculator()
        {
            return new SourceBoundsCalculator(_sourceCollection, _boxFactory);
        }
    }
}
