using Highlighting;
using System.Drawing;
namespace s4dti
{
	/// <summary>
	/// A named theme colour: its plain colour, its colour per highlight state, and a number that
	/// tells paints apart.
	/// </summary>
	public interface IPaint
	{
		Color Color { get; }
		long Magnitude { get; }
		IStateColors Fill { get; }
	}
}
