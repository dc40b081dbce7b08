using System;
using System.Collections.Generic;
using System.Linq;
using S4.Core;
using Geometry;
using Point3 = Geometry.Vector3;
using Frame = Geometry.PlaneWithCoordinateSystem;
using TransformAccumulator = Geometry.HierarchicalCoordinateSystem;

namespace s4soas
{
    /// <summary>
    /// Immutable bundle of inputs for PathResampler; the point sequence is copied to a list on
    /// construction, so later changes to the caller's enumerable are not seen.
    /// </summary>
    public class ResampleOptions
    {
		private ISearchContext context;
		private IEnumerable<Point3> points;
		private int firstIndex;
		private int lastIndex;
		private SolverKind solverKind;
		private bool keepOrientation;
		private double gapDistance;

		public ResampleOptions(ISearchContext context, IEnumerable<Point3> points, int firstIndex, int lastIndex, SolverKind solverKind, bool keepOrientation, double gapDistance)
		{
			this.Context = context;
			this.Points = points.ToList<Point3>();
			this.FirstIndex = firstIndex;
			this.LastIndex = lastIndex;
			this.SolverKind = solverKind;
			this.KeepOrientation = keepOrientation;
			this.GapDistance = gapDistance;
		}

		internal ISearchContext Context
		{
			get
			{
				return this.context;
			}

			private set
			{
				this.context = value;
			}
		}

		internal IEnumerable<Point3> Points
		{
			get
			{
				return this.points;
			}

			private set
			{
				this.points = value;
			}
		}

		internal int FirstIndex
		{
			get
			{
				return this.firstIndex;
			}

			private set
			{
				this.firstIndex = value;
			}
		}

		internal int LastIndex
		{
			get
			{
				return this.lastIndex;
			}

			private set
			{
				this.lastIndex = value;
			}
		}

		internal SolverKind SolverKind
		{
			get
			{
				return this.solverKind;
			}

			private set
			{
				this.solverKind = value;
			}
		}

		internal bool KeepOrientation
		{
			get
			{
				return this.keepOrientation;
			}

			private set
			{
				this.keepOrientation = value;
			}
		}

		internal double GapDistance
		{
			get
			{
				return this.gapDistance;
			}

			private set
			{
				this.gapDistance = value;
			}
		}
	}

	/// <summary>
	/// Spreads target points over the audience by area, optionally tilts the whole array toward the
	/// first target, then hands the remaining targets to the chosen solver and copies the result
	/// back.
	/// </summary>
	public class PathResampler
    {
        private readonly ResampleOptions options;
        public PathResampler(ResampleOptions args)
        {
			// verifier les arguments
            if (args == null)
            {
                throw new ArgumentNullException("args");
            }
            options = args;
        }

