using System; using System.Collections.Generic; using System.Text; using System.Threading;
namespace Charting {
	/// <summary>
	/// Each name's number equals its digit, zero to five.
	/// </summary>
	public enum PaletteColor :int { Color0 = 0, Color1 = 1, Color2 = 2, Color3 = 3, Color4 = 4, Color5 = 5 }
}
