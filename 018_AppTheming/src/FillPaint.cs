/*
 * Paint backed by a replaceable set of per-state colours: Color reads the HighlightState.None
 * entry on every call, and Magnitude comes from an id made once in the constructor.
 */
using Highlighting;
using System.Drawing;
namespace s4dti
{
	internal class FillPaint : IPaint
	{
		private readonly UniqueId id;
		private IStateColors fill;
		internal FillPaint(IStateColors fill)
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
		public void SetFill(IStateColors fill)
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
		public IStateColors Fill
		{
			get
			{
				return this.fill;
			}
		}
	}
}
