/*
 * Keeps an axis-aligned 3D box as a min corner and a max corner, plus a Partial/Complete flag that
 * only callers and Union change. Include and Union grow the extents axis by axis. GetCorner builds
 * any of the eight corners by picking min or max on each axis, and GetCorners lists all eight in
 * Corner order. A default-built box starts with both corners at the origin and state Partial, so
 * including (5,5,5) into it gives min (0,0,0), not (5,5,5); the point constructor gives a box that
 * starts at the point instead.
 */
namespace s3
{
	public class BoundingBox
	{
		#region Members
		/// <summary>
		/// Defaults to Partial, the enum's zero value, until a caller sets it.
		/// </summary>
		private BoundingBox.BoundsState state;/* state if valid BBox */
		private Point3D max=new Point3D(0,0, 0); /* max */
		private Point3D min=new Point3D(0,0, 0);/* min */
		#endregion

		#region Constructors

		public BoundingBox()
		{}

		public BoundingBox(Point3D point)
		{
			max=point.Clone();
			min=point.Clone();
		}

		public void Expand(Point3D point)
		{
			max=point.Clone();
			min=point.Clone();
		}

		/// <summary>
		/// Returns the stored max object itself, so a write through its indexer changes the box.
		/// </summary>
		public Point3D Max => max;

        public Point3D Min => min;


        #endregion

        #region State operations
        public BoundingBox.BoundsState State
		{
			get => state;
            set => state=value;
        }

		/// <summary>
		/// A side value other than Min or Max leaves the result null.
		/// </summary>
		public Point3D GetBound(BoundingBox.BoundSide side)
		{
			Point3D result = null ;

			switch (side)
			{
				case BoundSide.Min : 
					result = min;
					break;

				case BoundSide.Max : 
					result = max;
					break;
			}
			return result;
		}

		/// <summary>
		/// Index i of the array holds the corner whose Corner value is i.
		/// </summary>
		public Point3D[] GetCorners()
		{
			Point3D[] corners= new Point3D[8];
			corners[0]=GetCorner(BoundingBox.Corner.MinMinMin);
			corners[1]=GetCorner(BoundingBox.Corner.MaxMinMin);
			corners[2]=GetCorner(BoundingBox.Corner.MinMaxMin);
			corners[3]=GetCorner(BoundingBox.Corner.MaxMaxMin);
			corners[4]=GetCorner(BoundingBox.Corner.MinMinMax);
			corners[5]=GetCorner(BoundingBox.Corner.MaxMinMax);
			corners[6]=GetCorner(BoundingBox.Corner.MinMaxMax);
			corners[7]=GetCorner(BoundingBox.Corner.MaxMaxMax);
			return corners;
		}

		/// <summary>
		/// Each Corner value acts as a three-bit mask: bit 0 takes x from max, bit 1 takes y and
		/// bit 2 takes z, so MaxMinMax (5) gives (max x, min y, max z); an undefined value returns
		/// the unfilled new Point3D().
		/// </summary>
		public Point3D GetCorner(BoundingBox.Corner corner)
		{
			Point3D result=new Point3D();

			switch (corner)
			{
				case Corner.MinMinMin :	
					result[0] = min[0];
					result[1] = min[1];
					result[2] = min[2];
					break;

				case Corner.MaxMinMin :	
					result[0] = max[0];
					result[1] = min[1];
					result[2] = min[2];
					break;

				case Corner.MinMaxMin :
					result[0] = min[0];
					result[1] = max[1];
					result[2] = min[2];
					break;

				case Corner.MaxMaxMin :	
					result[0] = max[0];
					result[1] = max[1];
					result[2] = min[2];
					break;

				case Corner.MinMinMax :	
					result[0] = min[0];
					result[1] = min[1];
					result[2] = max[2];
					break;

				case Corner.MaxMinMax :	
					result[0] = max[0];
					result[1] = min[1];
					result[2] = max[2];
					break;

				case Corner.MinMaxMax :	
					result[0] = min[0];
					result[1] = max[1];
					result[2] = max[2];
					break;

				case Corner.MaxMaxMax :	
					result[0] = max[0];
					result[1] = max[1];
					result[2] = max[2];
					break;
			}

			return result;
		}
		#endregion State operations

		#region Burn operations
		/// <summary>
		/// Each axis grows on its own, so a point already inside the box changes nothing.
		/// </summary>
		public void Include(Point3D point)
		{
			for (int i=0; i<=2; i++)
			{
				if (point[i] > max[i])
					max[i] = point[i];
				if (point[i] < min[i])
					min[i] = point[i];
			}
		}

		public void Union(BoundingBox other)
		{
			// The state is decided from the extents before they are merged below. A Partial box
			// stays Partial whatever other holds; a Complete one stays Complete only if other is
			// Complete and the corner sums compare equal under Point3D's + and ==.
			if (state==BoundsState.Complete)
				{
				state = BoundsState.Partial;
				if(other.State == BoundsState.Complete && other.Max+other.Min == max+min )
					state = BoundsState.Complete;
					
				}
			// Takes the larger max and the smaller min per axis, so the result encloses both
			// boxes.
			for (int i=0; i <= 2; i++) 
			{
				if (other.Max[i] > max[i]) 
				{
					max[i] = other.Max[i];
				}
				if (other.Min[i] < min[i]) 
				{
					min[i] = other.Min[i];
				}
			}		
		}

		#endregion Burn operations

		#region Member types
		public enum BoundSide
		{
			Min=0,Max

		}
		public enum BoundsState
		{
			Partial,
			Complete
		}
		public enum Corner
		{
			MinMinMin=0,
			MaxMinMin,
			MinMaxMin,
			MaxMaxMin,
			MinMinMax,
			MaxMinMax,
			MinMaxMax,
			MaxMaxMax
		}
		#endregion Member types
	}
}
