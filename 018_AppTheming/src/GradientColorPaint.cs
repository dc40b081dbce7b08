/*
 * Solid paint taken from one point of a shared gradient paint. Color samples Gradient at the fixed
 * position on every read, while Fill keeps the HiGradient object that was current at construction.
 */
using Highlighting;
using System.Drawing;
namespace s4dti
{
	public class GradientColorPaint : IPaint
	{
		private readonly double position;
		private readonly IGradientPaint gradientPaint;
		private readonly IStateColors fill;
		public GradientColorPaint(IGradientPaint gradientPaint, double position)
		{
			this.gradientPaint = gradientPaint;
			this.position = position;
			this.fill = new GradientHighlight(this.gradientPaint.HiGradient, position);
		}
		public Color Color
		{
			get
			{
				return this.gradientPaint.Gradient.ColorAt(this.position);
			}
		}
		public long Magnitude
		{
			get
			{
				return this.gradientPaint.Magnitude;
			}
		}
		public IStateColors Fill
		{
			get
			{
				return this.fill;
			}
		}
	}
}
