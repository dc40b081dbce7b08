namespace Licensing
{
    using System;
    using System.Collections.Generic;
    using System.Drawing.Drawing2D;
    using System.Linq;

    internal class FaceLoopBuilder
    {
        private readonly eaba.Mesh mesh;
        private readonly eaba.ItemLayer cornerA;
        private readonly eaba.ItemLayer cornerB;
        private readonly eaba.ItemLayer cornerC;
        private readonly List<eaba.Edge> edges;

        internal FaceLoopBuilder(eaba.Mesh typh, eaba.Edge pl1, eaba.Edge pl2)
        {
            // The code -1 means a corner is still unset. This assumes no vertex index is -1.
            int A = -1, B = -1, C = -1;

            // The unique endpoints of the two edges become the three corners. When the edges share
            // a vertex, there are exactly three.
            int[] idcs = new int[] { pl1.Points[0], pl1.Points[1], pl2.Points[0], pl2.Points[1] };
            foreach (int j in idcs)
            {
                if (A != j && B != j && C != j)
                {
                    if (A == -1)
                    {
                        A = j;
                    }
                    else if (B == -1)
                    {
                        B = j;
                    }
                    else if (C == -1)
                    {
                        C = j;
                    }
                }
            }

            this.mesh = typh;
            // Vertex indexes are 1-based and signed. The sign flips the x coordinate and adds a
            // "-" prefix to the name.
            this.cornerA = new eaba.ItemLayer((Math.Sign(A) < 0 ? "-" : "") + typh.Points[Math.Abs(A) - 1].Name, Math.Sign(A) * typh.Points[Math.Abs(A) - 1][0], typh.Points[Math.Abs(A) - 1][1], typh.Points[Math.Abs(A) - 1][2]);
            this.cornerB = new eaba.ItemLayer((Math.Sign(B) < 0 ? "-" : "") + typh.Points[Math.Abs(B) - 1].Name, Math.Sign(B) * typh.Points[Math.Abs(B) - 1][0], typh.Points[Math.Abs(B) - 1][1], typh.Points[Math.Abs(B) - 1][2]);
            this.cornerC = new eaba.ItemLayer((Math.Sign(C) < 0 ? "-" : "") + typh.Points[Math.Abs(C) - 1].Name, Math.Sign(C) * typh.Points[Math.Abs(C) - 1][0], typh.Points[Math.Abs(C) - 1][1], typh.Points[Math.Abs(C) - 1][2]);
            this.edges = new List<eaba.Edge>();
            this.edges.Add(pl1);
            this.edges.Add(pl2);
        }

        /// <summary>
        /// Compares if a given collection contains a cycle
        /// </summary>
        /// <param name="cyclecollection">A existing collection with cycles</param>
        /// <param name="cycle">the cycle to search for</param>
        private static bool ContainsCycle(IEnumerable<eaba.Cycle> cyclecollection, eaba.Cycle cycle)
        {
            return cyclecollection.Any(c => CyclesEqual(cycle, c));
        }

        private static bool CyclesEqual(eaba.Cycle a, eaba.Cycle b)
        {
            // Cycles with the same length count as equal when every index of a appears in b. Order
            // and direction are ignored.
            if (a.Points.Length != b.Points.Length)
                return false;

            return
                a.Points.Select(index => b.Points.Any(ind => index == ind)).All(c => c);
        }

        /// <summary>
        /// Compares two path objects by their points if they have the same amount of points and every point has the same value.
        /// </summary>
        /// <param name="first">First GraphPath.</param>
        /// <param name="second">Second GraphPath.</param>
        /// <param name="threshold">Maximum distnace to allow</param>
        internal static bool PathsMatch(GraphicsPath first, GraphicsPath second, double threshold)
        {
            // Points are matched in any order within the threshold, and one point may match
            // several others.
            if (first.PointCount != second.PointCount)
                return false;

            for (int j = 0; j < first.PointCount; j++)
            {
                bool found = false;
                for (int k = 0; k < first.PointCount; k++)
                {
                    if (global::Geometry.GeometryMath.PointDistance(first.PathPoints[j], second.PathPoints[k]) < threshold)
                    {
                        found = true;
                        break;
                    }
                }

                if (!found)
                {
                    return false;
                }
            }

            return true;
        }

        internal static bool IsNonDegenerateTriangle(eaba.Mesh typh, eaba.Edge pl1, eaba.Edge pl2)
        {
            // Here 0 means unset, so index 0 is never a valid vertex.
            int A = 0, B = 0, C = 0;
            int[] idcs = new int[] { pl1.Points[0], pl1.Points[1], pl2.Points[0], pl2.Points[1] };
            foreach (int j in idcs)
            {
                if (A != j && B != j && C != j)
                {
                    if (A == 0)
                    {
                        A = j;
                    }
                    else if (B == 0)
                    {
                        B = j;
                    }
                    else if (C == 0)
                    {
                        C = j;
                    }
                    else
                    {
                        // A fourth distinct endpoint means the edges share no vertex, so they
                        // cannot form a triangle.
                        return false;
                    }
                }
            }

            if (A == 0 || B == 0 || C == 0)
            {
                return false;
            }

            var a = new eaba.ItemLayer((Math.Sign(A) < 0 ? "-" : "") + typh.Points[Math.Abs(A) - 1].Name, Math.Sign(A) * typh.Points[Math.Abs(A) - 1][0], typh.Points[Math.Abs(A) - 1][1], typh.Points[Math.Abs(A) - 1][2]);
            var b = new eaba.ItemLayer((Math.Sign(B) < 0 ? "-" : "") + typh.Points[Math.Abs(B) - 1].Name, Math.Sign(B) * typh.Points[Math.Abs(B) - 1][0], typh.Points[Math.Abs(B) - 1][1], typh.Points[Math.Abs(B) - 1][2]);
            var c = new eaba.ItemLayer((Math.Sign(C) < 0 ? "-" : "") + typh.Points[Math.Abs(C) - 1].Name, Math.Sign(C) * typh.Points[Math.Abs(C) - 1][0], typh.Points[Math.Abs(C) - 1][1], typh.Points[Math.Abs(C) - 1][2]);

            // The three corners are rejected when the third lies within 0.0005 of the line through the other two.
            return global::Geometry.GeometryMath.PointLineDistance3D(a[0], a[1], a[2], b[0], b[1], b[2], c[0], c[1], c[2]) > 0.0005;
        }

        /// <param name="pl1">the first plane segment to check</param>
        /// <param name="pl2">the second plane segment to check</param>
        internal bool AreOverlappingEdges(eaba.Edge pl1, eaba.Edge pl2, double threshold)
        {
            var a = new eaba.ItemLayer((Math.Sign(pl1.Points[0]) < 0 ? "-" : "") + this.mesh.Points[Math.Abs(pl1.Points[0]) - 1].Name, Math.Sign(pl1.Points[0]) * this.mesh.Points[Math.Abs(pl1.Points[0]) - 1][0], this.mesh.Points[Math.Abs(pl1.Points[0]) - 1][1], this.mesh.Points[Math.Abs(pl1.Points[0]) - 1][2]);
            var b = new eaba.ItemLayer((Math.Sign(pl1.Points[1]) < 0 ? "-" : "") + this.mesh.Points[Math.Abs(pl1.Points[1]) - 1].Name, Math.Sign(pl1.Points[1]) * this.mesh.Points[Math.Abs(pl1.Points[1]) - 1][0], this.mesh.Points[Math.Abs(pl1.Points[1]) - 1][1], this.mesh.Points[Math.Abs(pl1.Points[1]) - 1][2]);
            var c = new eaba.ItemLayer((Math.Sign(pl2.Points[0]) < 0 ? "-" : "") + this.mesh.Points[Math.Abs(pl2.Points[0]) - 1].Name, Math.Sign(pl2.Points[0]) * this.mesh.Points[Math.Abs(pl2.Points[0]) - 1][0], this.mesh.Points[Math.Abs(pl2.Points[0]) - 1][1], this.mesh.Points[Math.Abs(pl2.Points[0]) - 1][2]);
            var d = new eaba.ItemLayer((Math.Sign(pl2.Points[1]) < 0 ? "-" : "") + this.mesh.Points[Math.Abs(pl2.Points[1]) - 1].Name, Math.Sign(pl2.Points[1]) * this.mesh.Points[Math.Abs(pl2.Points[1]) - 1][0], this.mesh.Points[Math.Abs(pl2.Points[1]) - 1][1], this.mesh.Points[Math.Abs(pl2.Points[1]) - 1][2]);
            // All four edge endpoints must stay within the threshold of the plane through the
            // three corners, measured by the parallelepiped volume, six times the tetrahedron's.
            return 6 * global::Geometry.GeometryMath.TetrahedronVolume(this.cornerA[0], this.cornerA[1], this.cornerA[2], this.cornerB[0], this.cornerB[1], this.cornerB[2], this.cornerC[0], this.cornerC[1], this.cornerC[2], a[0], a[1], a[2]) < threshold
                && 6 * global::Geometry.GeometryMath.TetrahedronVolume(this.cornerA[0], this.cornerA[1], this.cornerA[2], this.cornerB[0], this.cornerB[1], this.cornerB[2], this.cornerC[0], this.cornerC[1], this.cornerC[2], b[0], b[1], b[2]) < threshold
                && 6 * global::Geometry.GeometryMath.TetrahedronVolume(this.cornerA[0], this.cornerA[1], this.cornerA[2], this.cornerB[0], this.cornerB[1], this.cornerB[2], this.cornerC[0], this.cornerC[1], this.cornerC[2], c[0], c[1], c[2]) < threshold
                && 6 * global::Geometry.GeometryMath.TetrahedronVolume(this.cornerA[0], this.cornerA[1], this.cornerA[2], this.cornerB[0], this.cornerB[1], this.cornerB[2], this.cornerC[0], this.cornerC[1], this.cornerC[2], d[0], d[1], d[2]) < threshold;
        }

        // Collection Methods

        /// <summary>
        /// Adds the plane to the list unless it is already contained.
        /// </summary>
        internal void AddEdgeIfAbsent(eaba.Edge pl)
        {
            if (!this.ContainsEdge(pl))
            {
                this.edges.Add(pl);
            }
        }

        /// <summary>
        /// Checks if a similar plane (possible flipped) is contained in one of the collections planes
        /// </summary>
        internal bool ContainsEdge(eaba.Edge pl)
        {
            foreach (var plane in this.edges)
            {
                // An edge matches in either direction, so a reversed edge is treated as a
                // duplicate.
                if (plane.Points[0] == pl.Points[0] && plane.Points[1] == pl.Points[1])
                {
                    return true;
                }

                if (plane.Points[1] == pl.Points[0] && plane.Points[0] == pl.Points[1])
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Main part of find cycles
        /// </summary>
        /// <returns>A collection of all found cycles</returns>
        internal IEnumerable<eaba.Cycle> FindCycles()
        {
            var cycles = new List<eaba.Cycle>();
            // for each plane
            foreach (var pl in edges)
            {
                // try the first and the seconds index as the first index of the next tree-line
                foreach (var idcs in new[] { new List<int> { pl.Points[0], pl.Points[1] }, new List<int> { pl.Points[1], pl.Points[0] } })
                {
                    var rejects = new List<int>();
                    eaba.Cycle cycle = null;
                    // terminate if the list still has to be extended but doesnt get bigger with each two indices and there hasnt been found a cycle
                    while (cycle == null && idcs.Count > 1)
                    {
                        // find all planes in the given collection containing the last tree-line's last index (but not rejects)
                        var matches = new List<eaba.Edge>();
                        foreach (var match in edges)
                        {
                            // An edge touching the current end vertex is a candidate only when
                            // neither of its ends has already been rejected.
                            if (match.Points[0] == idcs[idcs.Count - 1] || match.Points[1] == idcs[idcs.Count - 1])
                            {
                                if (!rejects.Contains(match.Points[0]) && !rejects.Contains(match.Points[1]))
                                {
                                    matches.Add(match);
                                }
                            }
                        }

                        // if none or one matches where found, reject this index as future node and try again with the second to last index of the penultimate tree-line
                        if (matches.Count < 2)
                        {
                            rejects.Add(idcs[idcs.Count - 1]);
                            idcs.RemoveAt(idcs.Count - 1);
                        }
                        else
                        {
                            // else, create a thrid tree-line-index by finding the smallest clockwise angle offset
                            // -> create vectors of all three points
                            if (idcs.Count <= 1)
                            {
                                continue;
                            }

                            var a = new eaba.ItemLayer(this.mesh.Points[Math.Abs(idcs[idcs.Count - 2]) - 1].Name, Math.Sign(idcs[idcs.Count - 2]) * this.mesh.Points[Math.Abs(idcs[idcs.Count - 2]) - 1][0], this.mesh.Points[Math.Abs(idcs[idcs.Count - 2]) - 1][1], this.mesh.Points[Math.Abs(idcs[idcs.Count - 2]) - 1][2]);
                            var b = new eaba.ItemLayer(this.mesh.Points[Math.Abs(idcs[idcs.Count - 1]) - 1].Name, Math.Sign(idcs[idcs.Count - 1]) * this.mesh.Points[Math.Abs(idcs[idcs.Count - 1]) - 1][0], this.mesh.Points[Math.Abs(idcs[idcs.Count - 1]) - 1][1], this.mesh.Points[Math.Abs(idcs[idcs.Count - 1]) - 1][2]);
                            // -> identify all matches as possible third tree-line-indices
                            // -> iterate over all possible third points
                            int thirdIndex = 0;

                            // This starts above 360, so any real turn angle replaces it.
                            double minAngle = 400;
                            foreach (eaba.Edge np in matches)
                            {
                                int c = np.Points[0] != idcs[idcs.Count - 1] ? np.Points[0] : np.Points[1];
                                // Every vertex not on the path gives -1 here and qualifies. A
                                // vertex already on the path qualifies only if it lies more than
                                // one step back, which would close a loop.
                                if (idcs.IndexOf(c) < idcs.Count - 2)
                                {
                                    // -> create a vector from the last to the third index
                                    var cc = new eaba.ItemLayer(this.mesh.Points[Math.Abs(c) - 1].Name, Math.Sign(c) *  this.mesh.Points[Math.Abs(c) - 1][0], this.mesh.Points[Math.Abs(c) - 1][1], this.mesh.Points[Math.Abs(c) - 1][2]);
                                    // -> calculate angles using distances
                                    var d = b[0] - a[0];
                                    var e = cc[0] - b[0];
                                    var f = b[1] - a[1];
                                    var g = cc[1] - b[1];
                                    var h = b[2] - a[2];
                                    var i = cc[2] - b[2];
                                    // This is the sign of the turn, taken from one component of
                                    // the cross product. Planes where that component is zero fall
                                    // back to the next one.
                                    var j = (d * g) - (e * f);
                                    if (j == 0) j = (h * e) - (i * d);
                                    if (j == 0) j = (f * i) - (g * h);
                                    var ang = global::Geometry.GeometryMath.TriangleAngleDegrees(a[0], a[1], a[2], b[0], b[1], b[2], cc[0], cc[1], cc[2]);
                                    // A negative turn is measured the other way round, so the
                                    // smallest value always picks the tightest turn in one
                                    // rotational direction.
                                    double dtmpAng = j >= 0 ? ang : 360 - ang;
                                    // -> save smallest
                                    if (dtmpAng < minAngle)
                                    {
                                        minAngle = dtmpAng;
                                        thirdIndex = c;
                                    }
                                }
                            }

                            // if the third planes exists in the tree already, it the index of it is at least two indices smaller than the end (form a cycle)
                            // if a smaller index was chosen or no matches were found, terminate this tree
                            if (thirdIndex != 0)
                            {
                                if (idcs.Contains(thirdIndex))
                                {
                                    int cInd = idcs.IndexOf(thirdIndex);
                                    // The loop needs at least three vertices. Example: with path
                                    // [5, 8, 2, 9] and third vertex 8, the cycle is [8, 2, 9].
                                    if (cInd < idcs.Count - 2)
                                    {
                                        // -> create cycle and break
                                        cycle = new eaba.Cycle("cycle", idcs.GetRange(cInd, idcs.Count - cInd).ToArray());

                                    }
                                    else
                                    {
                                        // This loop condition compares j against cInd, while the
                                        // body always removes the current last element.
                                        for (int j = idcs.Count - 1; j >= cInd; j--)
                                        {
                                            rejects.Add(idcs[idcs.Count - 1]);
                                            idcs.RemoveAt(idcs.Count - 1);
                                        }
                                    }
                                }
                                else
                                {
                                    idcs.Add(thirdIndex);
                                }
                            }
                            else
                            {
                                rejects.Add(idcs[idcs.Count - 1]);
                                idcs.RemoveAt(idcs.Count - 1);
                            }
                        }
                    }

                    // Cycles with the same vertex set found from other edges or directions are
                    // kept only once.
                    if (cycle != null && !ContainsCycle(cycles, cycle))
                    {
                        cycles.Add(cycle);
                    }
                }
            }

            return cycles;
        }
    }
}
