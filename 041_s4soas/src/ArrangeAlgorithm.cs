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
	/// <summary>
	/// Working copy of a context with its own candidate indices and a tilt angle added on top of
	/// the source model, leaving the source untouched until CopyStateTo.
	/// </summary>
	internal class ShiftedPath : ISearchContext
	{
		internal ShiftedPath(ISearchContext source)
		{
			this.source = source;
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

		internal void CopyStateTo(ISearchContext target)
		{
			// The tilt is added to the target's current step, not assigned.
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
		/// Copies the whole chain recursively, so index changes on the view never reach the source
		/// node.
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
				// The outgoing rotation always follows the view's own index, so setting Index
				// changes the geometry at once.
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
		/// <summary>
		/// Tries one set of indices per distinct coefficient value and keeps the one with the
		/// lowest summed squared angle error.
		/// </summary>
		public void Optimize(ISearchContext listen, List<Vector2> validPlaces, Frame horizon, int firstTrackIndex, int lastTrackIndex)
		{
			ExhaustiveSpacer.SearchContext searchContext = new ExhaustiveSpacer.SearchContext();
			searchContext.owner = this;
			searchContext.path = listen;
			searchContext.startIndex = firstTrackIndex;
			searchContext.endIndex = lastTrackIndex;
			IEnumerable<double> enumerable = this.CollectCoefficients(searchContext.path, searchContext.startIndex, searchContext.endIndex);
			ICandidate[] array = PathMath.FlattenNodes(searchContext.path).ToArray<ICandidate>();
			double num = double.MaxValue;
			List<int> list = new List<int>();
			foreach (int[] indexSelectionned in from step in enumerable
												select searchContext.ToIndexArray(step))
			{
				for (int num2 = searchContext.startIndex; num2 <= searchContext.endIndex; num2++)
				{
					// Indices into the flattened list; these match the ranges only when the range
					// stays within the first chain or earlier chains are fully counted.
					array[num2].Index = indexSelectionned[num2 - searchContext.startIndex];
				}
				double num3 = PathMath.ComputeError(searchContext.path, horizon, validPlaces, searchContext.startIndex, searchContext.endIndex);
				if (num3 < num)
				{
					num = num3;
					list = indexSelectionned.ToList<int>();
				}
			}
			// If no trial was run the list is empty and this loop throws when the range is not
			// empty.
			for (int i = searchContext.startIndex; i <= searchContext.endIndex; i++)
			{
				array[i].Index = list[i - searchContext.startIndex];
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

		private IEnumerable<int> ComputeIndices(ISearchContext path, double step, int startIndex, int endIndex)
		{
			List<int> list = new List<int>();
			int num = 0;
			ICandidate[] array = path.Candidates.ToArray<ICandidate>();
			foreach (ICandidate candidate in array)
			{
				ICandidate node = candidate;
				double num2 = 0.0;
				do
				{
					// Target cumulative angle for the n-th element of the range is n times step,
					// so a step of 2 aims for 2, 4, 6...
					double num3 = (double)(num - startIndex + 1) * step;
					double num4 = double.MaxValue;
					int item = -1;
					for (int j = 0; j < node.Coefficients.Count; j++)
					{
						double num5 = Math.Abs(num2 + node.Coefficients[j] - num3);
						if (num5 < num4)
						{
							num4 = num5;
							item = j;
						}
					}
					if (num >= startIndex)
					{
						list.Add(item);
						num2 += node.Coefficients[item];
					}
					num++;
					node = node.Parent;
				}
				while (node != null && num <= endIndex);
			}
			return list;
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
			switch (optimization)
			{
			case SolverKind.Exhaustive:
				return new ExhaustiveSpacer();
			case SolverKind.Proportional:
				return new SubsetSearch();
			}
			// Any other kind falls back to the greedy solver.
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
			int num = 0;
			List<Vector2>.Enumerator enumerator = validPlaces.GetEnumerator();
			enumerator.MoveNext();
			for (int i = 0; i < listen.Candidates.Count; i++)
			{
				if (num > lastTrackIndex)
				{
					break;
				}
				ICandidate node = listen.Candidates[i];
				TransformAccumulator accumulator = new TransformAccumulator();
				accumulator.AddChild(listen.Model);
				do
				{
					accumulator.AddChild(node.Weight);
					accumulator.AddChild(node.Cost);

					if (num >= firstTrackIndex)
					{
						Point3 origin = accumulator.Inverse(new Point3(0.0, 0.0, 0.0));
						Point3 upper = accumulator.Inverse(node.UpperBound);
						Point3 lower = accumulator.Inverse(node.LowerBound) - accumulator.Inverse(Point3.Zero());
						Point3 offset = accumulator.Inverse(node.Offset) - accumulator.Inverse(Point3.Zero());
						double num2 = PathMath.ComputeOffsetAngle(origin, upper, lower, offset, horizon, enumerator.Current);
						int num3 = 0;
						IList<double> coefficients = node.Coefficients;
						int index = node.Index;
						double num4 = coefficients[index];
						// Choices are measured relative to the current coefficient, since the
						// offset angle is computed with it in place.
						double num5 = PathMath.AngleDifference(coefficients[0] - num4, num2);
						for (int j = 1; j < coefficients.Count; j++)
						{
							double num6 = PathMath.AngleDifference(coefficients[j] - num4, num2);
							if (num6 < num5)
							{
								num5 = num6;
								num3 = j;
							}
						}
						node.Index = num3;
						// The last two transforms are removed and reapplied with the new index, so
						// the following elements build on the chosen angle.
						accumulator.RemoveLastChild();
						accumulator.RemoveLastChild();
						accumulator.AddChild(node.Weight);
						accumulator.AddChild(node.Cost);
						enumerator.MoveNext();
					}
					num++;
					node = node.Parent;
				}
				while (node != null && num <= lastTrackIndex);
			}
		}

		#endregion
	}
}
