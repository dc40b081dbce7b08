using System;
using System.Collections.Generic;
using System.Linq;
using S4.Core;
using Geometry;
using Point3 = Geometry.Vector3;
using Frame = Geometry.PlaneWithCoordinateSystem;
using OrientedFrame = Geometry.Plane;
using TransformAccumulator = Geometry.HierarchicalCoordinateSystem;
using AngleHelper = Geometry.OrientationMath;

namespace s4soas
{
    internal static class PathMath
    {
		/// <summary>
		/// Calcule le repère de départ.
		/// </summary>
		/// <param name="context">Le contexte de recherche.</param>
		/// <param name="firstIndex">Indice du premier élément.</param>
		/// <param name="lastIndex">Indice du dernier élément.</param>
		/// <returns>Le repere orienté sur le point choisi.</returns>
		internal static Frame ComputeStartFrame(this ISearchContext context, int firstIndex, int lastIndex)
		{
			Point3 direction = default(Point3);
			int elementIndex = 0;
			foreach (ICandidate candidate in context.Candidates)
			{
				if (elementIndex > lastIndex)
				{
					break;
				}
				ICandidate node = candidate;
				TransformAccumulator accumulator = new TransformAccumulator();
				accumulator.AddChild(context.Model);
				while (node != null && elementIndex <= lastIndex)
				{
					accumulator.AddChild(node.Weight);
					accumulator.AddChild(node.Cost);
					Point3 point = accumulator.Inverse(node.LowerBound) - accumulator.Inverse(Point3.Zero());
					// Only the x component is tested, so an exit pointing straight along y is
					// skipped.
					if (point.X != 0.0 && elementIndex >= firstIndex)
					{
						direction = point;
						break;
					}
					elementIndex++;
					node = node.Parent;
				}
				if (direction.X != 0.0)
				{
					break;
				}
			}
			if (direction.X == 0.0 && direction.Y == 0.0)
			{
				double heading = AngleHelper.ToEulerAngles(context.Model.Orientation).Item1;
				direction = new Point3(Math.Cos(heading), Math.Sin(heading), 0.0);
			}
			// The flattened direction keeps the frame level even when the element points up or
			// down.
			Point3 flatDirection = direction.WithZ(0.0);
			Point3 origin = context.Model.Inverse(default(Point3));
			return new Frame(new OrientedFrame(origin, new Point3(0.0, 0.0, 1.0), direction), origin, flatDirection);
		}

		/// <summary>
		/// Retourne les points situés du côté positif du repère.
		/// </summary>
		/// <param name="context">Le contexte de recherche.</param>
		/// <param name="points">Liste de points.</param>
		/// <param name="horizon">Le repère initial.</param>
		/// <returns>Liste des points retenus.</returns>
		internal static List<Point3> FilterPointsAhead(this ISearchContext context, IEnumerable<Point3> points, Frame horizon)
		{
			Point3 origin = context.Model.Inverse(default(Point3));
			Point3 axis = horizon.ToWorldPoint(new Vector2(1.0, 0.0)) - horizon.ToWorldPoint(default(Vector2));
			List<Point3> pointsAhead = new List<Point3>();
			foreach (Point3 point in points)
			{
				// Only the point's x and y are used; points exactly on the plane through the
				// origin are kept.
				if (!((new Point3(point.X, point.Y, 0.0) - origin) * axis < 0.0))
				{
					pointsAhead.Add(point);
				}
			}
			return pointsAhead;
		}

		/// <summary>
		/// Compares the first element of the first chain with the top of the last chain along one
		/// world axis.
		/// </summary>
		internal static bool IsReversed(this ISearchContext context)
		{
			TransformAccumulator accumulator = new TransformAccumulator();
			accumulator.AddChild(context.Model);
			ICandidate firstNode = context.Candidates[0];
			accumulator.AddChild(firstNode.Weight);
			accumulator.AddChild(firstNode.Cost);
			Point3 point = accumulator.Inverse(firstNode.UpperBound);
			TransformAccumulator accumulator2 = new TransformAccumulator();
			accumulator2.AddChild(context.Model);
			ICandidate lastNode = context.Candidates[context.Candidates.Count - 1];
			accumulator2.AddChild(lastNode.Weight);
			accumulator2.AddChild(lastNode.Cost);
			// The last chain is walked to its end so the comparison uses its final element.
			while (lastNode.Parent != null)
			{
				lastNode = lastNode.Parent;
				accumulator2.AddChild(lastNode.Weight);
				accumulator2.AddChild(lastNode.Cost);
			}
			return accumulator2.Inverse(lastNode.UpperBound).Z > point.Z;
		}

