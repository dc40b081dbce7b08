using System.ComponentModel.Composition;

namespace Licensing
{
    [Export]
    internal class ElementSpacingCalculator : IValueCalculator
    {
        // Speed of sound [not precise].
        private const double efgm = 340.0;

        public double ComputeElementSpacing(IDocumentModel model)
        {
            return (efgm / 2) / model.Offset;
        }
    }
}
