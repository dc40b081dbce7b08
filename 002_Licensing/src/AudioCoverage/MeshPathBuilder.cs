using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using eaba;
using S4.Core;
using Geometry;

namespace Licensing
{
    internal static class MeshPathBuilder
    {
        private static readonly IDictionary<Mesh, List<GraphicsPath>> OutlineCache = new Dictionary<Mesh, List<GraphicsPath>> ();

        /// <summary>
        /// Creates the line segments from the point 1 and 2 of the mesh edges.
        /// </summary>
        /// <param name="mesh">Mesh</param>
        /// <returns>Point 1 and point 2 of each edge.</returns>
        public static List<Paths.Point3D> BuildWallNodes (Mesh mesh)
        {
            List<Paths.Point3D> nodes = new List<Paths.Point3D> ();
            if (mesh == null)
            {
                return nodes;
            }

            eaba.EdgeList edges = mesh.Edges;
            for (int i = 0; i < edges.Count; i++)
            {
                ItemLayer first = mesh.Points[System.Math.Abs (edges[i].Points[0]) - 1];
                ItemLayer second = mesh.Points[System.Math.Abs (edges[i].Points[1]) - 1];
                // The first loop emits every edge as a start/end pair with x = -y and z kept. The
                // second coordinate is mirrored by the sign of each end's id, so a negative id
                // flips it.
                nodes.Add (new Paths.Point3D (-first.Position[1], (edges[System.Math.Abs (i)].Points[0] > 0 ? 1 : -1) * first.Position[0], first.Position[2]));
                nodes.Add (new Paths.Point3D (-second.Position[1], (edges[System.Math.Abs (i)].Points[1] > 0 ? 1 : -1) * second.Position[0], second.Position[2]));
            }

            // Flagged edges are emitted a second time with the opposite sign on the second
            // coordinate, which gives the mirrored copy. The nodes list stays in pairs, which the
            // Build*Paths methods rely on.
            for (int i = 0; i < edges.Count; i++)
            {
                if (edges[i].IsMirrored)
                {
                    ItemLayer first = mesh.Points[System.Math.Abs (edges[i].Points[0]) - 1];
                    ItemLayer second = mesh.Points[System.Math.Abs (edges[i].Points[1]) - 1];
                    nodes.Add (new Paths.Point3D (-first.Position[1], (edges[System.Math.Abs (i)].Points[0] > 0 ? -1 : 1) * first.Position[0], first.Position[2]));
                    // Both ends take their mirror sign from end 0 here, unlike the first loop,
                    // which uses each end's own sign.
                    nodes.Add (new Paths.Point3D (-second.Position[1], (edges[System.Math.Abs (i)].Points[0] > 0 ? -1 : 1) * second.Position[0], second.Position[2]));
                }
            }

            return nodes;
        }

        /// <summary>
        /// Creates the graphic paths from the mesh edges.
        /// </summary>
        /// <param name="mesh">Mesh</param>
        /// <returns>Graphical paths</returns>
        public static List<GraphicsPath> BuildOutlinePaths (Mesh mesh)
        {
            List<GraphicsPath> paths = new List<GraphicsPath> ();
            if (mesh == null)
            {
                return paths;
            }

            List<Cycle> cycles = null;
            for (int i = 0; i < mesh.Cycles.Count; i++)
            {
                // The list is created lazily, so it stays null when the mesh has no stored cycles.
                // In that case the cycles are built from the edges with a 0.003 tolerance, which
                // also changes the mesh.
                if (cycles == null)
                {
                    cycles = new List<Cycle> ();
                }

                cycles.Add (mesh.Cycles[i]);
            }

            if (cycles == null)
            {
                cycles = BuildCycles (mesh, 0.003);
            }

            eaba.EdgeList remainingEdges = new eaba.EdgeList ();
            for (int i = 0; i < mesh.Edges.Count; i++)
            {
                Edge edge = mesh.Edges[i];
                // Working copies of the edges are made with unsigned point ids and the edge index
                // as the id, so the original edges are left as they are. These copies are matched
                // against the cycle point ids.
                remainingEdges.Add (new Edge (i.ToString (), System.Math.Abs (edge.Points[0]), System.Math.Abs (edge.Points[1])));
            }

            foreach (Cycle cycle in cycles)
            {
                /*Create a graphics path from the cycle segments*/
                GraphicsPath path = new GraphicsPath ();
                bool isBent = false;

                List<int> usedEdges = new List<int> ();
                // Length - 1 segments join consecutive cycle points. The segment from the last
                // point back to the first comes from CloseFigure, and its edge is collected
                // separately.
                for (int k = 0; k < cycle.Points.Length - 1; k++)
                {
                    AddSegment (mesh, cycle, k, path, ref isBent);
                    CollectSegmentEdges (remainingEdges, cycle, k, usedEdges);
                }

                CollectClosingEdges (remainingEdges, cycle, usedEdges);

                /*Close the graphics path and keep it*/
                AddClosedPath (path, isBent, paths, 0.003, usedEdges, remainingEdges);
            }

            /*Create a graphics path for remaining line elements*/
            AddRemainingEdges (mesh, remainingEdges, 0.003, paths);

            return paths;
        }

