using System;
using System.Drawing;
using System.Drawing.Drawing2D;


namespace Charting
{
	/// <summary>
	/// Contains a transformation and its inverse. No Controll, just Information
	/// </summary>
	public class MatrixTransformer 
	{
		/// <summary>
		/// Creates a new transformer with an identity matrix
		/// </summary>
		public MatrixTransformer() 
		{
			Transform = new Matrix();
			inverseMatrix = null;
		}
		/// <summary>Creates a new transformer with the given matrix</summary>
		/// <param name="transform">Transformation</param>
		public MatrixTransformer ( Matrix transform ) 
		{
			Transform = transform;
			inverseMatrix = null;
		}
		/// <summary>Transormation Matrix</summary>
		public Matrix Transform;
		private Matrix inverseMatrix;
		/// <summary>The Inverse Transformation Matrix</summary>
		public Matrix InverseMatrix
		{
			get 
			{
				if ( inverseMatrix == null ) 
				{
					// The inverse is computed once and cached; because Transform is a public
					// field, replacing or changing it later does not refresh this cache.
					inverseMatrix = ( Matrix ) Transform.Clone ( );
					// Invert throws for a matrix that cannot be inverted, so the first read fails
					// on such a transform.
					inverseMatrix.Invert ( );
				}
				return inverseMatrix;
			}
		}
		/// <summary>Transform a Point to device and round it to int's</summary>
		public Point TransformPoint( PointF point ) 
		{
			PointF [ ] objPoint = new PointF [ ]{ point };
			Transform. TransformPoints( objPoint );
			// Rounds to the nearest integer for pixel use; Math.Round uses banker's rounding, so
			// 2.5 gives 2 and 3.5 gives 4.
			return new Point ( ( int ) Math. Round( objPoint [ 0 ] .X ), ( int ) Math . Round ( objPoint [ 0 ] . Y ) );
		}
		/// <summary>Transform a Point to Device-Dimensions</summary>
		public PointF TransformPoint( Point point ) 
		{
			PointF [ ] objPoint = new PointF [ ]{ point };
			Transform. TransformPoints( objPoint );
			return new PointF( objPoint [ 0 ] .X, objPoint [ 0 ] .Y );
		}
		/// <summary>Transform a Point to GDI-Dimensions and round it to int's</summary>
		public Point InverseTransformPoint( PointF point ) 
		{
			PointF [ ] objPoint = new PointF [ ]{ point };
			InverseMatrix. TransformPoints( objPoint );
			// Same rounding as TransformPoint: device to drawing coordinates, rounded to whole
			// units.
			return new Point ( ( int ) Math. Round( objPoint [ 0 ] .X ), ( int ) Math . Round ( objPoint [ 0 ] . Y ) );
		}
		/// <summary>Transform a Point to GDI-Dimensions</summary>
		public PointF InverseTransformPoint( Point point ) 
		{
			PointF [ ] objPoint = new PointF [ ]{ point };
			InverseMatrix. TransformPoints( objPoint );
			return new PointF( objPoint [ 0 ] .X, objPoint [ 0 ] .Y );
		}
	}
}