		/// <summary>
		/// Passe l'élément d'indice donné au coefficient suivant et recale les éléments de tête suivants.
		/// </summary>
		/// <param name="context">Le contexte de recherche.</param>
		/// <param name="changingIndex">Indique l'index sur lequel effectuer les changements.</param>
		/// <returns>True si un changement a été effectué.</returns>
		internal static bool SnapNodes(this ISearchContext context, int changingIndex)
		{
			bool changed = false;
			double step = 0.0;
			int elementIndex = 0;
			foreach (ICandidate candidate in context.Candidates)
			{
				ICandidate node = candidate;
				// A head with no coefficients has Index -1 and nothing to snap to.
				if (changed && node.Index >= 0)
				{
					double targetCoefficient = node.Coefficients[node.Index] + step;
					double bestDistance = double.MaxValue;
					int index = -1;
					for (int i = 0; i < node.Coefficients.Count; i++)
					{
						double distance = Math.Abs(node.Coefficients[i] - targetCoefficient);
						if (distance < bestDistance)
						{
							bestDistance = distance;
							index = i;
						}
					}
					node.Index = index;
				}
				while (node != null)
				{
					if (elementIndex == changingIndex && node.Index < node.Coefficients.Count - 1)
					{
						changed = true;
						step = node.Coefficients[node.Index + 1] - node.Coefficients[node.Index];
						node.Index++;
					}
					elementIndex++;
					node = node.Parent;
				}
			}
			return changed;
		}

		#region calcul d'angle

		/// <summary>
		/// Calcule la différence de deux angle.
		/// </summary>
		/// <param name="angle0">Première valeur d'angle.</param>
		/// <param name="angle1">Deuxième valeur d'angle.</param>
		/// <returns>La différence en valeur absolue des deux angles.</returns>
		internal static double AngleDifference(double angle0, double angle1)
		{
			double difference = Math.Abs(angle0 - angle1);
			// Folds into [0, π]: angles 350° and 10° give 20°, not 340°.
			difference %= 6.283185307179586;
			if (difference > 3.1415926535897931)
			{
				difference = 6.2831853071795862 - difference;
			}
			// une différence est toujours positive et inférieure à pi
			return difference;
		}

		#endregion

		/// <summary>
		/// Liste de tous les éléments, chaîne par chaîne.
		/// </summary>
		/// <param name="context">Le contexte de recherche.</param>
		/// <returns>Retourne une collection à plat des éléments.</returns>
		internal static IEnumerable<ICandidate> FlattenNodes(this ISearchContext context)
		{
			List<ICandidate> nodes = new List<ICandidate>();
			foreach (ICandidate candidate in context.Candidates)
			{
				for (ICandidate node = candidate; node != null; node = node.Parent)
				{
					nodes.Add(node);
				}
			}
			return nodes;
		}

