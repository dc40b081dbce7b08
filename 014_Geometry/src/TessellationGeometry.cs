using LibTessDotNet.Double;

namespace Geometry
{
	static class TessellationGeometry
	{
		/// <summary>
		/// <para>
		/// Returns true if sign(internal in S) == rule.
		/// </para>
		/// <para>
		/// Where S is the complex polygon the contour contributes to and internal in S is
		/// defined thus:
		/// </para>
		/// <para>
		/// EvenOdd:  internal in S iff S(p) == 1 [(S(p) & 1) != 0]
		///           where S(p) is the winding number of the external to p.
		/// </para>
		/// <para>
		/// NonZero:  internal in S iff S(p) != 0.
		/// Positive: internal in S iff S(p) >= 1.
		/// Negative: internal in S iff S(p) <= -1.
		/// AbsGeqTwo:  internal in S iff |S(p)| >= 2.
		/// </para>
		/// </summary>
		public static bool IsInside(WindingRule rule, int winding)
		{
			switch (rule)
			{
				// A bitwise test also catches negative odd counts; for example, -3 is inside under
				// EvenOdd.
				case WindingRule.EvenOdd: return (winding & 1) == 1;
				case WindingRule.NonZero: return winding != 0;
				case WindingRule.Positive: return winding > 0;
				case WindingRule.Negative: return winding < 0;
				case WindingRule.AbsGeqTwo: return winding >= 2 || winding <= -2;
				default: throw new System.Exception("Wrong winding rule");
			}
		}

		/// <summary>
		/// Returns true if the vertices u,v,w are in counter-clockwise order.
		/// The cross product of (v-u) x (w-u) = u.s*(w.t-v.t) + v.s*(u.t-w.t) + w.s*(v.t-u.t)
		/// </summary>
		public static bool IsCounterClockwise(fh.cin u, fh.cin v, fh.cin w) => u.e*(v.f - w.f) + v.e*(w.f - u.f) + w.e*(u.f - v.f) >= 0;

		/// <summary>
		/// Returns true if both vertices have the same coordinates.
		/// </summary>
		public static bool IsSamePoint(fh.cin u, fh.cin v) => u.e == v.e && u.f == v.f;

		/// <summary>
		/// Returns true if u is lexicographically not bigger than v.
		/// </summary>
		public static bool IsLessEqualXY(fh.cin u, fh.cin v)
		{
			if (u.e < v.e)
				return true;
			if (u.e == v.e)
				return u.f <= v.f;
			else
				return false;
		}

		/// <summary>
		/// Given three vertices u,v,w such that VertLeq(u,v) && VertLeq(v,w),
		/// evaluates the t-coord of the edge uw at the s-coord of the vertex v.
		/// </summary>
		public static double InterpolateX(fh.cin u, fh.cin v, fh.cin w)
		{
			double gapLeft = v.e - u.e;
			double gapRight = w.e - v.e;

			// If all three share one e, there is no slope and 0 is returned. The smaller gap picks
			// the branch, so the fraction stays at most 0.5. With (e, f) pairs u(0,0), v(1,5),
			// w(4,4), this gives 5 - 4*(1/4) = 4, which is v's height above uw.
			if (gapLeft + gapRight > 0.0) return gapLeft < gapRight
				? v.f - u.f + (u.f - w.f)*(gapLeft/(gapLeft + gapRight))
				: v.f - w.f + (w.f - u.f)*(gapRight/(gapLeft + gapRight));

			return 0.0;
		}

		/// <summary>
		/// Returns a number whose sign matches EdgeEval(u,v,w) but which
		/// is cheaper to evaluate. Returns > 0, == 0 , or < 0
		/// as v is above, on, or below the edge uw.
		/// </summary>
		public static double WeightedDeltaX(fh.cin u, fh.cin v, fh.cin w)
		{
			double gapLeft = v.e - u.e;

			double gapRight = w.e - v.e;

			// This equals InterpolateX times the gap sum, so it needs no division. The same
			// example gives 1*1 + 5*3 = 16, which is 4*4.
			if (gapLeft + gapRight > 0.0)
				return (v.f - w.f)*gapLeft + (v.f - u.f)*gapRight;

			return 0.0;
		}