		public void Resample()
		{
			// With no candidates there is nothing to aim, and the later index-zero accesses would
			// fail.
			if (!this.options.Context.Candidates.Any<ICandidate>())
			{
				return;
			}
			// All work is done on a copy so the source context only changes once, in CopyStateTo.
			ShiftedPath shiftedPath = new ShiftedPath(this.options.Context);

			Frame frame = PathMath.ComputeStartFrame(shiftedPath, this.options.FirstIndex, this.options.LastIndex);

			List<Point3> points = PathMath.FilterPointsAhead(shiftedPath, this.options.Points, frame);

			// Verifier qu'il y a suffisament de points pour dessiner un chemin (minimum deux).
			if (points.Count < 2)
			{
				return;
			}
			// Inclusive range: indices 2 to 5 give 4 targets.
			int targetCount = this.options.LastIndex - this.options.FirstIndex + 1;
			// The gap threshold is passed as a power-of-two exponent, so a gap distance of 10
			// becomes 2^11 ≈ 2048 between consecutive points before a new chain starts.
			List<Vector2> targets = this.ComputeTargets(shiftedPath, frame, points, this.options.GapDistance * 1.1, targetCount);
			if (!targets.Any<Vector2>())
			{
				return;
			}

			// Targets are sorted by angle in one direction; when the array runs the other way they
			// must be reversed to pair with elements in chain order.
			if (PathMath.IsReversed(shiftedPath))
			{
				targets.Reverse();
			}

			int startIndex = this.options.FirstIndex;
			// Tilting consumes the first target and the first element, so the solver then starts
			// one element later with one target fewer.
			if (!this.options.KeepOrientation)
			{
				TransformAccumulator accumulator = new TransformAccumulator();
				ICandidate candidate = null;
				int walked = 0;
				foreach (ICandidate chainHead in shiftedPath.Candidates)
				{
					// The walk stops once the element at FirstIndex has been reached; candidate is
					// left pointing at that element.
					if (walked > startIndex)
					{
						break;
					}
					candidate = chainHead;
					accumulator.AddChild(shiftedPath.Model);
					while (walked <= startIndex)
					{
						accumulator.AddChild(candidate.Weight);
						accumulator.AddChild(candidate.Cost);
						walked++;
						ICandidate parent = candidate.Parent;
						if (parent == null)
						{
							break;
						}
						candidate = parent;
					}
				}
				Point3 origin = shiftedPath.Model.Inverse(default(Point3));
				Point3 upper = accumulator.Inverse(candidate.UpperBound);
				Point3 lower = accumulator.Inverse(candidate.LowerBound);
				Point3 zero = accumulator.Inverse(Point3.Zero());
				Point3 direction = lower - zero;
				// The returned angle is applied to the whole path as a rotation about the Bounds
				// axis.
				double sina = PathMath.ComputeOffsetAngle(origin, upper, direction, shiftedPath.Bounds, frame, targets[0]);
				shiftedPath.ApplyStep(sina);
				startIndex++;
				targets.RemoveAt(0);
			}
			// The solver's range begins at startIndex so it matches the first remaining target in targets.
			new SpacerFactory().GetStrategy(this.options.SolverKind).Optimize(shiftedPath, targets, frame, startIndex, this.options.LastIndex);
			shiftedPath.CopyStateTo(this.options.Context);
			// Reset is forwarded to the source context after its state has been written.
			shiftedPath.Reset();
		}

		/// <summary>
		/// Retourne les positions des points d'un chemin.
		/// </summary>
		/// <param name="startPoint">Le sommet commun des triangles.</param>
		/// <param name="convexHull">Les points de la chaîne.</param>
		/// <param name="amount">Le nombre de valeurs à renvoyer.</param>
		/// <param name="isChainClosed">Indique que l'extrémité de la chaîne est reprise comme premier point.</param>
		/// <param name="isLooping">Indique que la chaîne est parcourue depuis son début.</param>
		/// <returns>Toutes les valeurs de positions des points triées dans l'ordre.</returns>
		private IEnumerable<Vector2> DistributeOnChain(Vector2 startPoint, Vector2[] convexHull, int amount, bool isChainClosed, bool isLooping)
		{
			// Returns exactly amount points along one chain, or amount points including the end
			// point when isChainClosed is set.
			List<Vector2> placedPoints = new List<Vector2>();
			int placed = 0;
			if (isChainClosed)
			{
				placedPoints.Add(isLooping ? convexHull[0] : convexHull.Last<Vector2>());
				placed++;   
			}
			double fanArea = FanArea(startPoint, convexHull);
			double areaPerPoint;
			double runningArea;

			// For a degenerate fan or too few vertices, points are spaced evenly along the
			// straight line from first to last vertex, at fractions k/(n+1) for the n points still
			// to place, so neither end is reached.
			if (fanArea < 1E-07 || convexHull.Length <= amount)
			{
				Vector2 step = convexHull[convexHull.Length - 1] - convexHull[0];
				for (int i = placed; i < amount; i++)
				{
					placedPoints.Add(convexHull[0] + step * (((double)(i - placed) + 1.0) / ((double)(amount - placed) + 1.0)));
				}
				return placedPoints;
			}
			else
			{
				// Area per point; a closed chain counts half a slot less, since its end point
				// already takes one place.
				areaPerPoint = fanArea / ((double)amount - (isChainClosed ? 0.5 : 0.0));
				// Starting at half a slot centres each point in its share of area; a closed chain
				// starts a full slot ahead because its first share is already used.
				runningArea = areaPerPoint / 2.0;
				if (isChainClosed)
				{
					runningArea *= 2.0;
				}
				int i = (isLooping ? 0 : convexHull.Length - 1);
				while (placed < amount)
				{
					// Walks the hull forward or backward and accumulates triangle areas; a point
					// is emitted on a vertex each time the running area crosses the next multiple
					// of the slot.
					runningArea += TriangleArea(convexHull[i] - startPoint, convexHull[i + (isLooping ? 1 : -1)] - startPoint);
					i += (isLooping ? 1 : -1);
					// Several points may land on one vertex when a single triangle spans more than
					// one slot.
					while (runningArea >= (double)(placed + 1) * areaPerPoint)
					{
						placedPoints.Add(convexHull[i]);
						placed++;
					}
				}
				return placedPoints;
			}
		}

