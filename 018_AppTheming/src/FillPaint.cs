using s4dr;
using s4dti;
using System.Drawing;
namespace App.Theming
{
	/// <summary>
	/// Paint over any per-state fill. Color is the fill's value for HighlightState.None, and it
	/// follows SetFill immediately.
	/// </summary>
	internal class FillPaint : IPaint
	{
		private readonly UniqueId id;
		private ColorData fill;
		internal FillPaint(ColorData fill)
		{
			this.fill = fill;
			this.id = new UniqueId();
		}
		public long Magnitude
		{
			get
			{
				return (long)this.id;
			}
		}
		public void SetFill(ColorData fill)
		{
			this.fill = fill;
		}
		public Color Color
		{
			get
			{
				return this.fill[HighlightState.None];
			}
		}
		public ColorData Fill
		{
			get
			{
				return this.fill;
			}
		}
	}
}