		// Versions of VertLeq, EdgeSign, EdgeEval with s and t transposed.

		/// <summary>
		/// Returns true if u is lexicographically not bigger than v when transposed.
		/// </summary>
		public static bool IsLessEqualYX(fh.cin u, fh.cin v)
		{
			if (u.f < v.f)
				return true;
			if (u.f == v.f)
				return u.e <= v.e;
			return false;
		}

		/// <summary>
		/// Given three vertices u,v,w such that TransLeq(u,v) && TransLeq(v,w),
		/// evaluates the s-coord of the edge uw at the t-coord of the vertex v.
		/// </summary>
		public static double InterpolateY(fh.cin u, fh.cin v, fh.cin w)
		{
			double gapLeft = v.f - u.f;
			double gapRight = w.f - v.f;

			// Transposed counterpart of InterpolateX; when all three share one f, it returns 0.
			if (gapLeft + gapRight > 0.0) return gapLeft < gapRight
				? v.e - u.e + (u.e - w.e)*(gapLeft/(gapLeft + gapRight))
				: v.e - w.e + (w.e - u.e)*(gapRight/(gapLeft + gapRight));

			return 0.0;
		}

		/// <summary>
		/// Returns a number whose sign matches TransEval(u,v,w) but which
		/// is cheaper to evaluate. Returns > 0, == 0 , or < 0 as v is left of,
		/// on, or right of the edge uw.
		/// </summary>
		public static double WeightedDeltaY(fh.cin u, fh.cin v, fh.cin w)
		{
			double gapLeft = v.f - u.f;

			double gapRight = w.f - v.f;

			// Equals InterpolateY times the gap sum, which keeps the sign without a division.
			if (gapLeft + gapRight > 0.0)
				return (v.e - w.e)*gapLeft + (v.e - u.e)*gapRight;

			return 0.0;
		}

		/// <summary>
		/// Returns true if the edge's vertex k is lexicographically not bigger than its vertex f.
		/// </summary>
		public static bool IsOrderedKF(fh.ciq edge) => IsLessEqualXY(edge.k, edge.f);

		/// <summary>
		/// Returns true if the edge's vertex f is lexicographically not bigger than its vertex k.
		/// </summary>
		public static bool IsOrderedFK(fh.ciq edge) => IsLessEqualXY(edge.f, edge.k);

		/// <summary>
		/// Returns the L1 distance.
		/// </summary>
		public static double ManhattanDistance(fh.cin u, fh.cin v)
		{
			double dist_x = System.Math.Abs(u.e - v.e);
			double dist_y = System.Math.Abs(u.f - v.f);
			return (dist_x + dist_y);
		}

		/// <summary>
		/// Adds the weights of the second edge and its counterpart to the first edge and its counterpart.
		/// </summary>
		public static void AccumulateWeight(fh.ciq lhs, fh.ciq rhs)
		{
			lhs.i += rhs.i;
			lhs.c.i += rhs.c.i;
		}

		/// <summary>
		/// <para>
		/// Returns a weighted average of the values x and y with the weights a and b,
		/// where the value with the smaller weight contributes more.
		/// </para>
		/// <para>
		/// Negative weights are treated as zero. Calculates the value avoiding under- and overflows;
		/// if both weights are zero, the plain average is returned.
		/// </para>
		/// </summary>
		public static double ComputeInterpolation(double a, double x, double b, double y)
		{
			// Clamping negative weights to zero keeps the result between x and y.
			if (a < 0.0) a = 0.0;
			if (b < 0.0) b = 0.0;

			// The smaller weight is always divided by the sum, so the fraction is at most 0.5. For
			// example, a=1, x=0, b=3, y=10 gives 0 + 10*(1/4) = 2.5, nearer to x.
			return a <= b
				? b != 0.0 ? x + (y - x)*(a/(a + b)) : (x + y)*0.5
				: y + (x - y)*(b/(a + b));
		}

		/// <summary>
		/// Swaps two vertices.
		/// </summary>
		private static void Swap(ref fh.cin first, ref fh.cin second)
		{
			(first, second) = (second, first);
		}

