using System;
using System.Collections.Generic;
using System.Linq;

namespace LibTessDotNet.Double
{
    /// <summary>
    /// Stands in for the LibTessDotNet tessellator (its mesh and sweep core are not in the tree and no
    /// registry serves the package). Contours that do not cross each other are nested by the winding
    /// rule; every hole is bridged into the outline around it and the result is cut into triangles
    /// by ear clipping. Elements holds three indices into Vertices per triangle, counter-clockwise.
    /// </summary>
    public class Tess
    {
        private readonly List<ContourVertex[]> contours = new List<ContourVertex[]>();
        private List<ContourVertex> vertices;

        /// <summary>
        /// Leaves out triangles of zero area.
        /// </summary>
        public bool NoEmptyPolygons { get; set; }

        public ContourVertex[] Vertices { get; private set; }
        public int[] Elements { get; private set; }
        public int ElementCount { get; private set; }

        public void AddContour(ContourVertex[] vertices)
        {
            contours.Add(vertices);
        }

        /// <summary>
        /// Triangulates the contours added so far; elementType and polySize are taken as Polygons
        /// and 3, the only output this tessellator makes.
        /// </summary>
        public void Tessellate(WindingRule windingRule, ElementType elementType, int polySize)
        {
            vertices = new List<ContourVertex>();
            var rings = new List<List<int>>();
            foreach (ContourVertex[] contour in contours)
            {
                var ring = new List<int>();
                foreach (ContourVertex v in contour)
                {
                    if (ring.Count > 0 && Same(vertices[ring[ring.Count - 1]], v)) continue;
                    ring.Add(vertices.Count);
                    vertices.Add(v);
                }
                if (ring.Count > 1 && Same(vertices[ring[0]], vertices[ring[ring.Count - 1]])) ring.RemoveAt(ring.Count - 1);
                if (ring.Count >= 3 && Area(ring) != 0) rings.Add(ring);
            }

            // The winding number just inside a contour is its own direction plus the directions of
            // the contours around it; it bounds a filled region where inside and outside differ.
            var outlines = new List<List<int>>();
            var holes = new List<List<int>>();
            var parents = new Dictionary<List<int>, List<int>>();
            var depth = rings.ToDictionary(r => r, r => rings.Count(o => o != r && Contains(o, Pos(r[0]))));
            foreach (List<int> ring in rings)
            {
                int sign = Math.Sign(Area(ring));
                int winding = sign + rings.Where(o => o != ring && Contains(o, Pos(ring[0]))).Sum(o => Math.Sign(Area(o)));
                bool inside = IsInside(windingRule, winding);
                bool outside = IsInside(windingRule, winding - sign);
                if (inside && !outside) { if (sign < 0) ring.Reverse(); outlines.Add(ring); }
                else if (!inside && outside) { if (sign > 0) ring.Reverse(); holes.Add(ring); }
            }
            foreach (List<int> hole in holes)
            {
                parents[hole] = outlines.Where(o => Contains(o, Pos(hole[0]))).OrderByDescending(o => depth[o]).FirstOrDefault();
            }

            var elements = new List<int>();
            foreach (List<int> outline in outlines)
            {
                List<int> ring = outline;
                var own = holes.Where(h => parents[h] == outline).OrderByDescending(h => h.Max(i => vertices[i].Position.X)).ToList();
                for (int k = 0; k < own.Count; k++)
                {
                    ring = Bridge(ring, own[k], own.Skip(k + 1));
                }
                ClipEars(ring, elements);
            }

            Vertices = vertices.ToArray();
            Elements = elements.ToArray();
            ElementCount = elements.Count / 3;
        }

        private static bool IsInside(WindingRule rule, int winding)
        {
            switch (rule)
            {
                case WindingRule.EvenOdd: return (winding & 1) == 1;
                case WindingRule.NonZero: return winding != 0;
                case WindingRule.Positive: return winding > 0;
                case WindingRule.Negative: return winding < 0;
                default: return winding >= 2 || winding <= -2;
            }
        }

        /// <summary>
        /// Joins the hole to the ring by a cut from the hole's rightmost vertex to the nearest ring
        /// vertex that it sees without crossing an edge: ring ... v, m, hole ..., m, v ... ring.
        /// </summary>
        private List<int> Bridge(List<int> ring, List<int> hole, IEnumerable<List<int>> others)
        {
            int m = hole.IndexOf(hole.OrderByDescending(i => vertices[i].Position.X).First());
            Vec3 mp = Pos(hole[m]);
            var edges = Edges(ring).Concat(Edges(hole)).Concat(others.SelectMany(Edges)).ToList();
            int best = -1;
            double bestDistance = double.MaxValue;
            for (int k = 0; k < ring.Count; k++)
            {
                Vec3 vp = Pos(ring[k]);
                double distance = (vp.X - mp.X) * (vp.X - mp.X) + (vp.Y - mp.Y) * (vp.Y - mp.Y);
                if (distance >= bestDistance) continue;
                if (!LocallyInside(ring, k, mp) || !LocallyInside(hole, m, vp)) continue;
                if (edges.Any(e => Crosses(mp, vp, Pos(e.Item1), Pos(e.Item2)))) continue;
                best = k;
                bestDistance = distance;
            }
            if (best < 0) return ring;

            var result = ring.Take(best + 1).ToList();
            result.AddRange(hole.Skip(m));
            result.AddRange(hole.Take(m + 1));
            result.Add(ring[best]);
            result.AddRange(ring.Skip(best + 1));
            return result;
        }

