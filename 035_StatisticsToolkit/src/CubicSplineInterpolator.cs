/*
 * Builds a natural cubic spline through strictly ascending knots and evaluates it between the
 * first and last knot. The constructor validates the input, then solves a tridiagonal system for
 * the second-order coefficient at each interior knot while the end coefficients stay zero. The
 * linear and cubic coefficients follow per segment, and Interpolate finds the segment by binary
 * search before evaluating its cubic in the offset from the segment's left knot.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LinearAlgebra;
using Geometry;

namespace Statistics.Toolkit
{
    public class CubicSplineInterpolator
    {
        private readonly List<double> xPoints;

        private readonly double[] yPoints;
        private double[] linearCoefficients;
        private double[] quadraticCoefficients;
        private double[] cubicCoefficients;

        public CubicSplineInterpolator(IEnumerable<double> xValues, IEnumerable<double> yValues)
        {
            ArgumentGuard.ThrowIfNullNamed(xValues, nameof(xValues));
            ArgumentGuard.ThrowIfNullNamed(yValues, nameof(yValues));
            xPoints = new List<double>(xValues);
            yPoints = yValues.ToArray();

            if (xPoints.Count != yPoints.Length)
            {
                throw new ArgumentException("Length of x-value and y-value arrays must match.");
            }

            // Strict ordering keeps every interval width positive for the divisions below and
            // makes the binary search in Interpolate valid.
            for (var i = 1; i < xPoints.Count; i++)
            {
                if (xPoints[i] <= xPoints[i - 1])
                {
                    throw new ArgumentException("X values must be in strictly ascending order.");
                }
            }

            ComputeCoefficients();
        }

        public double Interpolate(double x)
        {
            if (x < xPoints[0] || x > xPoints[xPoints.Count - 1])
            {
                throw new ArgumentException("X value out of range.");
            }

            // A miss returns the complement of the insertion point, so stepping back one gives the
            // left knot; e.g. knots 0, 1, 2 and x 1.5 give −3, then 2, then segment 1.
            var index = xPoints.BinarySearch(x);

            if (index < 0)
            {
                index = ~index;
                index--;
            }

            // The last knot has no segment of its own, so it is evaluated at the far end of the
            // final segment.
            if (index == xPoints.Count - 1)
            {
                index--;
            }

            return Evaluate(x - xPoints[index], yPoints[index], linearCoefficients[index], quadraticCoefficients[index], cubicCoefficients[index]);
        }

        private static double Evaluate(double offset, double constant, double linear, double quadratic, double cubic)
        {
            return constant + linear * offset + quadratic * offset * offset + cubic * offset * offset * offset;
        }

        private void ComputeCoefficients()
        {
            var intervals = new double[xPoints.Count - 1];

            for (int i = 0; i < xPoints.Count - 1; i++)
            {
                intervals[i] = xPoints[i + 1] - xPoints[i];
            }

            // One equation per interior knot; e.g. knots 0, 1, 2 with values 0, 1, 4 give the
            // single equation 4·c = 6, so c = 1.5.
            var matrix = new RealMatrix(xPoints.Count - 2, xPoints.Count - 2);
            var rightHandSide = new RealVector(xPoints.Count - 2);

            for (int i = 1; i < xPoints.Count - 1; i++)
            {
                if (i > 1)
                {
                    matrix[i - 1, i - 2] = intervals[i - 1];
                }

                matrix[i - 1, i - 1] = 2 * (intervals[i - 1] + intervals[i]);

                if (i < (xPoints.Count - 2))
                {
                    matrix[i - 1, i] = intervals[i];
                }

                rightHandSide[i - 1] = 3 * ((yPoints[i + 1] - yPoints[i]) / intervals[i] - (yPoints[i] - yPoints[i - 1]) / intervals[i - 1]);
            }

            var solver = new LuDecomposition(matrix);
            var solution = solver.Solve(rightHandSide);
            // Entries 0 and n−1 keep their default zero, which is the natural boundary condition.
            quadraticCoefficients = new double[xPoints.Count];

            for (int i = 1; i < xPoints.Count - 1; i++)
            {
                quadraticCoefficients[i] = solution[i - 1];
            }

            cubicCoefficients = new double[xPoints.Count - 1];
            linearCoefficients = new double[xPoints.Count - 1];

            for (int i = 0; i < xPoints.Count - 1; i++)
            {
                // Both follow from matching the neighbouring second-order coefficients and
                // reaching the next knot's value at the segment's end.
                cubicCoefficients[i] = (quadraticCoefficients[i + 1] - quadraticCoefficients[i]) / (3 * intervals[i]);
                linearCoefficients[i] = (yPoints[i + 1] - yPoints[i]) / intervals[i] - (2 * quadraticCoefficients[i] + quadraticCoefficients[i + 1]) * intervals[i] / 3;
            }
        }
    }
}
