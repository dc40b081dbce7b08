using System; using System.Collections.Generic; using System.Text; namespace Charting {
	/// <summary>
	/// Values start at one, so zero names no mouse event.
	/// </summary>
	public enum ChartMouseButtonState: int { Click = 1, DoubleClick = 2, Move = 3, Up = 4, Down = 5, Wheel = 6 }
	public enum SeriesMode: int { Default = 0, Alternate = 1, Extended = 2 }
	/// <summary>
	/// Zero is Primary, the value of an unset field.
	/// </summary>
	public enum AxisKind: int { Primary = 0, Secondary = 1, Tertiary = 2 }
}