        /// <summary>
        /// Adds a segment of a cycle to the graphics path.
        /// </summary>
        /// <param name="mesh">Mesh</param>
        /// <param name="cycle">Cycle</param>
        /// <param name="index">Index of the point 1 of the point pair that draw the segment</param>
        /// <param name="path">Graphics path</param>
        /// <param name="isBent">Set when the path turns by more than a straight line</param>
        private static void AddSegment (Mesh mesh, Cycle cycle, int index, GraphicsPath path, ref bool isBent)
        {
            float x1 = (float)-mesh.Points[System.Math.Abs (cycle.Points[index]) - 1].Position[1];
            float y1 = (float)mesh.Points[System.Math.Abs (cycle.Points[index]) - 1].Position[2];
            float x2 = (float)-mesh.Points[System.Math.Abs (cycle.Points[index + 1]) - 1].Position[1];
            float y2 = (float)mesh.Points[System.Math.Abs (cycle.Points[index + 1]) - 1].Position[2];

            /*Draw segment*/
            path.AddLine (x1, y1, x2, y2);

            int count = path.PointCount;
            // A turn can only be measured once there are three path points, so the first segment
            // never marks a bend.
            if (count <= 2)
            {
                return;
            }

            double angle = global::Geometry.GeometryMath.TriangleAngleDegrees (
                path.PathPoints[count - 3].X, path.PathPoints[count - 3].Y, 0d,
                path.PathPoints[count - 2].X, path.PathPoints[count - 2].Y, 0d,
                path.PathPoints[count - 1].X, path.PathPoints[count - 1].Y, 0d);

            // A path counts as bent once any turn is more than 0.01 rad away from both 0 and pi.
            // Only collinear back-and-forth paths stay unbent and are dropped.
            if (!isBent && System.Math.Abs (angle) > 0.01 && System.Math.Abs (angle - System.Math.PI) > 0.01)
            {
                isBent = true;
            }
        }

        /// <summary>
        /// Collects the indices of the edges that match a segment of a cycle.
        /// </summary>
        /// <param name="edges">Edges</param>
        /// <param name="cycle">Cycle</param>
        /// <param name="index">Index of the point 1 of the point pair that draw the segment</param>
        /// <param name="usedEdges">Indices of the matching edges</param>
        private static void CollectSegmentEdges (eaba.EdgeList edges, Cycle cycle, int index, List<int> usedEdges)
        {
            for (int i = 0; i < edges.Count; i++)
            {
                // The match is on exact signed ids in either direction, so an edge stored with an
                // opposite-sign id will not match.
                if ((cycle.Points[index] == edges[i].Points[0] && cycle.Points[index + 1] == edges[i].Points[1]) ||
                    (cycle.Points[index] == edges[i].Points[1] && cycle.Points[index + 1] == edges[i].Points[0]))
                {
                    if (!usedEdges.Contains (i))
                    {
                        usedEdges.Add (i);
                    }
                }
            }
        }