        private void ClipEars(List<int> ring, List<int> elements)
        {
            ring = new List<int>(ring);
            int pass = 0;
            while (ring.Count > 3 && pass < 3)
            {
                bool clipped = false;
                for (int i = 0; i < ring.Count && !clipped; i++)
                {
                    int a = ring[(i + ring.Count - 1) % ring.Count], b = ring[i], c = ring[(i + 1) % ring.Count];
                    double turn = Cross(Pos(a), Pos(b), Pos(c));
                    // Pass 0 cuts only real ears; pass 1 also drops vertices on a straight line;
                    // pass 2 takes any convex corner, so that rounding never stops the loop.
                    if (turn < 0 || (turn == 0 && pass == 0)) continue;
                    if (pass < 2 && turn > 0 && ring.Any(p => Blocks(Pos(p), Pos(a), Pos(b), Pos(c)))) continue;
                    Emit(a, b, c, elements);
                    ring.RemoveAt(i);
                    clipped = true;
                }
                pass = clipped ? 0 : pass + 1;
            }
            if (ring.Count == 3) Emit(ring[0], ring[1], ring[2], elements);
        }

        private void Emit(int a, int b, int c, List<int> elements)
        {
            if (NoEmptyPolygons && Cross(Pos(a), Pos(b), Pos(c)) == 0) return;
            elements.Add(a);
            elements.Add(b);
            elements.Add(c);
        }

        /// <summary>
        /// A ring vertex keeps the triangle from being an ear when it lies inside or on it, unless it
        /// stands on one of the corners (as the two ends of a hole's bridge do).
        /// </summary>
        private static bool Blocks(Vec3 p, Vec3 a, Vec3 b, Vec3 c)
        {
            if (Same(p, a) || Same(p, b) || Same(p, c)) return false;
            return Cross(a, b, p) >= 0 && Cross(b, c, p) >= 0 && Cross(c, a, p) >= 0;
        }

        /// <summary>
        /// Whether the direction towards p leaves ring[k] into the filled side (left of the edges).
        /// </summary>
        private bool LocallyInside(List<int> ring, int k, Vec3 p)
        {
            Vec3 prev = Pos(ring[(k + ring.Count - 1) % ring.Count]), a = Pos(ring[k]), next = Pos(ring[(k + 1) % ring.Count]);
            if (Cross(prev, a, next) >= 0) return Cross(a, next, p) >= 0 && Cross(prev, a, p) >= 0;
            return Cross(a, next, p) >= 0 || Cross(prev, a, p) >= 0;
        }

        /// <summary>
        /// Whether segment pq crosses segment ab away from their shared end points.
        /// </summary>
        private static bool Crosses(Vec3 p, Vec3 q, Vec3 a, Vec3 b)
        {
            if (Same(p, a) || Same(p, b) || Same(q, a) || Same(q, b)) return false;
            double d1 = Cross(p, q, a), d2 = Cross(p, q, b), d3 = Cross(a, b, p), d4 = Cross(a, b, q);
            return (d1 * d2 <= 0) && (d3 * d4 <= 0) && !(d1 == 0 && d2 == 0 && !Overlaps(p, q, a, b));
        }

        private static bool Overlaps(Vec3 p, Vec3 q, Vec3 a, Vec3 b)
        {
            return Math.Max(Math.Min(p.X, q.X), Math.Min(a.X, b.X)) <= Math.Min(Math.Max(p.X, q.X), Math.Max(a.X, b.X))
                && Math.Max(Math.Min(p.Y, q.Y), Math.Min(a.Y, b.Y)) <= Math.Min(Math.Max(p.Y, q.Y), Math.Max(a.Y, b.Y));
        }

        private IEnumerable<Tuple<int, int>> Edges(List<int> ring)
        {
            return ring.Select((v, k) => Tuple.Create(v, ring[(k + 1) % ring.Count]));
        }

        /// <summary>
        /// Even-odd crossing test of the point against the ring.
        /// </summary>
        private bool Contains(List<int> ring, Vec3 p)
        {
            bool inside = false;
            for (int k = 0, j = ring.Count - 1; k < ring.Count; j = k++)
            {
                Vec3 a = Pos(ring[k]), b = Pos(ring[j]);
                if ((a.Y > p.Y) != (b.Y > p.Y) && p.X < (b.X - a.X) * (p.Y - a.Y) / (b.Y - a.Y) + a.X) inside = !inside;
            }
            return inside;
        }

        /// <summary>
        /// Twice the signed area, positive for counter-clockwise rings.
        /// </summary>
        private double Area(List<int> ring)
        {
            double sum = 0;
            for (int k = 0, j = ring.Count - 1; k < ring.Count; j = k++)
            {
                sum += (Pos(ring[j]).X - Pos(ring[k]).X) * (Pos(ring[j]).Y + Pos(ring[k]).Y);
            }
            return sum;
        }

        private Vec3 Pos(int index) { return vertices[index].Position; }

        private static double Cross(Vec3 o, Vec3 a, Vec3 b) { return (a.X - o.X) * (b.Y - o.Y) - (a.Y - o.Y) * (b.X - o.X); }

        private static bool Same(ContourVertex a, ContourVertex b) { return Same(a.Position, b.Position); }

        private static bool Same(Vec3 a, Vec3 b) { return a.X == b.X && a.Y == b.Y; }
    }
}
