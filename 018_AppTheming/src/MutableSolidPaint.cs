/*
 * Solid colour paint whose colour can be replaced. Fill is a ColorDecorator with a no-op strategy,
 * created on first read and cleared by SetColor so that the next read wraps the new colour.
 */
using Highlighting;
using System.Drawing;
namespace s4dti
{
	internal class MutableSolidPaint : IPaint
	{
		private readonly UniqueId id;
		private Color color;
		private ColorDecorator fill;
		internal MutableSolidPaint(Color color)
		{
			this.color = color;
			this.id = new UniqueId();
		}
		public long Magnitude
		{
			get
			{
				return (long)this.id;
			}
		}
		public Color Color
		{
			get
			{
				return this.color;
			}
		}
		public IStateColors Fill
		{
			get
			{
				if (this.fill == null)
				{
					this.fill = new ColorDecorator(this.color, new NopHighlightStrategy());
				}
				return this.fill;
			}
		}
		internal void SetColor(Color color)
		{
			this.color = color;
			this.fill = null;
		}
	}
}