        /// <summary>
        /// Collects the indices of the edges that join the first and last point of a cycle.
        /// </summary>
        /// <param name="edges">Edges</param>
        /// <param name="cycle">Cycle</param>
        /// <param name="usedEdges">Indices of the matching edges</param>
        private static void CollectClosingEdges (eaba.EdgeList edges, Cycle cycle, List<int> usedEdges)
        {
            for (int i = 0; i < edges.Count; i++)
            {
                if ((cycle.Points[0] == edges[i].Points[0] && cycle.Points[cycle.Points.Length - 1] == edges[i].Points[1]) ||
                    (cycle.Points[0] == edges[i].Points[1] && cycle.Points[cycle.Points.Length - 1] == edges[i].Points[0]))
                {
                    if (!usedEdges.Contains (i))
                    {
                        usedEdges.Add (i);
                    }
                }
            }
        }

        /// <summary>
        /// Closes the graphics path and adds it to the list if it is bent and not already there.
        /// </summary>
        /// <param name="path">Graphic path</param>
        /// <param name="isBent">Whether the path is bent</param>
        /// <param name="paths">List of graphics paths to which graphics paths are added</param>
        /// <param name="tolerance">Maximum allowed distance for two graphics paths to match each other</param>
        /// <param name="usedEdges">Indices of the edges that are removed once the path is added</param>
        /// <param name="remainingEdges">Edges from which the used edges are removed</param>
        private static void AddClosedPath (GraphicsPath path, bool isBent, List<GraphicsPath> paths, double tolerance, List<int> usedEdges, eaba.EdgeList remainingEdges)
        {
            path.CloseFigure ();

            // An unbent cycle is closed but not kept, and its edges stay in the remaining list.
            // They can then be drawn later as separate lines.
            if (!isBent)
            {
                return;
            }

            // A duplicate within tolerance is skipped. Its edges are not removed, so they still go
            // through the remaining-edge step.
            if (paths.Any (other => FaceLoopBuilder.PathsMatch (path, other, tolerance)))
            {
                return;
            }

            paths.Add (path);

            // Indices are removed from the highest down so each removal leaves the smaller indices
            // still valid. The list was built without duplicates, so no index is removed twice.
            usedEdges.Sort ();
            usedEdges.Reverse ();
            foreach (int edgeIndex in usedEdges)
            {
                remainingEdges.RemoveAt (edgeIndex);
            }
        }

        /// <summary>
        /// Adds the edges that are not part of a graphic path to the graphic path list.
        /// </summary>
        /// <param name="mesh">Mesh</param>
        /// <param name="edges">Edges that are not part of a closed path</param>
        /// <param name="tolerance">Maximum allowed distance for two graphics paths to match each other</param>
        /// <param name="paths">List to which the remaining graphic paths are added</param>
        private static void AddRemainingEdges (Mesh mesh, eaba.EdgeList edges, double tolerance, List<GraphicsPath> paths)
        {
            for (int i = 0; i < edges.Count; i++)
            {
                float x1 = (float)-mesh.Points[System.Math.Abs (edges[i].Points[0]) - 1].Position[1];
                float y1 = (float)mesh.Points[System.Math.Abs (edges[i].Points[0]) - 1].Position[2];
                float x2 = (float)-mesh.Points[System.Math.Abs (edges[i].Points[1]) - 1].Position[1];
                float y2 = (float)mesh.Points[System.Math.Abs (edges[i].Points[1]) - 1].Position[2];

                /*If point 1 and point 2 of the current edge do not match, draw a line to connect these points*/
                if (System.Math.Abs (x1 - x2) > tolerance || System.Math.Abs (y1 - y2) > tolerance)
                {
                    GraphicsPath line = new GraphicsPath ();
                    line.AddLine (x1, y1, x2, y2);

                    // A line that already matches a kept path within tolerance is not added again.
                    if (paths.Any (other => FaceLoopBuilder.PathsMatch (line, other, tolerance)))
                    {
                        continue;
                    }

                    paths.Add (line);
                }
            }
        }

