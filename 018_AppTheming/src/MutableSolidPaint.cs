using s4dr;
using s4dti;
using System.Drawing;
namespace App.Theming
{
	/// <summary>
	/// Solid paint whose colour can change. The fill is built on first read and cleared by
	/// SetColor, so the next read reflects the new colour.
	/// </summary>
	internal class MutableSolidPaint : IPaint
	{
		private readonly UniqueId id;
		private Color color;
		private HighlightColorDecorator fill;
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
		public ColorData Fill
		{
			get
			{
				if (this.fill == null)
				{
					this.fill = new HighlightColorDecorator(this.color, new NopHighlightStrategy());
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
