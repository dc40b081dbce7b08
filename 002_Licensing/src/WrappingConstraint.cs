namespace Licensing {
    /// <summary>A attachment domain that snaps to grid lines.</summary>
    internal class WrappingConstraint : IValueTransform {
        /// <summary>
        /// Grid whose VerticalSpacing sets the snap period on both axes.
        /// </summary>
        private readonly IMeterValues screenModelGrid;
        private readonly ISensorReader modelGridToDomainToModel;
        private readonly IMotionInput needlesElevationSplineElement;

        /// <summary>Initializes a new instance of the <see cref="WrappingConstraint"/> class.</summary>
        /// <param name="grid">The grid.</param>
        /// <param name="gridToDomainToModel">The (grid → domain → model) position mapping.</param>
        /// <param name="splineElement">The spline.</param>
        public WrappingConstraint(IMeterValues grid, ISensorReader gridToDomainToModel, IMotionInput splineElement) {
            this.screenModelGrid = grid;
            this.modelGridToDomainToModel = gridToDomainToModel;
            this.needlesElevationSplineElement = splineElement;
        }

        /// <summary>Snaps pixel positions to the grid lines.</summary>
        /// <param name="position">The translation to analyze.</param>
        /// <returns>The calculated translation.</returns>
        public EventRunner.Point2D WrapPoint(EventRunner.Point2D position) {
            // Polar grids get no snapping here, and the position passes through unchanged.
            if (this.modelGridToDomainToModel.GridType == SensorState.Polar) {
                return position;
            }

            // Each axis snaps on its own, with that axis's spline scale, so a point can snap on X
            // and stay free on Y.
            return new EventRunner.Point2D(
                this.WrapCoordinate(position.X, this.needlesElevationSplineElement.ScaleX),
                this.WrapCoordinate(position.Y, this.needlesElevationSplineElement.ScaleY));
        }

        /// <summary>Snaps a coordinate to the nearest grid line when it is close enough.</summary>
        /// <param name="position">The coordinate.</param>
        /// <param name="scale">The scale factor of the coordinate.</param>
        /// <returns>The snapped coordinate.</returns>
        private double WrapCoordinate(double position, double scale) {
            // Width of the snap band in model units: SnapDistance pixels times the size of one
            // pixel times the axis scale.
            double near = this.modelGridToDomainToModel.SnapDistance * DisplayUnits.PixelSizeMeters * scale;
            // The C# % operator keeps the sign of the dividend, so a negative position gives a
            // negative remainder, e.g. -2.3 % 1 = -0.3.
            double remainder = position % this.screenModelGrid.VerticalSpacing;
            if (System.Math.Abs(remainder) < near) {
                // Near the line at or below in magnitude: with spacing 1 and band 0.05, 3.02 snaps
                // to 3.0 and -3.02 snaps to -3.0.
                return position - (System.Math.Abs(remainder) * System.Math.Sign(remainder));
            }

            // Near the next line outward: 2.97 has remainder 0.97, which is above 0.95, so it
            // becomes 2.97 + 0.03 = 3.0, and -2.97 becomes -3.0.
            if (System.Math.Abs(remainder) > this.screenModelGrid.VerticalSpacing - near) {
                return position + ((this.screenModelGrid.VerticalSpacing - System.Math.Abs(remainder)) * System.Math.Sign(remainder));
            }

            // Outside both bands the coordinate is kept as is.
            return position;
        }
    }
}
