/*
 * Carries what a paint handler needs: the Graphics to draw on, the rectangle to redraw, and two
 * matrix transformers, all set once by the constructor and exposed as public fields.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Charting
{
    public class PaintContextArgs : EventArgs
    {
		/// <summary>Graphics</summary>
		public Graphics Canvas;
		/// <summary>Rectangle</summary>
		public Rectangle ClipRectangle;
		
		/// <summary>
		/// Both transformers come from the caller, and each one also exposes its own InverseMatrix.
		/// </summary>
		public MatrixTransformer	Transform;
		public MatrixTransformer InverseTransform;
		/// <summary>Konstruktor.</summary>
		/// <param name="clipRectangle">Rectangle</param>
		/// <param name="canvas">Graphics</param>
		/// <param name="transform">Transformation</param>
		/// <param name="inverseTransform">Inverse Transformation</param>
		public PaintContextArgs(Rectangle clipRectangle, Graphics canvas, MatrixTransformer transform, MatrixTransformer inverseTransform)
		{
			ClipRectangle = clipRectangle;
			Canvas = canvas;
			Transform = transform;
			InverseTransform = inverseTransform;
		}
    }
}
