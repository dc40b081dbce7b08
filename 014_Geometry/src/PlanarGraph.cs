/*
 * Turns a collection of 2D line segments into closed polygons by building a planar graph of nodes
 * and edges. The constructor runs a fixed pipeline: it snaps segment ends into shared nodes,
 * splits edges at crossings and at nodes lying near them, merges close nodes, removes repeated
 * edges and prunes dangling ones. It then repeatedly traces the largest-area loop, records it as a
 * polygon and deletes its edges. Node and Edge keep each other's edge sets in step, while each
 * step updates the graph's own vertices and connections sets separately. If fewer than three nodes
 * survive pruning, each input segment is returned as its own degenerate polygon instead.
 */
namespace Geometry
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// All work happens in the constructor; GetEntries only hands back the stored result.
    /// </summary>
    public class PlanarGraph : IEntryProvider
    {
        /// <summary>
        /// A fixed seed makes the random edge choices during loop tracing repeat identically for
        /// the same input.
        /// </summary>
        private readonly Random random;
        private readonly double mergeDistance;
        /// <summary>
        /// Every "closer than merge distance" test compares squared lengths against this value, so
        /// no square roots are taken.
        /// </summary>
        private readonly double mergeDistanceSquared;
        /// <summary>
        /// Edge.Disconnect only updates the two end nodes, so every caller that disconnects an edge
        /// also removes it from connections itself.
        /// </summary>
        private readonly HashSet<Node> vertices;
        private readonly HashSet<Edge> connections;
        private readonly IEnumerable<Polygon> resultBoundaries;
        private bool isOriginalResult;

        public PlanarGraph(IEnumerable<LineSegment2D> extractedResultLines, double averageVerticalElementDimension)
        {
            random = new Random(70);
            vertices = new HashSet<Node>();
            connections = new HashSet<Edge>();
            // UsedRandom starts true and Next sets it false, so after construction it reads false
            // once any random pick was made while tracing.
            this.UsedRandom = true;
            // Both merge fields must be set before InitializeVerticesConnections, because
            // TryInitializeVertex and the segment length filter read them.
            this.mergeDistance = averageVerticalElementDimension;
            this.mergeDistanceSquared = Math.Pow(averageVerticalElementDimension, 2);
            this.InitializeVerticesConnections(extractedResultLines);
            this.MergeLocalConnectionsToVertices(averageVerticalElementDimension);
            // Merging can leave two edges joining the same pair of nodes, so repeated edges are
            // removed before dead ends are pruned.
            this.SplitMultiLinkedConnections();
            this.RemoveDeadEndIsolatedConnections();
            // Example: three segments forming a triangle keep three nodes and go on to tracing,
            // while a lone segment leaves two degree-1 ends, both are pruned, and the fallback
            // runs.
            if (this.vertices.Count < 3)
            {
                // The fallback uses every input line, including the short ones skipped when the
                // graph was built.
                this.resultBoundaries = OriginalBoundaryResult(extractedResultLines);
            }
            else
            {
                this.resultBoundaries = this.TransformBoundariesForEachWrapAround();
            }
        }

        public bool UsedRandom { get => this.isOriginalResult; private set => this.isOriginalResult = value; }

        /// <summary>
        /// Builds one three-point polygon Start, End, Start for each segment, in input order; empty
        /// input gives an empty list.
        /// </summary>
        private static IEnumerable<Polygon> OriginalBoundaryResult(IEnumerable<LineSegment2D> extractedResultLines)
        {
            IList<Polygon> result = new List<Polygon>();
            foreach (LineSegment2D extractedResultLine in extractedResultLines)
            {
                result.Add(new Polygon(new[] { extractedResultLine.Start, extractedResultLine.End, extractedResultLine.Start }));
            }

            return result;
        }

        public IEnumerable<Polygon> GetEntries() => this.resultBoundaries;

        /// <summary>
        /// Handed to every Node as its random source; clears UsedRandom, then draws a value in [0,
        /// max).
        /// </summary>
        private int Next(int max)
        {
            this.UsedRandom = false;
            return this.random.Next(max);
        }

        /// <summary>
        /// Greedy pairwise clustering in list order: any later node closer than the merge distance
        /// is mapped onto an earlier one. Afterwards each mapped node's edges are moved to its
        /// target or dropped, and the node is removed.
        /// </summary>
        private void MergeLocalConnectionsToVertices(double averageVerticalElementDimension)
        {
            Dictionary<Node, Node> replacementVertices = new Dictionary<Node, Node>();
            // The indexed pair loop runs over a snapshot because this.vertices is changed below.
            List<Node> loopTolerantVertices = new List<Node>(this.vertices);
            double mergeDist = averageVerticalElementDimension * averageVerticalElementDimension;
            for (int i = 0; i < loopTolerantVertices.Count - 1; i++)
            {
                // A node already mapped away is never used as a target, and a target is never
                // mapped later, so no mapping chains form.
                if (replacementVertices.ContainsKey(loopTolerantVertices[i]))
                {
                    continue;
                }

                for (int j = i + 1; j < loopTolerantVertices.Count; j++)
                {
                    if (replacementVertices.ContainsKey(loopTolerantVertices[j]))
                    {
                        continue;
                    }

                    // Example: with merge distance 1, nodes at (0,0) and (0.5,0.5) are 0.5 apart
                    // squared, below 1, so the later one maps to the earlier.
                    if ((loopTolerantVertices[i].Position - loopTolerantVertices[j].Position).LengthSquared < mergeDist)
                    {
                        replacementVertices.Add(loopTolerantVertices[j], loopTolerantVertices[i]);
                    }
                }
            }

            foreach (KeyValuePair<Node, Node> kvp in replacementVertices)
            {
                // Copied first because Disconnect and ReplaceEndpoint change kvp.Key.Edges while
                // it would be enumerated.
                List<Edge> connectionsToVertex = new List<Edge>(kvp.Key.Edges);
                foreach (Edge connection in connectionsToVertex)
                {
                    // An edge already joining the node to its target would end up with both ends
                    // equal, which ReplaceEndpoint throws on, so it is dropped instead.
                    if (connection.Ends.Contains(kvp.Value))
                    {
                        connection.Disconnect();
                        this.connections.Remove(connection);
                    }
                    else
                    {
                        // Re-pointing can create a second edge between the same two nodes;
                        // SplitMultiLinkedConnections removes those.
                        connection.ReplaceEndpoint(kvp.Key, kvp.Value);
                    }
                }

                this.vertices.Remove(kvp.Key);
            }
        }

        /// <summary>
        /// Removes at most one edge from startVertex to endVertex and does nothing if none exists;
        /// returning at once also stops enumerating startVertex.Edges right after it changed.
        /// </summary>
        private void RemoveConnectionBetweenVertices(Node startVertex, Node endVertex)
        {
            foreach (Edge potentialConnection in startVertex.Edges)
            {
                Edge foundConnection = potentialConnection;
                if (foundConnection.GetOtherEnd(startVertex) == endVertex)
                {
                    foundConnection.Disconnect();
                    this.connections.Remove(foundConnection);
                    return;
                }
            }
        }

        /// <summary>
        /// Peels loops one at a time: each round records the largest-area loop, deletes the edges
        /// along it and prunes what was left dangling. It stops when fewer than three nodes remain
        /// or the next loop has fewer than three entries. The first loop is recorded unchecked,
        /// since the constructor only calls this with at least three nodes.
        /// </summary>
        private IEnumerable<Polygon> TransformBoundariesForEachWrapAround()
        {
            List<Polygon> result = new List<Polygon>();
            List<Node> loop = this.ExtractLoopVertices();
            result.Add(new Polygon(loop.ConvertAll(v => v.Position)));
            do
            {
                for (int i = 0; i < loop.Count; i++)
                {
                    Node startVertex = loop[i];
                    // A traced loop ends with its start node, so the modulo pair from the last
                    // entry back to the first closes the loop.
                    Node endVertex = loop[(i + 1) % loop.Count];
                    this.RemoveConnectionBetweenVertices(startVertex: startVertex, endVertex: endVertex);
                }

                // Deleting a loop's edges leaves nodes of degree 0 or 1, which are cleared before
                // the next extraction so it starts from what remains of the cycles.
                this.RemoveDeadEndIsolatedConnections();
                if (this.vertices.Count < 3)
                {
                    break;
                }

                loop = this.ExtractLoopVertices();
                if (loop.Count < 3)
                {
                    break;
                }

                result.Add(new Polygon(loop.ConvertAll(v => v.Position)));
            }
            while (true);

            return result;
        }

        /// <summary>
        /// Sums cross products of consecutive positions taken relative to the centroid (the
        /// shoelace formula), halves the absolute value, and scales it by 0.99999999 raised to the
        /// entry count. With equal raw area, the longer list scores slightly lower: area 10 with 4
        /// entries gives about 9.9999996.
        /// </summary>
        private double ComputeLoopArea(List<Node> loopVertices)
        {
            Vector2 center = this.FindLoopCenter(loopVertices);
            double signedTriangleArea = 0;
            for (int i = 0; i < loopVertices.Count; i++)
            {
                int next = (i + 1) % loopVertices.Count;
                Vector2 left = loopVertices[i].Position - center;
                Vector2 right = loopVertices[next].Position - center;
                signedTriangleArea += (left.X * right.Y) - (left.Y * right.X);
            }

            return Math.Abs(signedTriangleArea * 0.5 * Math.Pow(0.99999999, loopVertices.Count));
        }

        /// <summary>
        /// Averages the positions; callers pass at least one node, so n is never zero.
        /// </summary>
        private Vector2 FindLoopCenter(IEnumerable<Node> loopVertices)
        {
            Vector2 center = Vector2.Zero();
            double n = 0;
            foreach (Node v in loopVertices)
            {
                n++;
                center += v.Position;
            }

            return center * (1.0 / n);
        }

        /// <summary>
        /// Tries four starts: a node with the largest X, smallest X, largest Y and smallest Y, each
        /// paired with the outward axis direction as its reference. It walks one loop from each
        /// start and returns the walk with the largest ComputeLoopArea. Ties keep the earlier start
        /// because the comparison is strict.
        /// </summary>
        private List<Node> ExtractLoopVertices()
        {
            List<Node> result;
            List<Node> startVertices;
            List<Vector2> direction;
            double largestArea;
            int j;
            Node firstVertex;
            Vector2 direction1;
            Node vertex;
            Edge connection;
            Dictionary<Node, int> visits;
            List<Node> loopPermutation;
            double loopArea;
            ExtremeFilter extremeFilter;
            extremeFilter = new ExtremeFilter();
            startVertices = new List<Node>();
            direction = new List<Vector2>();
            // Exact equality is reliable here because Max reads the same stored doubles that the
            // filter compares; among ties, First takes whichever node the set enumerates first.
            extremeFilter.MaxX = this.vertices.Max(v => v.Position.X);
            startVertices.Add(this.vertices.First(extremeFilter.MatchesMaxX));
            direction.Add(new Vector2(1.0, 0));
            extremeFilter.MinX = this.vertices.Min(v => v.Position.X);
            startVertices.Add(this.vertices.First(extremeFilter.MatchesMinX));
            direction.Add(new Vector2(-1.0, 0));
            extremeFilter.MaxY = this.vertices.Max(v => v.Position.Y);
            startVertices.Add(this.vertices.First(extremeFilter.MatchesMaxY));
            direction.Add(new Vector2(0, 1.0));
            extremeFilter.MinY = this.vertices.Min(v => v.Position.Y);
            startVertices.Add(this.vertices.First(extremeFilter.MatchesMinY));
            direction.Add(new Vector2(0, -1.0));
            result = new List<Node>();
            // Below any possible area, so the first walk is always kept at least.
            largestArea = -1.0;
            j = 0;
            while (j < 4)
            {
                firstVertex = startVertices[j];
                direction1 = direction[j];
                vertex = firstVertex;
                // The first edge is chosen by its angle from the outward axis direction.
                connection = firstVertex.FindNextEdge(direction1);
                // Visit counts are kept per walk and restarted for each of the four starts.
                visits = new Dictionary<Node, int>();
                loopPermutation = new List<Node>();
                do
                {
                    // The walk first crosses the edge and then chooses the next edge at the
                    // arrival node, so TraceFace sees the counts before this arrival is added.
                    vertex = connection.GetOtherEnd(vertex);
                    connection = vertex.TraceFace(connection, visits);
                    if (visits.ContainsKey(vertex))
                    {
                        visits[vertex]++;
                    }
                    else
                    {
                        visits.Add(vertex, 1);
                    }

                    // The walk stops on returning to the start, so the start node is the last
                    // entry of the list, not the first.
                    loopPermutation.Add(vertex);
                }
                while (vertex != firstVertex);

                loopArea = this.ComputeLoopArea(loopPermutation);
                if (loopArea > largestArea)
                {
                    result = loopPermutation;
                    largestArea = loopArea;
                }

                j++;
            }

            return result;
        }

        /// <summary>
        /// Removes nodes with no edges, and nodes with exactly one edge together with that edge,
        /// until a full pass removes nothing. Example: in a chain A-B-C where C lies on a cycle,
        /// removing A leaves B with one edge, so B goes in the same pass if visited later, or else
        /// in the next. Removals are collected first because this.vertices is being enumerated.
        /// </summary>
        private void RemoveDeadEndIsolatedConnections()
        {
            bool isStable = false;
            while (!isStable)
            {
                List<Node> removedVertices = new List<Node>();
                foreach (Node v in this.vertices)
                {
                    if (v.Edges.Count == 0)
                    {
                        removedVertices.Add(v);
                        continue;
                    }

                    if (v.Edges.Count != 1)
                    {
                        continue;
                    }

                    // Only the edge is disconnected now; the node leaves the set after enumeration
                    // ends.
                    removedVertices.Add(v);
                    Edge c = v.Edges.First();
                    c.Disconnect();
                    this.connections.Remove(c);
                }

                if (removedVertices.Count == 0)
                {
                    isStable = true;
                }

                foreach (Node v in removedVertices)
                {
                    this.vertices.Remove(v);
                }
            }
        }

        /// <summary>
        /// For each node, keeps the first edge to each neighbour and disconnects the rest. This
        /// also updates the neighbour's set, so the pair is already single when that neighbour is
        /// visited.
        /// </summary>
        private void SplitMultiLinkedConnections()
        {
            foreach (Node v in this.vertices)
            {
                HashSet<Node> connectedTo = new HashSet<Node>();
                List<Edge> duplicateConnections = new List<Edge>();
                foreach (Edge c in v.Edges)
                {
                    // Duplicates are only collected here, since disconnecting inside this loop
                    // would change v.Edges while it is enumerated.
                    if (connectedTo.Contains(c.GetOtherEnd(v)))
                    {
                        duplicateConnections.Add(c);
                        continue;
                    }

                    connectedTo.Add(c.GetOtherEnd(v));
                }

                foreach (Edge c in duplicateConnections)
                {
                    c.Disconnect();
                    this.connections.Remove(c);
                }
            }
        }

        /// <summary>
        /// Creates edges from the segments, splits them at pairwise crossings, then splits again at
        /// nodes lying close to an edge's interior.
        /// </summary>
        private void InitializeVerticesConnections(IEnumerable<LineSegment2D> boundaries)
        {
            Dictionary<LineSegment2D, Edge> originalBoundarySerialized = new Dictionary<LineSegment2D, Edge>();
            Dictionary<Edge, List<Node>> connectionProximityVertices = new Dictionary<Edge, List<Node>>();
            List<LineSegment2D> vertexTriplets = new List<LineSegment2D>();
            this.InitializeMultiResultBoundaries(boundaries, vertexTriplets, originalBoundarySerialized, connectionProximityVertices);
            this.InitializeProximityVertices(vertexTriplets, connectionProximityVertices, originalBoundarySerialized);
            this.RemoveProximityVertices(connectionProximityVertices);
            // Cleared so the second split pass gets fresh lists; its detection runs over
            // connections after the first split, so it also sees the new sub-edges.
            connectionProximityVertices.Clear();
            this.InitializeNearbyVertices(connectionProximityVertices);
            this.RemoveProximityVertices(connectionProximityVertices);
        }

        /// <summary>
        /// For every edge, collects nodes other than its ends that are closer than mergeDistance
        /// and whose ParameterOf value lies strictly between 0 and the segment Length. Only
        /// extractedPoints is written, so enumerating connections stays valid.
        /// </summary>
        private void InitializeNearbyVertices(Dictionary<Edge, List<Node>> extractedPoints)
        {
            foreach (Edge connection in this.connections)
            {
                extractedPoints.Add(connection, new List<Node>());
                foreach (Node v in this.vertices)
                {
                    if (connection.Ends.Contains(v))
                    {
                        continue;
                    }

                    LineSegment2D segment = connection.ToSegment();
                    if (segment.DistanceTo(v.Position) < this.mergeDistance)
                    {
                        double parameter = segment.ParameterOf(v.Position);
                        if (parameter > 0 && parameter < segment.Length)
                        {
                            extractedPoints[connection].Add(v);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Keeps a segment only if 4 times its squared length exceeds the squared merge distance,
        /// meaning it is longer than half that distance. Example: merge distance 2 gives 4; length
        /// 1 gives 4, not greater, and is skipped; length 1.5 gives 9 and is kept. A segment
        /// already used as a key is skipped.
        /// </summary>
        private void InitializeMultiResultBoundaries(IEnumerable<LineSegment2D> boundaries, List<LineSegment2D> vertexTriplets, Dictionary<LineSegment2D, Edge> originalBoundarySerialized, Dictionary<Edge, List<Node>> connectionProximityVertices)
        {
            foreach (LineSegment2D extractedResultLine in boundaries)
            {
                double l = 4 * extractedResultLine.SquaredLength;
                double l2 = this.mergeDistanceSquared;
                if (l <= l2 || originalBoundarySerialized.ContainsKey(extractedResultLine))
                {
                    continue;
                }

                Node left = this.TryInitializeVertex(extractedResultLine.Start);
                Node right = this.TryInitializeVertex(extractedResultLine.End);
                // Both ends snapped to one node; the Edge constructor would throw on this.
                if (left == right)
                {
                    continue;
                }

                Edge c = new Edge(left, right);
                // Every kept segment is registered in both maps, so the crossing pass can look up
                // its edge and split list by segment.
                vertexTriplets.Add(extractedResultLine);
                this.connections.Add(c);
                originalBoundarySerialized.Add(extractedResultLine, c);
                connectionProximityVertices.Add(c, new List<Node>());
            }
        }

        /// <summary>
        /// Applies every collected split list; SplitAt adds sub-edges to connections while only the
        /// map is enumerated.
        /// </summary>
        private void RemoveProximityVertices(Dictionary<Edge, List<Node>> extractedPoints)
        {
            foreach (KeyValuePair<Edge, List<Node>> kvp in extractedPoints)
            {
                kvp.Key.SplitAt(kvp.Value, this.connections);
            }
        }

        /// <summary>
        /// Tests each unordered pair of kept input segments once, using the original segments
        /// rather than the current edges. A reported crossing point is snapped to an existing node
        /// or becomes a new one, and that node is added to both edges' split lists.
        /// </summary>
        private void InitializeProximityVertices(List<LineSegment2D> boundaries, Dictionary<Edge, List<Node>> extractedPoints, Dictionary<LineSegment2D, Edge> resultSerialized)
        {
            for (int i = 0; i < boundaries.Count - 1; i++)
            {
                for (int j = i + 1; j < boundaries.Count; j++)
                {
                    Vector2 intersectionPoint = default(Vector2);
                    if (!boundaries[i].Intersect(boundaries[j], ref intersectionPoint))
                    {
                        continue;
                    }

                    Node intersectionVertex = this.TryInitializeVertex(intersectionPoint);
                    extractedPoints[resultSerialized[boundaries[i]]].Add(intersectionVertex);
                    extractedPoints[resultSerialized[boundaries[j]]].Add(intersectionVertex);
                }
            }
        }

        /// <summary>
        /// Returns the first node found closer than the merge distance, or else creates and
        /// registers a new one. When several nodes qualify, set enumeration order decides which one
        /// is returned.
        /// </summary>
        private Node TryInitializeVertex(Vector2 point)
        {
            foreach (Node v in this.vertices)
            {
                if ((point - v.Position).LengthSquared < this.mergeDistanceSquared)
                {
                    return v;
                }
            }

            // Each node gets the graph's Next, so any random pick it makes goes through the shared
            // seeded generator and updates UsedRandom.
            Node newVertex = new Node(point, this.Next);
            this.vertices.Add(newVertex);
            return newVertex;
        }

        /// <summary>
        /// A graph node: a fixed position, a random source, and the set of incident edges, which
        /// Edge keeps up to date through AddEdge and RemoveEdge.
        /// </summary>
        private class Node
        {
            private readonly Vector2 position;
            private readonly Func<int, int> random;
            private readonly HashSet<Edge> connections;

            public Node(Vector2 position, Func<int, int> random)
            {
                this.position = position;
                this.random = random;
                this.connections = new HashSet<Edge>();
            }

            public Vector2 Position
            {
                get => this.position;
            }

            public ISet<Edge> Edges
            {
                get => this.connections;
            }

            public void AddEdge(Edge c) => this.connections.Add(c);

            public void RemoveEdge(Edge c) => this.connections.Remove(c);

            public Edge FindNextEdge(Vector2 direction)
            {
                // Copied because ConnectionOnCwSkewedAngle removes an element from the set it
                // receives.
                HashSet<Edge> validConnections = new HashSet<Edge>(this.connections);

                return this.ConnectionOnCwSkewedAngle(direction, validConnections);
            }

            /// <summary>
            /// Chooses the edge to leave by after arriving through previousConnection. A node with
            /// one edge returns that same edge, so the walk turns back. Otherwise the arrival edge
            /// is excluded, candidates are narrowed by visit counts, and the final pick is by angle
            /// from the arrival edge.
            /// </summary>
            public Edge TraceFace(Edge previousConnection, Dictionary<Node, int> visited)
            {
                HashSet<Edge> unvisitedValidConnections;
                int unvisitedConnectionsThreshold;
                IEnumerable<Edge> unvisitedConnections;

                if (this.connections.Count == 1)
                {
                    return previousConnection;
                }

                unvisitedValidConnections = new HashSet<Edge>(this.connections);
                unvisitedValidConnections.Remove(previousConnection);

                if (visited.Count > 0)
                {
                    // The highest visit count of any node so far in this walk.
                    unvisitedConnectionsThreshold = visited.Max(p => p.Value);
                    // Once any node has been visited more than 50 times, the choice is uniform
                    // among the remaining candidates, drawn through the seeded generator.
                    if (unvisitedConnectionsThreshold > 50)
                    {
                        return unvisitedValidConnections.ElementAt(this.random(unvisitedValidConnections.Count));
                    }

                    // Tries the strictest filter first: i = 0 keeps only edges to unvisited nodes,
                    // i = 1 also allows nodes visited once, and so on. Example: with neighbours
                    // visited 0 and 2 times, i = 0 keeps the unvisited one. If no i below the
                    // maximum yields a candidate, every candidate stays.
                    for (int i = 0; i < unvisitedConnectionsThreshold; i++)
                    {
                        // The filter tests the visit count of the far end of each candidate, so
                        // less-visited neighbours are preferred.
                        unvisitedConnections = unvisitedValidConnections.Where(c => visited.ContainsKey(c.GetOtherEnd(this)) == false || visited[c.GetOtherEnd(this)] <= i);

                        if (unvisitedConnections.Count() <= 0)
                        {
                            continue;
                        }

                        unvisitedValidConnections = new HashSet<Edge>(unvisitedConnections);

                        break;
                    }
                }

                // VectorFrom(this) points from this node back along the arrival edge toward the
                // previous node.
                return this.ConnectionOnCwSkewedAngle(previousConnection.VectorFrom(this), unvisitedValidConnections);
            }

            /// <summary>
            /// Returns the candidate whose direction from this node has the largest value from
            /// NormalizeAngleCW against the reference direction. A single candidate is returned
            /// without measuring. The first candidate is removed from the given set as the starting
            /// best, which is why callers pass copies.
            /// </summary>
            private Edge ConnectionOnCwSkewedAngle(Vector2 direction, HashSet<Edge> validConnections)
            {
                Edge bestVertex;
                double angleProduct;
                double bestAngleProduct;
                if (validConnections.Count == 1)
                {
                    return validConnections.First();
                }

                // Select element using CW principle.
                Edge referenceVertexForComparison = validConnections.First();
                bestVertex = referenceVertexForComparison;
                validConnections.Remove(bestVertex);
                bestAngleProduct = this.NormalizeAngleCW(direction, bestVertex.VectorFrom(this));
                foreach (Edge v in validConnections)
                {
                    angleProduct = this.NormalizeAngleCW(direction, v.VectorFrom(this));
                    if (angleProduct > bestAngleProduct)
                    {
                        bestAngleProduct = angleProduct;
                        bestVertex = v;
                    }
                }

                return bestVertex;
            }

            /// <summary>
            /// Angles from GetAngle that are negative are shifted up by 2π, so -π/2 becomes 3π/2
            /// and every candidate is ranked within one full turn.
            /// </summary>
            private double NormalizeAngleCW(Vector2 directionA, Vector2 directionB)
            {
                double angle;
                Vector2 a,
                    b;
                a = directionA;
                b = directionB;

                angle = AngleExtensions.GetAngle(a, b).Angle;

                if (angle < 0)
                {
                    angle += 2 * Math.PI;
                }

                return angle;
            }
        }

        /// <summary>
        /// An edge with exactly two distinct end nodes, registered in both nodes' edge sets from
        /// construction on.
        /// </summary>
        private class Edge
        {
            private readonly List<Node> internalConnections;

            public Edge(Node left, Node right)
            {
                // Zero-length edges from one node to itself are rejected.
                if (left == right)
                {
                    throw new Exception("Invalid Connection");
                }

                this.internalConnections = new List<Node>();
                this.internalConnections.Add(left);
                this.internalConnections.Add(right);
                left.AddEdge(this);
                right.AddEdge(this);
            }

            public IEnumerable<Node> Ends => this.internalConnections;

            /// <summary>
            /// If from is an end, the registration moves from the old node to the new one and that
            /// slot is replaced. Then it throws if both ends are now equal. The graph's connections
            /// set is not touched.
            /// </summary>
            public void ReplaceEndpoint(Node from, Node to)
            {
                if (this.internalConnections.Contains(from))
                {
                    from.RemoveEdge(this);
                    to.AddEdge(this);

                    if (this.internalConnections[0] == from)
                    {
                        this.internalConnections[0] = to;
                    }
                    else
                    {
                        this.internalConnections[1] = to;
                    }
                }

                if (this.internalConnections[0] == this.internalConnections[1])
                {
                    throw new Exception("Invalid Connection");
                }
            }

            /// <summary>
            /// Unregisters the edge from both nodes, but the ends stay stored, so GetOtherEnd and
            /// Ends still work on a disconnected edge.
            /// </summary>
            public void Disconnect()
            {
                this.internalConnections[0].RemoveEdge(this);
                this.internalConnections[1].RemoveEdge(this);
            }

            public LineSegment2D ToSegment() => new LineSegment2D(this.internalConnections[0].Position, this.internalConnections[1].Position);

            /// <summary>
            /// Splits the edge at the given nodes, ordered along its direction. This edge becomes
            /// the first piece and new edges form the rest. Example: ends A and B with interior P
            /// and Q sorted as A, P, Q, B give this edge as A-P, and new edges P-Q and Q-B.
            /// </summary>
            public void SplitAt(IEnumerable<Node> vertices, HashSet<Edge> allConnections)
            {
                IEnumerable<Node> uniqueVertices = vertices.Distinct();
                // Nodes that are already ends of this edge are excluded so they are not split at
                // twice.
                IEnumerable<Node> reportExtractedPoints = uniqueVertices.Except(this.internalConnections);
                Vector2 direction = this.internalConnections[1].Position - this.internalConnections[0].Position;
                // A SortedSet treats nodes that compare equal as one element, so of two nodes with
                // the same sort value only one is kept.
                SortedSet<Node> sortedVertices = new SortedSet<Node>(new AngleComparer(direction));
                sortedVertices.UnionWith(reportExtractedPoints);
                _ = sortedVertices.Add(this.internalConnections[0]);
                _ = sortedVertices.Add(this.internalConnections[1]);

                // No interior nodes remain, so the edge stays as it is.
                if (sortedVertices.Count == 2)
                {
                    return;
                }

                // Both stored ends are re-registered, because the sorted first and second nodes
                // replace them.
                this.internalConnections[0].RemoveEdge(this);
                this.internalConnections[0] = sortedVertices.First();
                this.internalConnections[0].AddEdge(this);
                this.internalConnections[1].RemoveEdge(this);
                _ = sortedVertices.Remove(sortedVertices.First());
                this.internalConnections[1] = sortedVertices.First();
                this.internalConnections[1].AddEdge(this);
                List<Edge> newConnections = new List<Edge>();
                Node previous = sortedVertices.First();
                _ = sortedVertices.Remove(previous);
                foreach (Node current in sortedVertices)
                {
                    newConnections.Add(new Edge(previous, current));
                    previous = current;
                }

                // The new edges are already registered with their nodes by the Edge constructor;
                // here they join the graph's set.
                allConnections.UnionWith(newConnections);
            }

            /// <summary>
            /// Throws unless the given node is one of the two ends.
            /// </summary>
            public Node GetOtherEnd(Node extractionOrigin)
            {
                if (!this.internalConnections.Contains(extractionOrigin))
                {
                    throw new InvalidOperationException("Cannot extact other vertex from vertex that is not linked to connection");
                }

                if (this.internalConnections[0] != extractionOrigin)
                {
                    return this.internalConnections[0];
                }

                return this.internalConnections[1];
            }

            /// <summary>
            /// Gives the vector from the given node to the opposite end, so it points away from the
            /// given node.
            /// </summary>
            public Vector2 VectorFrom(Node extractionOrigin)
            {
                Node origin = this.GetOtherEnd(extractionOrigin);
                return origin.Position - extractionOrigin.Position;
            }

            private class AngleComparer : IComparer<Node>
            {
                private readonly Vector2 comparisonNonNormalizedDirection;

                public AngleComparer(Vector2 direction) => this.comparisonNonNormalizedDirection = direction;

                /// <summary>
                /// Orders nodes by the value of Position * direction, computed for each node with
                /// the fixed direction of the edge being split.
                /// </summary>
                public int Compare(Node x, Node y) => (x.Position * this.comparisonNonNormalizedDirection).CompareTo(y.Position * this.comparisonNonNormalizedDirection);
            }
        }

        /// <summary>
        /// Holds extreme coordinates found by Max and Min; its predicates are passed to First to
        /// pick a node at each extreme.
        /// </summary>
        private sealed class ExtremeFilter
        {
            public double MaxX { get; set; }

            public double MinX { get; set; }

            public double MaxY { get; set; }

            public double MinY { get; set; }

            public bool MatchesMaxX(Node v) => v.Position.X == this.MaxX;

            public bool MatchesMinX(Node v) => v.Position.X == this.MinX;

            public bool MatchesMaxY(Node v) => v.Position.Y == this.MaxY;

            public bool MatchesMinY(Node v) => v.Position.Y == this.MinY;
        }
    }
}
