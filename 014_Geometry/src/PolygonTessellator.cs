/*
 * Triangulates an outline with holes by feeding every contour to LibTessDotNet and returning its
 * output vertices and index triples as ShapeData.
 */
using System.Collections.Generic;
using System.Linq;
using LibTessDotNet.Double;

namespace Geometry
{
	public class PolygonTessellator : IEntryMerger
	{
		public IResultSet Merge(Polygon outline, IEnumerable<Polygon> holes)
		{
			Tess tess = new Tess
			{
				NoEmptyPolygons = true
			};
			tess.AddContour(ToContour(outline));
			foreach (Polygon hole in holes)
			{
				tess.AddContour(ToContour(hole));
			}
			// With EvenOdd, regions inside an odd number of contours are solid, so holes are cut
			// out whatever their winding. Polygon size 3 yields triangles, stored as three flat
			// indices per element.
			tess.Tessellate(WindingRule.EvenOdd, ElementType.Polygons, 3);
			ContourVertex[] vertices = tess.Vertices;
			List<Vector2> points = vertices.Select((ContourVertex vertex) => new Vector2(vertex.Position.X, vertex.Position.Y)).ToList();
			IntTriple[] triangles = new IntTriple[tess.ElementCount];
			for (int i = 0; i < tess.ElementCount; i++)
			{
				int vert = tess.Elements[i * 3];
				int vert2 = tess.Elements[i * 3 + 1];
				int vert3 = tess.Elements[i * 3 + 2];
				triangles[i] = new IntTriple(vert, vert2, vert3);
			}
			return new ShapeData(points, triangles);
		}

		private static ContourVertex[] ToContour(Polygon polygon)
		{
			ContourVertex[] contour = new ContourVertex[polygon.Count];
			for (int i = 0; i < polygon.Count; i++)
			{
				// Z stays at 0, so all contours lie in one plane.
				contour[i].Position = new Vec3
				{
					X = polygon[i].X,
					Y = polygon[i].Y
				};
			}
			return contour;
		}
	}
}
