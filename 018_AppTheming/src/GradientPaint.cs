/*
 * Gradient paint with an id-based Magnitude. Its highlight view is a HighlightGradientDecorator
 * with a no-op strategy. The view is built on the first HiGradient read, and SetGradient discards
 * it so the next read wraps the new gradient.
 */
using Highlighting;
using s4lo;
namespace s4dti
{
	internal class GradientPaint : IGradientPaint
	{
		private readonly UniqueId id;
		private HighlightGradientDecorator hiGradient;
		private IGradient gradient;
		internal GradientPaint(IGradient gradient)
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
		public IGradient Gradient
		{
			get
			{
				return this.gradient;
			}
		}
		public IHighlightColorSource HiGradient
		{
			get
			{
				return this.hiGradient ?? (this.hiGradient = new HighlightGradientDecorator(this.gradient, new NopHighlightStrategy()));
			}
		}
		internal void SetGradient(IGradient gradient)
		{
			this.gradient = gradient;
			this.hiGradient = null;
		}
	}
}
