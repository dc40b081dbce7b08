using S4.Core;
using System;

namespace Licensing
{
	/// <summary>
	///		Provides extension methods for objects of type <see cref="Point2D"/>.
	/// </summary>
	internal static class GeometryExtensions2
	{
		/// <summary>
		///		Rotates the specified two-dimensional vector by the specified rotation angle in radians in clockwise direction.
		/// </summary>
		/// <param name="vector">
		///		The two-dimensional vector to rotate.
		/// </param>
		/// <param name="radians">
		///		The specified rotation angle in radians.
		/// </param>
		/// <returns>
		///		The rotated vector.
		/// </returns>
		public static Point2D Rotate(this Point2D vector, double radians)
		{
			// Standard 2D rotation matrix. Example: (1,0) rotated by pi/2 gives (0,1).
			return new Point2D(
					vector.X * Math.Cos(radians) - vector.Y * Math.Sin(radians),
					vector.X * Math.Sin(radians) + vector.Y * Math.Cos(radians)
					);
		}
	}
}
