/*
 * Spacing is half the speed of sound divided by the model's offset; an offset of 170 gives 340 / 2
 * / 170 = 1.0.
 */
using System.ComponentModel.Composition;

namespace Licensing
{
    [Export]
    internal class ElementSpacingCalculator : IValueCalculator
    {
        // Speed of sound [not precise].
        private const double SpeedOfSound = 340.0;

        public double ComputeElementSpacing(IDocumentModel model)
        {
            return (SpeedOfSound / 2) / model.Offset;
        }
    }
}
