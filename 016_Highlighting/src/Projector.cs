namespace Highlighting
{
    using System;
    using S4.Core;
    using ColorVector = S4.Core.Point3D;

    /// <summary>
    /// Class converting between viewing directions and screen points of a camera.
    /// </summary>
    public class Projector : IColorSpaceConverter
    {
        /// <summary>
        /// Gets the normalized direction through the given screen point.
        /// </summary>
        /// <param name="point">The screen point.</param>
        /// <param name="direction">The viewing direction.</param>
        /// <param name="fieldOfView">The field of view.</param>
        /// <param name="width">The screen width.</param>
        /// <param name="height">The screen height.</param>
        /// <returns>The direction.</returns>
        public ColorVector ToVector(ProjectedPoint point, ColorVector direction, double fieldOfView, double width, double height)
        {
            // The focal length follows the vertical field of view, so pixels are square and width
            // does not change the scale.
            double focalLength = FocalLength(height, fieldOfView);
            ColorVector forward = direction.Normalize();
            ColorVector right = Horizontal(forward);
            ColorVector up = CrossNormalized(right, forward);
            ColorVector result = forward * focalLength;
            // The 0.5 aims at the pixel centre; screen x grows to the right from the left edge.
            result += right * (point.X + 0.5 - width / 2d);
            // Screen y grows downwards, so it is negated to move along up.
            result += up * (-point.Y - 0.5 + height / 2d);
            return result.Normalize();
        }

        /// <summary>
        /// Gets the screen point that the given vector is projected onto.
        /// </summary>
        /// <param name="vector">The vector to project.</param>
        /// <param name="direction">The viewing direction.</param>
        /// <param name="fieldOfView">The field of view.</param>
        /// <param name="width">The screen width.</param>
        /// <param name="height">The screen height.</param>
        /// <returns>The screen point.</returns>
        public ProjectedPoint ToColorSpace(ColorVector vector, ColorVector direction, double fieldOfView, double width, double height)
        {
            // Divides by the cosine between the vector and the view direction; a vector at right
            // angles to it divides by zero.
            double scale = FocalLength(height, fieldOfView) / (vector.Normalize() * direction.Normalize());
            ColorVector right = Horizontal(direction);
            ColorVector up = CrossNormalized(right, direction);
            // Subtracts 0.5 to undo the pixel centre offset applied in ToVector, so both
            // conversions agree.
            double x = width * 0.5 + scale * vector.Normalize() * right - 0.5;
            double y = height * 0.5 - scale * vector.Normalize() * up - 0.5;
            return new ProjectedPoint(x, y);
        }

        private static ColorVector CrossNormalized(ColorVector first, ColorVector second)
        {
            return first.Cross(second).Normalize();
        }

        private static ColorVector Horizontal(ColorVector direction)
        {
            // The right vector is built against the z axis; a view direction parallel to z has no
            // defined right vector.
            return direction.Cross(new ColorVector(0d, 0d, 1d)).Normalize();
        }

        private static double FocalLength(double size, double fieldOfView)
        {
            // For a 90 degree field of view and height 600 the focal length is 300.
            return size / (2d * Math.Tan(0.5 * fieldOfView));
        }
    }
}
