/*
 * Chooses a coefficient index for each element of a set of candidate chains so that the elements
 * point toward given target places. ShiftedPath wraps a search context in a working copy: every
 * chain is mirrored as PathNodeView nodes that keep their own index, and it holds an extra
 * rotation angle, so solvers can try indices without writing to the source until CopyStateTo is
 * called. SpacerFactory picks the solver. ExhaustiveSpacer tries each distinct coefficient as a
 * uniform step and keeps the index set with the lowest PathMath.ComputeError. GreedySpacer walks
 * the chains once and sets each element to the coefficient that best cancels its angle offset.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using S4.Core;
using Geometry;
using Point3 = Geometry.Vector3;
using Frame = Geometry.PlaneWithCoordinateSystem;
using RigidTransform = Geometry.PositionOrientation2;
using TranslationWrapper = Geometry.Translation;
using IncomingTransform = Geometry.PositionSystem;
using OutgoingTransform = Geometry.Orientation;
using TransformAccumulator = Geometry.HierarchicalCoordinateSystem;

namespace s4soas
{
	internal class ShiftedPath : ISearchContext
	{
		internal ShiftedPath(ISearchContext source)
		{
			this.source = source;
			// The base pose is captured once here; Model later composes it with a rotation built
			// from Bounds and the accumulated angle.
			this.baseModel = new RigidTransform(new Rotation(source.Model.Orientation), new TranslationWrapper(source.Model.Position));
			foreach (PathNodeView item in from candidate in source.Candidates
								  select new PathNodeView(candidate))
			{
				this.candidates.Add(item);
			}
		}

		public IList<ICandidate> Candidates
		{
			get
			{
				return this.candidates;
			}
		}

		public RigidTransform Model
		{
			get
			{
				Rotation rotation = new Rotation(this.source.Bounds, this.angle);
				return new RigidTransform(Rotation.Multiply(this.baseModel.Orientation, rotation), this.baseModel.Position);
			}
		}

		public Point3 Bounds
		{
			get
			{
				return this.source.Bounds;
			}
		}

		/// <summary>
		/// Steps add up: calling with 0.1 and then 0.2 leaves the angle at 0.3.
		/// </summary>
		public void ApplyStep(double step)
		{
			this.angle += step;
		}

		public void Reset()
		{
			this.source.Reset();
		}

		public SearchPhase Status
		{
			get
			{
				return this.source.Status;
			}
		}

		/// <summary>
		/// Walks each chain of this copy and the matching chain of the target in lockstep, so the
		/// target must have the same chain structure, as the context this copy was built from does.
		/// The angle is passed through ApplyStep, so it is added to the target's angle rather than
		/// replacing it.
		/// </summary>
		internal void CopyStateTo(ISearchContext target)
		{
			target.ApplyStep(this.angle);
			for (int i = 0; i < this.candidates.Count; i++)
			{
				ICandidate node = this.candidates[i];
				ICandidate targetNode = target.Candidates[i];
				while (node != null)
				{
					targetNode.Index = node.Index;
					node = node.Parent;
					targetNode = targetNode.Parent;
				}
			}
		}

		private readonly List<ICandidate> candidates = new List<ICandidate>();

		private readonly RigidTransform baseModel;

		private readonly ISearchContext source;

		private double angle;
	}

	internal class PathNodeView : ICandidate
	{
		/// <summary>
		/// Mirrors the whole parent chain recursively and copies the index into its own field, so
		/// setting Index here leaves the wrapped node unchanged.
		/// </summary>
		internal PathNodeView(ICandidate node)
		{
			this.source = node;
			ICandidate parent = node.Parent;
			this.index = this.source.Index;
			if (parent != null)
			{
				this.parent = new PathNodeView(parent);
			}
		}

		public bool IsActive
		{
			get
			{
				return this.source.IsActive;
			}
		}

		public Point3 LowerBound
		{
			get
			{
				return this.source.LowerBound;
			}
		}

		public Point3 UpperBound
		{
			get
			{
				return this.source.UpperBound;
			}
		}

		public IncomingTransform Weight
		{
			get
			{
				return this.source.Weight;
			}
		}

		public OutgoingTransform Cost
		{
			get
			{
				// Built from this view's own index, so a solver that changes Index changes the
				// transform that later accumulators read.
				return new OutgoingTransform(new Rotation(this.source.Offset, this.source.Coefficients[this.index]));
			}
		}

		public Point3 Offset
		{
			get
			{
				return this.source.Offset;
			}
		}

		public IList<double> Coefficients
		{
			get
			{
				return this.source.Coefficients;
			}
		}

		public int Index
		{
			get
			{
				return this.index;
			}

			set
			{
				this.index = value;
			}
		}

		public ICandidate Parent
		{
			get
			{
				return this.parent;
			}
		}

		public string Label
		{
			get
			{
				return this.source.Label;
			}
		}

		private readonly PathNodeView parent;

		private readonly ICandidate source;

		private int index;
	}

	internal class ExhaustiveSpacer : ISearchAlgorithm
	{
		public void Optimize(ISearchContext listen, List<Vector2> validPlaces, Frame horizon, int firstTrackIndex, int lastTrackIndex)
		{
			ExhaustiveSpacer.SearchContext searchContext = new ExhaustiveSpacer.SearchContext();
			searchContext.owner = this;
			searchContext.path = listen;
			searchContext.startIndex = firstTrackIndex;
			searchContext.endIndex = lastTrackIndex;
			// Every distinct coefficient found in the element range becomes one trial step;
			// duplicates are skipped, so the number of trials equals the number of distinct
			// values.
			IEnumerable<double> steps = this.CollectCoefficients(searchContext.path, searchContext.startIndex, searchContext.endIndex);
			// Flattened chain by chain, in the same element order that ComputeIndices and
			// ComputeError count, so nodes[elementIndex] is the element they mean.
			ICandidate[] nodes = PathMath.FlattenNodes(searchContext.path).ToArray<ICandidate>();
			double bestError = double.MaxValue;
			List<int> bestIndices = new List<int>();
			foreach (int[] indexSelectionned in from step in steps
												select searchContext.ToIndexArray(step))
			{
				for (int elementIndex = searchContext.startIndex; elementIndex <= searchContext.endIndex; elementIndex++)
				{
					// The trial indices are written into the nodes before scoring, because
					// ComputeError reads them back through each node's Cost.
					nodes[elementIndex].Index = indexSelectionned[elementIndex - searchContext.startIndex];
				}
				double error = PathMath.ComputeError(searchContext.path, horizon, validPlaces, searchContext.startIndex, searchContext.endIndex);
				// A strict comparison keeps the earliest step when two steps give the same error.
				if (error < bestError)
				{
					bestError = error;
					bestIndices = indexSelectionned.ToList<int>();
				}
			}
			// The best index set is written back last, since the trial loop leaves the last tried
			// set in place.
			for (int i = searchContext.startIndex; i <= searchContext.endIndex; i++)
			{
				nodes[i].Index = bestIndices[i - searchContext.startIndex];
			}
		}

		private IEnumerable<double> CollectCoefficients(ISearchContext path, int startIndex, int endIndex)
		{
			List<double> collected = new List<double>();
			ICandidate[] source = PathMath.FlattenNodes(path).ToArray<ICandidate>();
			for (int i = startIndex; i <= endIndex; i++)
			{
				foreach (double item in from value in source[i].Coefficients
										where !collected.Contains(value)
										select value)
				{
					collected.Add(item);
				}
			}
			return collected;
		}

		/// <summary>
		/// The k-th element of the range aims for a running total of (k + 1) * step, and each
		/// element takes the coefficient that brings its chain's running total closest to that aim.
		/// Example: with step 0.2 and coefficients {0, 0.15, 0.3}, the first element aims for 0.2
		/// and takes 0.15, leaving a total of 0.15. The second aims for 0.4; the possible totals
		/// 0.15, 0.3 and 0.45 are 0.25, 0.1 and 0.05 away, so it takes 0.3.
		/// </summary>
		private IEnumerable<int> ComputeIndices(ISearchContext path, double step, int startIndex, int endIndex)
		{
			List<int> indices = new List<int>();
			int elementIndex = 0;
			ICandidate[] chainHeads = path.Candidates.ToArray<ICandidate>();
			foreach (ICandidate candidate in chainHeads)
			{
				ICandidate node = candidate;
				// The running total restarts for each chain, but the element count keeps going
				// across chains, so the aims keep growing.
				double cumulativeAngle = 0.0;
				do
				{
					double targetAngle = (double)(elementIndex - startIndex + 1) * step;
					double bestDistance = double.MaxValue;
					int bestIndex = -1;
					for (int j = 0; j < node.Coefficients.Count; j++)
					{
						double distance = Math.Abs(cumulativeAngle + node.Coefficients[j] - targetAngle);
						if (distance < bestDistance)
						{
							bestDistance = distance;
							bestIndex = j;
						}
					}
					// Elements before the range are counted but add neither an index nor an angle.
					if (elementIndex >= startIndex)
					{
						indices.Add(bestIndex);
						cumulativeAngle += node.Coefficients[bestIndex];
					}
					elementIndex++;
					node = node.Parent;
				}
				while (node != null && elementIndex <= endIndex);
			}
			return indices;
		}

		private sealed class SearchContext
		{
			internal int[] ToIndexArray(double step)
			{
				return this.owner.ComputeIndices(this.path, step, this.startIndex, this.endIndex).ToArray<int>();
			}

			public int startIndex;

			public int endIndex;

			public ExhaustiveSpacer owner;

			public ISearchContext path;
		}
	}

	public class SpacerFactory : IStrategyFactory
    {
		/// <summary>
		/// Retourne l'objet de calcul utilisé pour réduire l'erreur de direction.
		/// </summary>
		/// <param name="optimization">Type d'optimisation pour ce calcul.</param>
		public ISearchAlgorithm GetStrategy(SolverKind optimization)
		{
			// Exhaustive and Proportional get their own solvers; every other kind falls back to
			// the greedy one.
			switch (optimization)
			{
			case SolverKind.Exhaustive:
				return new ExhaustiveSpacer();
			case SolverKind.Proportional:
				return new SubsetSearch();
			}
			return new GreedySpacer();
		}
	}

	internal class GreedySpacer : ISearchAlgorithm
    {
		#region Deductive optimization

		/// <summary>
		/// Choisit pour chaque élément, l'un après l'autre, le coefficient dont la direction est la plus proche de la direction cible.
		/// </summary>
		/// <param name="listen">Le contexte de recherche.</param>
		/// <param name="validPlaces">Liste de place valide.</param>
		/// <param name="horizon">L'horizon.</param>
		/// <param name="firstTrackIndex">Index du premier élément.</param>
		/// <param name="lastTrackIndex">Index du dernier élément.</param>
		public void Optimize(ISearchContext listen, List<Vector2> validPlaces, Frame horizon, int firstTrackIndex, int lastTrackIndex)
		{
			int elementIndex = 0;
			// The enumerator moves on once per element in the range, so the first place goes with
			// firstTrackIndex, the next place with the next element, and so on.
			List<Vector2>.Enumerator enumerator = validPlaces.GetEnumerator();
			enumerator.MoveNext();
			for (int i = 0; i < listen.Candidates.Count; i++)
			{
				if (elementIndex > lastTrackIndex)
				{
					break;
				}
				ICandidate node = listen.Candidates[i];
				// The transform stack is rebuilt for each chain, starting from the model pose, and
				// each node pushes its Weight and then its Cost.
				TransformAccumulator accumulator = new TransformAccumulator();
				accumulator.AddChild(listen.Model);
				do
				{
					accumulator.AddChild(node.Weight);
					accumulator.AddChild(node.Cost);

					if (elementIndex >= firstTrackIndex)
					{
						Point3 origin = accumulator.Inverse(new Point3(0.0, 0.0, 0.0));
						Point3 upper = accumulator.Inverse(node.UpperBound);
						Point3 lower = accumulator.Inverse(node.LowerBound) - accumulator.Inverse(Point3.Zero());
						Point3 offset = accumulator.Inverse(node.Offset) - accumulator.Inverse(Point3.Zero());
						double offsetAngle = PathMath.ComputeOffsetAngle(origin, upper, lower, offset, horizon, enumerator.Current);
						int bestIndex = 0;
						IList<double> coefficients = node.Coefficients;
						int index = node.Index;
						double currentCoefficient = coefficients[index];
						// The offset angle is measured with the current coefficient in place, so
						// each candidate is judged by how far its change from the current
						// coefficient is from that offset.
						double bestDifference = PathMath.AngleDifference(coefficients[0] - currentCoefficient, offsetAngle);
						for (int j = 1; j < coefficients.Count; j++)
						{
							double difference = PathMath.AngleDifference(coefficients[j] - currentCoefficient, offsetAngle);
							if (difference < bestDifference)
							{
								bestDifference = difference;
								bestIndex = j;
							}
						}
						node.Index = bestIndex;
						// The node's two transforms are popped and pushed again so that later
						// nodes in this chain are placed with the newly chosen Cost.
						accumulator.RemoveLastChild();
						accumulator.RemoveLastChild();
						accumulator.AddChild(node.Weight);
						accumulator.AddChild(node.Cost);
						enumerator.MoveNext();
					}
					elementIndex++;
					node = node.Parent;
				}
				while (node != null && elementIndex <= lastTrackIndex);
			}
		}

		#endregion
	}
}