		/// <summary>
		/// <para>
		/// Calculate the intersection point between edges.
		/// </para>
		/// <para>
		/// Given edges (o1,d1) and (o2,d2), computes their point of intersection
		/// and stores it in the result vertex. The computed point is guaranteed
		/// to lie in the intersection of the bounding rectangles defined by each edge.
		/// </para>
		/// </summary>
		public static void InterpolateVertex(fh.cin o1, fh.cin d1, fh.cin o2, fh.cin d2, fh.cin result)
		{
			// Swaps reorder only the local references; the caller's vertices are untouched, and
			// only result.e and result.f are written.
			if (!IsLessEqualXY(o1, d1))
				Swap(ref o1, ref d1);

			if (!IsLessEqualXY(o2, d2))
				Swap(ref o2, ref d2);

			// Both edges now run in ascending order, with edge 1 starting first. If o2 then lies
			// beyond d1, the edges do not overlap in e, and the midpoint of o2 and d1 is used.
			if (!IsLessEqualXY(o1, o2))
			{
				Swap(ref o1, ref o2);
				Swap(ref d1, ref d2);
			}

			// At this point, vert_u <= vert_v.
			if (!IsLessEqualXY(o2, d1))
				/* vert_v >= vert_d */
				result.e = (o2.e + d1.e)*0.5;
			else if (IsLessEqualXY(d1, d2))
			{
				/* vert_u <= vert_d <= vert_f */
				double z1 = InterpolateX(o1, o2, d1);
				// Here d1 falls inside edge 2's range. The two values are the distances of o2 from
				// edge 1 and of d1 from edge 2, used as weights between o2.e and d1.e.
				double z2 = InterpolateX(o2, d1, d2);

				// Negating both weights leaves their ratio unchanged and makes their sum
				// non-negative before clamping.
				if (z1 + z2 < 0.0)
				{
					z1 = -z1;
					z2 = -z2;
				}

				result.e = ComputeInterpolation(z1, o2.e, z2, d1.e);
			}
			else
			{
				// vert_f <= vert_u <= vert_d
				double z1 = WeightedDeltaX(o1, o2, d1);
				// Here edge 2 lies wholly inside edge 1's range. The weights are the signed
				// offsets of o2 and d2 from edge 1, negated so that both count the same way.
				double z2 = -WeightedDeltaX(o1, d2, d1);

				if (z1 + z2 < 0.0)
				{
					z1 = -z1;
					z2 = -z2;
				}

				result.e = ComputeInterpolation(z1, o2.e, z2, d2.e);
			}

			// Swap the edges to maintain consistent ordering. Use lexicographical order as edges
			// can have the same Dst.t but different Dst.s
			if (!IsLessEqualYX(o1, d1))
				Swap(ref o1, ref d1);

			if (!IsLessEqualYX(o2, d2))
				Swap(ref o2, ref d2);

			if (!IsLessEqualYX(o1, o2))
			{
				Swap(ref o1, ref o2);
				Swap(ref d1, ref d2);
			}

			// The same three cases as the e pass, under the transposed order. The ordering is
			// redone because it can differ from the e order.
			if (!IsLessEqualYX(o2, d1))
				/* trans_v >= trans_d */
				result.f = (o2.f + d1.f)*0.5;
			else if (IsLessEqualYX(d1, d2))
			{
				// trans_u <= trans_d <= trans_f
				double z1 = InterpolateY(o1, o2, d1);
				double z2 = InterpolateY(o2, d1, d2);

				if (z1 + z2 < 0.0)
				{
					z1 = -z1;
					z2 = -z2;
				}

				result.f = ComputeInterpolation(z1, o2.f, z2, d1.f);
			}
			else
			{
				// trans_f <= trans_u <= trans_d
				double z1 = WeightedDeltaY(o1, o2, d1);
				double z2 = -WeightedDeltaY(o1, d2, d1);

				if (z1 + z2 < 0.0)
				{
					z1 = -z1;
					z2 = -z2;
				}

				result.f = ComputeInterpolation(z1, o2.f, z2, d2.f);
			}
		}
	}
}