        /// <summary>
        /// Rotates the given line element point pairs and projects them into a graphics path.
        /// </summary>
        /// <param name="points">Point pairs of the line elements</param>
        /// <param name="origin">Observation point</param>
        public static IEnumerable<GraphicsPath> BuildTransformedSegments (List<Paths.Point3D> points, Paths.Point3D origin, double zAngle, double yAngle, double xAngle,
            double projectionRight, double projectionLeft, Angle2 projectionAngle)
        {
            List<GraphicsPath> paths = new List<GraphicsPath> ();
            GraphicsPath combined = new GraphicsPath ();

            Paths.Rotation xRotation = new Paths.Rotation (new Paths.Vector3 (1, 0, 0), xAngle);
            // The y axis points along -Y, so a positive yAngle turns the opposite way to a
            // right-handed +Y rotation.
            Paths.Rotation yRotation = new Paths.Rotation (new Paths.Vector3 (0, -1, 0), yAngle);
            Paths.Rotation zRotation = new Paths.Rotation (new Paths.Vector3 (0, 0, 1), zAngle);

            // The x rotation is combined with y first and then with z. Because the order matters,
            // changing it changes the view.
            Paths.Rotation rotation = Paths.Rotation.Multiply (Paths.Rotation.Multiply (xRotation, yRotation), zRotation);

            // The points are read as consecutive start/end pairs. With an odd count, the last
            // point is ignored.
            for (int i = 0; i < points.Count - 1; i += 2)
            {
                Paths.Vector3 start = new Paths.Vector3 (points[i].X, points[i].Y, points[i].Z);
                Paths.Vector3 end = new Paths.Vector3 (points[i + 1].X, points[i + 1].Y, points[i + 1].Z);

                Paths.Vector3 rotatedStart = rotation.Offset (start);
                Paths.Vector3 rotatedEnd = rotation.Offset (end);

                PointF startPoint = Geometry.ProjectPointOnAxis (origin.X + rotatedStart.X, origin.Y + rotatedStart.Y, origin.Z + rotatedStart.Z, projectionRight, projectionLeft, projectionAngle);
                PointF endPoint = Geometry.ProjectPointOnAxis (origin.X + rotatedEnd.X, origin.Y + rotatedEnd.Y, origin.Z + rotatedEnd.Z, projectionRight, projectionLeft, projectionAngle);

                GraphicsPath segment = new GraphicsPath ();
                segment.AddLine (startPoint, endPoint);

                // Each segment is added unconnected, so separate edges are not joined by extra
                // lines. Only one combined path is returned.
                combined.AddPath (segment, false);
            }

            paths.Add (combined);

            return paths;
        }