		/// <summary>
		/// Calcule la somme des carrés des erreurs de direction entre les éléments et les directions cibles.
		/// </summary>
		/// <param name="context">Le contexte de recherche.</param>
		/// <param name="horizon">L'horizon.</param>
		/// <param name="validPlaces">Liste des places valides.</param>
		/// <param name="firstTrackIndex">Index du premier élément.</param>
		/// <param name="lastTrackIndex">Index du dernier élément.</param>
		/// <returns>Somme des carrés des erreurs de direction.</returns>
		internal static double ComputeError(this ISearchContext context, Frame horizon, List<Vector2> validPlaces, int firstTrackIndex, int lastTrackIndex)
		{
			double errorSum = 0.0;
			int elementIndex = 0;
			List<Vector2>.Enumerator enumerator = validPlaces.GetEnumerator();
			// validPlaces must hold at least one entry per element in the range; the enumerator
			// advances only for indexed elements.
			enumerator.MoveNext();
			foreach (ICandidate candidate in context.Candidates)
			{
				if (elementIndex > lastTrackIndex)
				{
					break;
				}
				ICandidate node = candidate;
				TransformAccumulator accumulator = new TransformAccumulator();
				accumulator.AddChild(context.Model);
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
						double angle = PathMath.ComputeOffsetAngle(origin, upper, lower, offset, horizon, enumerator.Current);
						double error = PathMath.AngleDifference(0.0, angle);
						errorSum += error * error;
						enumerator.MoveNext();
					}
					elementIndex++;
					node = node.Parent;
				}
				while (node != null && elementIndex <= lastTrackIndex);
			}
			return errorSum;
		}

		/// <summary>
		/// Calcule la différence d'angle pour aller d'un point vers un second.
		/// </summary>
		/// <param name="positionOrigine">Repère d'origine.</param>
		/// <param name="positionTrackScanned">Position de l'élément.</param>
		/// <param name="exitDirection">Direction de sortie.</param>
		/// <param name="rotationAxis">Axe de rotation.</param>
		/// <param name="horizon">L'horizon.</param>
		/// <param name="wantedDirection">La direction cible.</param>
		/// <returns>La différence des angles dans le plan de l'horizon.</returns>
		internal static double ComputeOffsetAngle(Point3 positionOrigine, Point3 positionTrackScanned, Point3 exitDirection, Point3 rotationAxis, Frame horizon, Vector2 wantedDirection)
		{
			Point3 xAxis = horizon.ToWorldPoint(new Vector2(1.0, 0.0)) - horizon.ToWorldPoint(default(Vector2));
			Point3 yAxis = horizon.ToWorldPoint(new Vector2(0.0, 1.0)) - horizon.ToWorldPoint(default(Vector2));
			Vector2 origin = horizon.ProjectToPlane(positionOrigine);
			Vector2 position = horizon.ProjectToPlane(positionTrackScanned);
			Vector2 exit = horizon.ProjectToPlane(exitDirection) - horizon.ProjectToPlane(Point3.Zero());
			// The sign depends on whether the rotation axis points along the frame's normal, so
			// the angle turns in the same sense as the element.
			double sign = ((rotationAxis * xAxis.Cross(yAxis) > 0.0) ? 1.0 : -1.0);
			Vector2 vector = wantedDirection - origin;
			double targetDistance = vector.Length();
			vector = position - origin;
			double positionDistance = vector.Length();
			// When the element sits at the origin, or its exit points straight back to or away from
			// the origin, the triangle degenerates and the plain angle between exit and target is used.
			if (positionDistance < 1E-07)
			{
				return PathMath.SignedAngle(wantedDirection, sign, exit, origin);
			}
			vector = origin - position;
			double angleAtPosition = Math.Acos(Math.Max(-1.0, Math.Min(1.0, exit * vector / (exit.Length() * vector.Length()))));
			if (angleAtPosition < 1E-07 || angleAtPosition > Math.PI - 1E-07)
			{
				return PathMath.SignedAngle(wantedDirection, sign, exit, origin);
			}
			double sinAngleAtAim = positionDistance * Math.Sin(angleAtPosition) / targetDistance;
			// A sine outside [-1, 1] means the ray never reaches that distance, so Asin would give
			// NaN.
			if (sinAngleAtAim > 1.0)
			{
				return PathMath.SignedAngle(wantedDirection, sign, exit, origin);
			}
			if (sinAngleAtAim < -1.0)
			{
				return PathMath.SignedAngle(wantedDirection, sign, exit, origin);
			}
			double angleAtAim = Math.Asin(sinAngleAtAim);
			double distanceAlongExit = Math.Sin(Math.PI - angleAtPosition - angleAtAim) * targetDistance / Math.Sin(angleAtPosition);
			Vector2 aimed = position + exit.Normalized() * distanceAlongExit - origin;
			vector = wantedDirection - origin;
			return sign * Vector2.SignedAngle(aimed, vector);
		}

		/// <summary>
		/// Calcul l'angle d'un vecteur position orienté selon un vecteur dirigé.
		/// </summary>
		/// <param name="wantedDirection">La direction voulue.</param>
		/// <param name="sign">Signe de l'angle.</param>
		/// <param name="vectorFace">Le vecteur face.</param>
		/// <param name="vectorEye">Le vecteur oeil.</param>
		/// <returns>Valeur de l'angle orienté.</returns>
		private static double SignedAngle(Vector2 wantedDirection, double sign, Vector2 vectorFace, Vector2 vectorEye)
		{
			return sign * Vector2.SignedAngle(vectorFace, wantedDirection - vectorEye);
		}
	}
}