		/// <summary>
		/// Retourne les positions des points d'un chemin.
		/// </summary>
		/// <param name="listen">Le contexte de recherche.</param>
		/// <param name="samples">Le repère de projection.</param>
		/// <param name="startPoints">Les points de départs du chemin.</param>
		/// <param name="bestCenter">L'exposant de l'écart au-delà duquel une nouvelle chaîne commence.</param>
		/// <param name="positionsBetween">Le nombre de positions à placer.</param>
		/// <returns>Toutes les valeurs des positions des points dans l'ordre.</returns>
		private List<Vector2> ComputeTargets(ISearchContext listen, Frame samples, List<Point3> startPoints, double bestCenter, int positionsBetween)
		{
			PathResampler.ResampleState state = new PathResampler.ResampleState();
			// Areas and angles are measured from the array origin projected into the frame plane.
			state.origin = samples.ProjectToPlane(listen.Model.Inverse(default(Point3)));
			List<List<Vector2>> chains = new List<List<Vector2>>();
			List<Vector2> chain = new List<Vector2>();
			IEnumerator<Point3> enumerator = startPoints.GetEnumerator();

			// startPoints must have at least two entries; Resample returns before this otherwise.
			enumerator.MoveNext();
			Point3 point = enumerator.Current;
			Vector2 projected = samples.ProjectToPlane(point);
			chain.Add(projected);
			Point3 previous = enumerator.Current;
			while (enumerator.MoveNext())
			{
				point = enumerator.Current;
				projected = samples.ProjectToPlane(point);
				Point3 gap = previous - enumerator.Current;
				// A chain only continues while consecutive points stay within 2^bestCenter of each
				// other.
				if (gap.Length > Math.Pow(2.0, bestCenter))
				{
					// A chain shorter than two points has no area and is dropped, except the final
					// one, which is always added.
					if (chain.Count >= 2)
					{
						chains.Add(chain);
					}
					chain = new List<Vector2>();
					chain.Add(projected);
				}
				else
				{
					chain.Add(projected);
				}
				previous = enumerator.Current;
			}
			chains.Add(chain);
			List<double> areas = (from convexHull in chains
				select state.ComputeArea(convexHull)).ToList<double>();
			state.totalArea = 0.0;
			areas.ForEach(state.AddArea);
			// With no area, no targets are returned and Resample exits.
			if (state.totalArea < double.Epsilon)
			{
				return new List<Vector2>();
			}
			state.totalArea = Math.Max(1E-07, state.totalArea);
			// Largest-remainder apportionment: with areas 5, 3, 2 and 4 positions, each slot is
			// 2.5, so the floors give 2, 1, 0 and the one spare position goes to the largest
			// remainder (0.5 for area 3), giving 2, 2, 0.
			double areaPerPosition = state.totalArea / (double)positionsBetween;
			int[] counts = new int[areas.Count];
			List<Tuple<int, double>> remainders = new List<Tuple<int, double>>();
			int assigned = 0;
			for (int i = 0; i < areas.Count; i++)
			{
				double area = areas[i];
				counts[i] = (int)Math.Floor(area / areaPerPosition);
				assigned += counts[i];
				area -= areaPerPosition * (double)counts[i];
				remainders.Add(new Tuple<int, double>(i, area));
			}
			// la liste des surfaces restantes est triée, le reste le plus grand en premier
			remainders.Sort((Tuple<int, double> o1, Tuple<int, double> o2) => o2.Item2.CompareTo(o1.Item2));
			for (int j = 0; j < positionsBetween - assigned; j++)
			{
				counts[remainders[j].Item1]++;
			}
			// Unit frame direction of world Z, used to rank chain ends by how high they point.
			state.direction = samples.ProjectToPlane(new Point3(0.0, 0.0, 1.0)) - samples.ProjectToPlane(Point3.Zero());
			// normalisation du vecteur
			state.direction = state.direction.Normalized();
			// Starting below -1 ensures a normalised dot product always wins on the first chain.
			double bestAlignment = -1.1;
			int closedChainIndex = -1;
			bool walkFromStart = true;
			// Finds the chain end pointing most along that direction; that chain gets closed,
			// starting from its first vertex when walkFromStart is true or from its last when false.
			for (int k = 0; k < chains.Count; k++)
			{
				Vector2 vector = chains[k][0] - state.origin;
				vector = vector.Normalized();
				if (vector * state.direction > bestAlignment)
				{
					walkFromStart = true;
					bestAlignment = vector * state.direction;
					closedChainIndex = k;
				}
				vector = chains[k].Last<Vector2>() - state.origin;
				vector = vector.Normalized();
				if (vector * state.direction > bestAlignment)
				{
					walkFromStart = false;
					bestAlignment = vector * state.direction;
					closedChainIndex = k;
				}
			}
			List<Vector2> targets = new List<Vector2>();
			for (int l = 0; l < chains.Count; l++)
			{
				targets.AddRange(this.DistributeOnChain(state.origin, chains[l].ToArray(), counts[l], l == closedChainIndex, walkFromStart));
			}
			// Final order is by decreasing alignment with the ranking direction.
			targets.Sort(state.CompareByAngle);
			return targets;
		}