        /// <summary>
        /// Offsets and rotates the given line element point pairs and projects them into a graphics path.
        /// </summary>
        /// <param name="points">Point pairs of the line elements</param>
        /// <param name="origin">Origin</param>
        /// <param name="tiltAngle">Tilt angle</param>
        /// <param name="yawAngle">Yaw angle</param>
        /// <param name="offset">Offset</param>
        /// <param name="splitAngle">Split angle</param>
        /// <param name="viewAngle">Viewing direction angle</param>
        public static List<GraphicsPath> BuildOffsetPaths (List<Paths.Point3D> points, s3.Point3D origin, Angle2 tiltAngle, Angle2 yawAngle, Paths.Point3D offset,
            Angle2 splitAngle, Angle2 viewAngle, double projectionRight, double projectionLeft, Angle2 projectionAngle)
        {
            List<GraphicsPath> paths = new List<GraphicsPath> ();

            GraphicsPath combined = new GraphicsPath ();

            for (int i = 0; i < points.Count - 1; i += 2)
            {
                Paths.Point3D start = Geometry.TransformOffset (points[i], Angle2.Zero, yawAngle);
                Paths.Point3D end = Geometry.TransformOffset (points[i + 1], Angle2.Zero, yawAngle);

                // The origin is applied in the same swapped form as the outline: its second
                // component is subtracted from x, and its first is added to y.
                double[] movedStart = Geometry.TransformOffsetValues (start.X - origin[1], start.Y + origin[0], start.Z + origin[2], Angle2.Zero, viewAngle);
                double[] movedEnd = Geometry.TransformOffsetValues (end.X - origin[1], end.Y + origin[0], end.Z + origin[2], Angle2.Zero, viewAngle);

                // Only x and y are rotated by the split angle. z is taken from the moved point
                // without rotation.
                double[] rotatedStart = Geometry.RotateVector (movedStart[0], movedStart[1], splitAngle);
                double[] rotatedEnd = Geometry.RotateVector (movedEnd[0], movedEnd[1], splitAngle);

                PointF startPoint = Geometry.ProjectPointOnAxis (offset.X + rotatedStart[0], offset.Y + rotatedStart[1], offset.Z + movedStart[2], projectionRight, projectionLeft, projectionAngle);
                PointF endPoint = Geometry.ProjectPointOnAxis (offset.X + rotatedEnd[0], offset.Y + rotatedEnd[1], offset.Z + movedEnd[2], projectionRight, projectionLeft, projectionAngle);

                GraphicsPath segment = new GraphicsPath ();
                segment.AddLine (startPoint, endPoint);

                combined.AddPath (segment, false);
            }

            paths.Add (combined);

            return paths;
        }

        /// <summary>
        /// Rotates and translates the given line element point pairs and projects them into a graphics path.
        /// </summary>
        /// <param name="points">Point pairs of the line elements</param>
        /// <param name="origin">Origin</param>
        /// <param name="rotation">Rotation in the plane</param>
        /// <param name="offsetAngle">Angle applied to each point first</param>
        public static List<GraphicsPath> BuildTranslatedPaths (List<Paths.Point3D> points, Paths.Point3D origin, Angle2 rotation, Angle2 offsetAngle, double projectionRight, double projectionLeft,
            Angle2 projectionAngle)
        {
            List<GraphicsPath> paths = new List<GraphicsPath> ();
            GraphicsPath combined = new GraphicsPath ();

            for (int i = 0; i < points.Count - 1; i += 2)
            {
                Paths.Point3D start = Geometry.TransformOffset (points[i], Angle2.Zero, offsetAngle);
                Paths.Point3D end = Geometry.TransformOffset (points[i + 1], Angle2.Zero, offsetAngle);

                double[] rotatedStart = Geometry.RotateVector (start.X, start.Y, rotation);
                double[] rotatedEnd = Geometry.RotateVector (end.X, end.Y, rotation);

                // Height comes from the offset-rotated point, not from the in-plane rotation.
                PointF startPoint = Geometry.ProjectPointOnAxis (origin.X + rotatedStart[0], origin.Y + rotatedStart[1], origin.Z + start.Z, projectionRight, projectionLeft, projectionAngle);
                PointF endPoint = Geometry.ProjectPointOnAxis (origin.X + rotatedEnd[0], origin.Y + rotatedEnd[1], origin.Z + end.Z, projectionRight, projectionLeft, projectionAngle);

                GraphicsPath segment = new GraphicsPath ();
                segment.AddLine (startPoint, endPoint);

                combined.AddPath (segment, false);
            }

            paths.Add (combined);

            return paths;
        }

        /// <summary>
        /// Gets the outline paths of the mesh, moved and rotated
        /// </summary>
        /// <param name="mesh">Current mesh</param>
        /// <param name="environment">Environment</param>
        /// <param name="tilt">Tilt</param>
        public static List<GraphicsPath> GetTransformedOutline (Mesh mesh, s3.Point3D environment, Angle2 tilt)
        {
            List<GraphicsPath> paths = new List<GraphicsPath> ();

            Matrix transform = new Matrix ();
            // The translation runs before the rotation, matching the x = -y, y = z projection used
            // by the outline paths.
            transform.Translate (-(float)environment[1], (float)environment[2]);
            transform.Rotate ((float)tilt.Degrees);

            // The outline is built once per mesh instance and reused. If the mesh changes later,
            // the cached outline no longer matches it.
            if (!OutlineCache.ContainsKey (mesh))
            {
                OutlineCache.Add (mesh, BuildOutlinePaths (mesh));
            }

            // Cached paths are cloned before transforming, so the cache keeps its untransformed
            // outlines.
            foreach (GraphicsPath path in OutlineCache[mesh].Select (cached => cached.Clone () as GraphicsPath))
            {
                path.Transform (transform);
                paths.Add (path);
            }

            return paths;
        }

