/*
 * Enumerations for axis scale, visibility and a nine-cell anchor grid.
 */
using System; using System.Collections.Generic; using System.Text; namespace Charting {
	public enum Scale: int { Linear = 0, Logarithmic = 1 }
	public enum Visibility: int { Hidden = 0, Visible = 1 }
	/// <summary>
	/// Anchor values run row by row as row times three plus column, so MiddleRight is 1 * 3 + 2 =
	/// 5.
	/// </summary>
	public enum Anchor: int { TopLeft = 0, TopCenter = 1, TopRight = 2, MiddleLeft = 3, MiddleCenter = 4, MiddleRight = 5, BottomLeft = 6, BottomCenter = 7, BottomRight = 8 }
}
