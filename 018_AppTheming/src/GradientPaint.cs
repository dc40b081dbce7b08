using s4dr;
using s4dti;
using s4lo;
namespace App.Theming
{
	/// <summary>
	/// Gradient paint with no per-state variation. HiGradient wraps the gradient with a no-op
	/// strategy. The wrapper is created on first use and cleared by SetGradient, so it never wraps
	/// an outdated gradient.
	/// </summary>
	internal class GradientPaint : IGradientPaint
	{
		private readonly UniqueId id;
		private HighlightGradientDecorator hiGradient;
		private GradientData gradient;
		internal GradientPaint(GradientData gradient)
		{
			this.gradient = gradient;
			this.id = new UniqueId();
		}
		public long Magnitude
		{
			get
			{
				return (long)this.id;
			}
		}
		public GradientData Gradient
		{
			get
			{
				return this.gradient;
			}
		}
		public GradientStopData HiGradient
		{
			get
			{
				return this.hiGradient ?? (this.hiGradient = new HighlightGradientDecorator(this.gradient, new NopHighlightStrategy()));
			}
		}
		internal void SetGradient(GradientData gradient)
		{
			this.gradient = gradient;
			this.hiGradient = null;
		}
	}
}