        /// <summary>
        /// Creates cycles using the mesh edges
        /// </summary>
        /// <param name="mesh">Mesh</param>
        /// <param name="tolerance">Maximum allowed distance for two points to match each other</param>
        private static List<Cycle> BuildCycles (Mesh mesh, double tolerance)
        {
            /*Merge close points first*/
            int[] pointMap = new int[mesh.Points.Count];
            for (int i = 0; i < pointMap.Length; i++)
            {
                pointMap[i] = i;
            }

            MergeClosePoints (mesh, tolerance, pointMap);

            /*Remove extra points*/
            List<int> degenerateEdges = RemapEdgePoints (mesh, pointMap);
            // The indices are collected in ascending order and reversed so that removing one edge
            // does not shift the indices of edges still to be removed.
            degenerateEdges.Reverse ();
            foreach (int edgeIndex in degenerateEdges)
            {
                // This changes the mesh itself. The mesh passed to BuildCycles keeps the merged
                // point ids and loses its degenerate edges after the call.
                mesh.Edges.RemoveAt (edgeIndex);   /*Removes the segments that are started and ended by the same point*/
            }

            /*Group edges*/
            List<FaceLoopBuilder> builders = new List<FaceLoopBuilder> ();
            for (int i = 0; i < mesh.Points.Count; i++)
            {
                GroupEdgesAtPoint (mesh, tolerance, i, builders);
            }

            /*Create final cycles*/
            List<Cycle> cycles = new List<Cycle> ();
            foreach (FaceLoopBuilder builder in builders)
            {
                cycles.AddRange (builder.FindCycles ());
            }

            return cycles;
        }

        /// <summary>
        /// Groups the edges that meet at a point
        /// </summary>
        /// <param name="mesh">Mesh</param>
        /// <param name="tolerance">Maximum allowed distance for two points to match each other</param>
        /// <param name="pointIndex">Current index of the point</param>
        /// <param name="builders">Loop builders</param>
        private static void GroupEdgesAtPoint (Mesh mesh, double tolerance, int pointIndex, List<FaceLoopBuilder> builders)
        {
            // A point whose flag is set is handled under both its positive and its negated id, so
            // mirrored edges around it are grouped as well.
            int[] pointIds = mesh.Points[pointIndex].IsMirrored ? new int[] { pointIndex + 1, -pointIndex - 1 } : new int[] { pointIndex + 1 };

            foreach (int pointId in pointIds)
            {
                /*Find all edges containing the point*/
                List<Edge> edges = new List<Edge> ();
                for (int i = 0; i < mesh.Edges.Count; i++)
                {
                    if (mesh.Edges[i].Points[0] == pointId || mesh.Edges[i].Points[1] == pointId)
                    {
                        edges.Add (new Edge (mesh.Edges[i].Name, mesh.Edges[i].Points[0], mesh.Edges[i].Points[1]));
                    } else
                    {
                        if (mesh.Edges[i].IsMirrored)
                        {
                            if (mesh.Edges[i].Points[0] == -pointId || mesh.Edges[i].Points[1] == -pointId)
                            {
                                // The mirrored copy takes a "-" prefix on its id and has both ends
                                // negated. This keeps it apart from the original edge when the
                                // builders compare edges.
                                edges.Add (new Edge ("-" + mesh.Edges[i].Name, -mesh.Edges[i].Points[0], -mesh.Edges[i].Points[1]));
                            }
                        }
                    }
                }
                GroupEdgePairs (mesh, tolerance, builders, edges);
            }
        }

