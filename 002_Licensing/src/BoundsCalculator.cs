/*
 * Finds the axis-aligned 2D box around every start and end point of each cell line of the panel's
 * frames. Each point is first taken back through its frame body's inverse transform, then through
 * the panel layout's inverse, and then projected onto the given plane.
 */
using System.Collections.Generic;
using System.Linq;
using S4.Core;
using Geometry;

namespace Licensing
{
	/// <summary>
	///     Computes the two-dimensional bounds of a panel.
	/// </summary>
	internal static class BoundsCalculator
	{
		internal static BoundingBox ComputeBounds(IPanelModel panel, PlaneWithCoordinateSystem bounds)
		{
			IEnumerable<Point2D> points = panel
				.Frames
				.SelectMany(element => element.Cells, (element, line) => new {Element = element, Line = line})
				.SelectMany(pair => new[] {pair.Line.Start, pair.Line.End}, (pair, point) => new {Source = pair, Object = point})
				.Select(pair => new {Source = pair, World = ((IScene)pair.Source.Element.Body).Inverse(pair.Object)})
				.Select(pair => new {Source = pair, World = panel.Layout.Inverse(pair.World)})
				.Select(pair => (Point2D)bounds.ProjectToPlane(pair.World))
				.ToArray();

			if (points.Any())
			{
				return new BoundingBox(
					new Point2D(points.Min(point => point.X), points.Min(point => point.Y)),
					new Point2D(points.Max(point => point.X), points.Max(point => point.Y)));
			}

			else
			{
				// With no frames or no cells there are no points, so the box collapses to the
				// panel layout's origin projected onto the plane.
				Point2D point = bounds.ProjectToPlane(panel.Layout.Position.Origin);
				return new BoundingBox(point, point);
			}
		}
	}
}