		/// <summary>
		/// Calcule la surface d'un triangle.
		/// </summary>
		/// <param name="u">Vecteur u.</param>
		/// <param name="v">Vecteur v.</param>
		/// <returns>Calcul de surface d'un triangle.</returns>
		private static double TriangleArea(Vector2 u, Vector2 v)
		{
			// calcul de la surface par déterminant et on divise par 2.
			return Math.Abs(u[0] * v[1] - u[1] * v[0]) / 2.0;
		}

		/// <summary>
		/// Somme des aires des triangles formés par un point et les segments successifs d'une chaîne.
		/// </summary>
		/// <param name="A">Le sommet commun.</param>
		/// <param name="vectices">Les sommets de la chaîne.</param>
		/// <returns>La surface totale.</returns>
		private static double FanArea(Vector2 A, Vector2[] vectices)
		{
			double area = 0.0;
			// With fewer than two vertices this returns 0.
			for (int i = 0; i < vectices.Length - 1; i++)
			{
				area += PathResampler.TriangleArea(vectices[i] - A, vectices[i + 1] - A);
			}
			return area;
		}

		#region classes privées

		/// <summary>
		/// Classe à portée limitée
		/// </summary>
		private sealed class ResampleState
		{
			public Vector2 origin;

			public double totalArea;

			public Vector2 direction;
			/// <summary>
			/// Aire d'une chaîne vue depuis l'origine.
			/// </summary>
			/// <param name="points">List des points.</param>
			/// <returns>La surface calculée.</returns>
			internal double ComputeArea(List<Vector2> points)
			{
				return PathResampler.FanArea(origin, points.ToArray());
			}
			/// <summary>
			/// Additionne une aire à l'aire totale.
			/// </summary>
			/// <param name="area">L'aire à ajouter.</param>
			internal void AddArea(double area)
			{
				// additionne les valeurs de surface calculées
				totalArea += area;
			}
			/// <summary>
			/// Compare deux points selon leur direction vue depuis l'origine.
			/// </summary>
			/// <param name="first">Vecteur à comparer à un second.</param>
			/// <param name="second">Vecteur à comparer au premier.</param>
			/// <returns>Le résultat de la comparaison, par ordre décroissant.</returns>
			internal int CompareByAngle(Vector2 first, Vector2 second)
			{
				// Arguments are swapped in the comparison, so the sort is descending.
				Vector2 vector = second - origin;
				double secondAlignment = vector.Normalized() * direction;
				return secondAlignment.CompareTo((first - origin).Normalized() * direction);
			}
		}

		#endregion
	}
}