        /// <summary>
        /// Adds the pairs of edges to the loop builders
        /// </summary>
        /// <param name="mesh">Mesh</param>
        /// <param name="tolerance">Maximum allowed distance for two edges to match each other</param>
        /// <param name="builders">Loop builders</param>
        /// <param name="edges">Edge list</param>
        private static void GroupEdgePairs (Mesh mesh, double tolerance, List<FaceLoopBuilder> builders, List<Edge> edges)
        {
            for (int i = 0; i < edges.Count; i++)
            {
                for (int j = i + 1; j < edges.Count; j++)
                {
                    // Only edge pairs that the builder accepts as a non-degenerate triangle can
                    // start or extend a loop group.
                    if (!FaceLoopBuilder.IsNonDegenerateTriangle (mesh, edges[i], edges[j]))
                    {
                        continue;
                    }

                    bool added = false;
                    // Only the first overlapping builder receives the pair, because of the break.
                    // When no builder overlaps, a new group is started, so each pair ends up in
                    // exactly one builder.
                    foreach (FaceLoopBuilder builder in builders.Where (other => other.AreOverlappingEdges (edges[i], edges[j], tolerance)))
                    {
                        builder.AddEdgeIfAbsent (edges[i]);
                        builder.AddEdgeIfAbsent (edges[j]);
                        added = true;
                        break;
                    }

                    if (!added)
                    {
                        builders.Add (new FaceLoopBuilder (mesh, edges[i], edges[j]));
                    }
                }
            }
        }

        /// <summary>
        /// Maps the edge points to the merged points
        /// </summary>
        /// <param name="mesh">Mesh</param>
        /// <param name="pointMap">Merged index of each point</param>
        /// <returns>Indices of the edges that start and end at the same point</returns>
        private static List<int> RemapEdgePoints (Mesh mesh, int[] pointMap)
        {
            List<int> degenerateEdges = new List<int> ();

            for (int i = 0; i < mesh.Edges.Count; i++)
            {
                // Point ids are 1-based and signed: the sign is kept and only the magnitude is
                // remapped, so -5 with pointMap[4] = 2 becomes -3. An edge whose two ends land on
                // the same merged id is reported as degenerate.
                mesh.Edges[i].Points[0] = System.Math.Sign (mesh.Edges[i].Points[0]) * (pointMap[System.Math.Abs (mesh.Edges[i].Points[0]) - 1] + 1);
                mesh.Edges[i].Points[1] = System.Math.Sign (mesh.Edges[i].Points[1]) * (pointMap[System.Math.Abs (mesh.Edges[i].Points[1]) - 1] + 1);
                if (mesh.Edges[i].Points[0] == mesh.Edges[i].Points[1])
                {
                    degenerateEdges.Add (i);
                }
            }

            return degenerateEdges;
        }

        /// <summary>
        /// Merges the points that lie close to each other
        /// </summary>
        /// <param name="mesh">Mesh</param>
        /// <param name="tolerance">Threshold distance between a point and another one to be considered as a single point</param>
        /// <param name="pointMap">Merged index of each point</param>
        private static void MergeClosePoints (Mesh mesh, double tolerance, int[] pointMap)
        {
            for (int i = 0; i < mesh.Points.Count; i++)
            {
                for (int j = i + 1; j < mesh.Points.Count; j++)
                {
                    // Each later point is compared with the representative of point i, not with
                    // point i itself. A point can therefore be remapped more than once, and the
                    // last close representative wins. For example, with points 0, 1 and 2 all
                    // within tolerance, pointMap ends as {0, 0, 0}.
                    if (Geometry.Distance (new Paths.Point3D (mesh.Points[pointMap[i]].Position[0], mesh.Points[pointMap[i]].Position[1], mesh.Points[pointMap[i]].Position[2]),
                        new Paths.Point3D (mesh.Points[j].Position[0], mesh.Points[j].Position[1], mesh.Points[j].Position[2])) < tolerance)
                    {
                        pointMap[j] = pointMap[i];
                    }
                }
            }
        }
    }
}
