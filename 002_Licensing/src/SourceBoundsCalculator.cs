/*
 * Computes the 2D box enclosing every source. Each source is turned into a 3D display box by the
 * factory. The result spans the smallest minimum X and Y and the largest maximum X and Y across
 * those boxes; Z is dropped.
 */
using System.Collections.Generic;
using System.Linq;

namespace Licensing
{
    internal class SourceBoundsCalculator : IGeometryProvider
    {
        private readonly IObservableSeries<IPanelModel> _sourceCollection;
        private readonly IDisplayInfoFactory _boxFactory;

        public SourceBoundsCalculator(
            IObservableSeries<IPanelModel> sourceCollection,
            IDisplayInfoFactory boxFactory)
        {
            Validation.ArgumentGuard.ThrowIfNullNamed(sourceCollection, "sourceCollection");
            Validation.ArgumentGuard.ThrowIfNullNamed(boxFactory, "boxFactory");
            this._sourceCollection = sourceCollection;
            this._boxFactory = boxFactory;
        }

        public Paths.BoundingBox CalculateBounds()
        {
            // Min and Max throw on an empty sequence, so an empty collection returns the default
            // box instead.
            if (!this._sourceCollection.Items.Any())
                return default(Paths.BoundingBox);

            // ToArray runs the factory once per source; without it, each of the four Min/Max calls
            // would rebuild every box.
            IEnumerable<Paths.BoundingBox3D> boxes = this._sourceCollection.Items.Select(GetBox).ToArray();
            return new Paths.BoundingBox(new EventRunner.Point2D(boxes.Min(box => box.MinX), boxes.Min(box => box.MinY)), new EventRunner.Point2D(boxes.Max(box => box.MaxX), boxes.Max(box => box.MaxY)));
        }

        private Paths.BoundingBox3D GetBox(IPanelModel source)
        {
            return this._boxFactory.CreateDisplayInfo(source).Info;
        }
    }
}
