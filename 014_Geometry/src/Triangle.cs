/*
 * Holds three corner points in a fixed array, exposes them through an indexer and an enumerable,
 * and derives the area and edges from them. It raises Changed through a private backing event when
 * points are replaced. IntersectWithPlane finds where a plane cuts the triangle. It drops
 * triangles where no edge straddles the plane, classifies each edge against the plane with
 * SegmentPlaneExtensions, and prefers an edge lying in the plane; otherwise it turns the crossing
 * points into one segment. Load and Save persist the array under a key built from the parent key,
 * and Register lets the serializer create a blank triangle through the private constructor.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Geometry
{
    public class Triangle : SerializableBase, IGeometryObject, IPersistable, CacheItem
    {
        /// <summary>
        /// Always holds three entries; Load fills this same array in place, which is why it can
        /// stay readonly.
        /// </summary>
        private readonly Vector3[] _nodes = new Vector3[3];
        private readonly UniqueId _properties = new UniqueId();
          /// <summary>
        /// Initializes a new instance of the <see cref="Triangle"/> class
        /// </summary>
        private Triangle()
        {
            _nodes[0] = new Vector3();
            _nodes[1] = new Vector3();
            _nodes[2] = new Vector3();
        }
        /// <summary>
        /// The copy gets its own UniqueId from the field initializer.
        /// </summary>
        public Triangle(Triangle copy)
        {
            _nodes[0] = copy._nodes[0];
            _nodes[1] = copy._nodes[1];
            _nodes[2] = copy._nodes[2];
        }
        public Triangle(IEnumerable<Vector3> nodes)
        {
            // Only the first three items are read; any further items are ignored.
            var enumerator = nodes.GetEnumerator();
            enumerator.MoveNext();
            _nodes[0] = enumerator.Current;
            enumerator.MoveNext();
            _nodes[1] = enumerator.Current;
            enumerator.MoveNext();
            _nodes[2] = enumerator.Current;
        }
        public Triangle(Vector3 node1, Vector3 node2, Vector3 node3)
        {
            _nodes[0] = node1;
            _nodes[1] = node2;
            _nodes[2] = node3;
        }

        public IEnumerable<Vector3> Vertices
        {
            get
            {
                // Returns the backing array itself rather than a copy.
                return _nodes;
            }
            set
            {
                var enumerator = value.GetEnumerator();
                enumerator.MoveNext();
                _nodes[0] = enumerator.Current;
                enumerator.MoveNext();
                _nodes[1] = enumerator.Current;
                enumerator.MoveNext();
                _nodes[2] = enumerator.Current;
                // Raised after every set, even when the new points equal the old ones, unlike the
                // indexer.
                DelegateExtensions.InvokeIfSetNoArgs(ChangedInternal);
            }
        }

        public Vector3 this[int index]
        {
            get
            {
                if (index < 0 || index > 2) throw new ArgumentOutOfRangeException();
                return _nodes[index];
            }
            set
            {
                if (index < 0 || index > 2) throw new ArgumentOutOfRangeException();
                // An exact match on all three components returns without raising Changed.
                if(value.X == _nodes[index].X && value.Y == _nodes[index].Y && value.Z == _nodes[index].Z) return;
                _nodes[index] = value;
                DelegateExtensions.InvokeIfSetNoArgs(ChangedInternal);
            }
        }
        /// <summary>
        /// Gets the area of the triangle.
        /// </summary>
        public double Area { get { return 0.5*(_nodes[1] - _nodes[0]).Cross(_nodes[2] - _nodes[0]).Length; } }
        public IList<LineSegment> Edges
        {
            get
            {
                // Edge i runs from node i to node (i+1) mod 3, giving 0→1, 1→2 and 2→0; a new list
                // is built on each call.
                return Enumerable.Range(0, 3).Select(SegmentOf).ToList();
            }
        }
        private event System.Action ChangedInternal;
        public event System.Action Changed
        {
            add
            {
                ChangedInternal += value;
            }
            remove
            {
                ChangedInternal -= value;
            }
        }

        /// <summary>
        /// The segment along which the plane cuts the triangle: an edge that lies in the plane, or
        /// the line between the points where the plane crosses the edges; null where the plane
        /// misses the triangle or only touches one corner.
        /// </summary>
        public LineSegment IntersectWithPlane(Plane plane)
        {
            // The straddle test runs first, so the edges are only built and classified for
            // triangles the plane can reach.
            if (!IsCutByPlane(plane)) return null;
            var corners = GetCorners(plane, Edges);
            var edgesInPlane = GetIntersectionsWithPlane(corners);
            // An edge lying in the plane takes precedence over crossing points; if several lie in
            // the plane, the first in edge order is returned.
            if (edgesInPlane.Count > 0) return edgesInPlane[0];
            var crossings = GetNodesInside(corners);
            // A corner on the plane is met by both of its edges, so it comes twice.
            if (crossings.Count == 3) return EvaluateTriangleOneNodeInside(crossings);
            // Two crossings come from two edges cut at separate points, and they become the
            // segment itself.
            if (crossings.Count == 2) return EvaluateTriangleNoNodeInside(crossings);
            return null;
        }

        /// <summary>
        /// Gets the points of the corners that lie on the second side.
        /// </summary>
        private static List<Vector3> GetNodesInside(List<TriangleCorner> corners)
        {
            return corners.Where(a => a.Side == PriorityLevel.Second).Select(a => a.Point).ToList();
        }
        /// <summary>
        /// Gets the edges of the corners that lie on the third side.
        /// </summary>
        /// <param name="corners">The corners.</param>
        private static List<LineSegment> GetIntersectionsWithPlane(List<TriangleCorner> corners)
        {
            return corners.Where(a => a.Side == PriorityLevel.Third).Select(a => a.Edge).ToList();
        }

        private bool IsCutByPlane(Plane plane)
        {
            // Tests edges 0-1, 1-2 and 0-2 in that order and stops at the first one that straddles
            // the plane.
            return SegmentPlaneExtensions.StraddlesPlane(plane, _nodes[0], _nodes[1])
                || SegmentPlaneExtensions.StraddlesPlane(plane, _nodes[1], _nodes[2])
                || SegmentPlaneExtensions.StraddlesPlane(plane, _nodes[0], _nodes[2]);
        }

        private List<TriangleCorner> GetCorners(Plane plane, IList<LineSegment> edges)
        {
            var corners = new List<TriangleCorner>();
            for (int i = 0; i < 3; i++)
            {
                PriorityLevel side;
                // side receives the edge's classification through the out parameter. Corners are
                // added in edge order, so corner i belongs to edge i.
                Vector3 point = SegmentPlaneExtensions.IntersectSegment(edges[i], plane, out side);
                corners.Add(new TriangleCorner(side, point, edges[i]));
            }
            return corners;
        }

        private LineSegment EvaluateTriangleOneNodeInside(IList<Vector3> nodes)
        {
            // Two of the three points are the same corner reached from its two edges, so the
            // shortest of the three gaps marks that duplicate, and the segment joins the two
            // distinct points. For points A, A, B, length1 is 0 and the result runs from A to B;
            // on ties the earlier test wins.
            double length1 = (nodes[0] - nodes[1]).LengthSquared;
            double length2 = (nodes[1] - nodes[2]).LengthSquared;
            double length3 = (nodes[2] - nodes[0]).LengthSquared;

            if(length1 <= length2 && length1 <= length3)
                return new LineSegment(nodes[1], nodes[2]);

            if(length2 <= length3 && length2 <= length1)
                return new LineSegment(nodes[2], nodes[0]);

            return new LineSegment(nodes[0], nodes[1]);
        }
        private LineSegment EvaluateTriangleNoNodeInside(IList<Vector3> nodes)
        {
            // Only X and Y are compared, so two crossings that match in X and Y give null even if
            // their Z values differ.
            if(nodes[0].X == nodes[1].X)
                if(nodes[0].Y == nodes[1].Y)
                    return null;
            return new LineSegment(nodes[0], nodes[1]);
        }

        public UniqueId Metadata
        {
            get
            {
                return _properties;
            }
        }
        public string TypeName
        {
            get
            {
                return "S4.Geometry.Triangle";
            }
        }
        public TypeVersion Version
        {
            get
            {
                return TriangleInfo.Descriptor;
            }
        }

        public void Load(ValueStoreBase store, CacheKey parentId, CacheStore cache)
        {
            // Reads into the existing array, so a triangle made by Create gets its points without
            // a new array; Changed is not raised.
            MathDataSerializer.ReadVector3Collection(store, parentId + "Triangle", _nodes);
        }
        public void Save(ValueStoreBase store, CacheKey parentId, KeyRegistry registry)
        {
            MathDataSerializer.WriteVector3Array(store, parentId + "Triangle", _nodes);
        }

        private static CacheItem Create()
        {
            return new Triangle();
        }
        internal static void Register()
        {
            ObjectSerializer.Register("S4.Geometry.Triangle", TriangleInfo.Descriptor, Create);
        }
        /// <summary>
        /// Gets the <see cref="LineSegment"/> at provided indice.
        /// </summary>
        /// <param name="number">The indice.</param>
        private LineSegment SegmentOf(int number)
        {
            // The modulo wraps the last index back to node 0.
            return new LineSegment(_nodes[number], _nodes[(number + 1)%3]);
        }
        private static class TriangleInfo
        {
            public const string FullName = "S4.Geometry.Triangle";
            public const string ShortName = "Triangle";
            public static TypeVersion Descriptor
            {
                get
                { return _descriptor; }
            }
            private static readonly TypeVersion _descriptor = new TypeVersion(1, 0);
        }

        /// <summary>
        /// Pairs one edge with its classification against the plane and the point IntersectSegment
        /// returned for that edge.
        /// </summary>
        private class TriangleCorner
        {
            private PriorityLevel _side;
            private Vector3 _point;
            private LineSegment _edge;

            /// <summary>
            /// Initializes a new instance of the <see cref="TriangleCorner"/> class.
            /// </summary>
            /// <param name="side">The side.</param>
            /// <param name="point">The point.</param>
            /// <param name="edge">The edge.</param>
            public TriangleCorner(PriorityLevel side,Vector3 point,LineSegment edge)
            {
                Side = side;
                Point = point;
                Edge = edge;
            }
            public PriorityLevel Side
            {
                get
                {
                    return _side;
                }

                private set
                {
                    _side = value;
                }
            }
            public Vector3 Point
            {
                get
                {
                    return _point;
                }

                private set
                {
                    _point = value;
                }
            }
            public LineSegment Edge
            {
                get
                {
                    return _edge;
                }

                set
                {
                    _edge = value;
                }
            }
        }
    }
}
