using System; using System.Collections.Generic; using System.Text; namespace Charting {
	/// <summary>
	/// Values start at one, so zero names no shape.
	/// </summary>
	public enum MarkerShape: int { Circle = 1, Square = 2, Triangle = 3, Diamond = 4, Cross = 5, Star = 6 }
	public enum SeriesMode: int { Default = 0, Alternate = 1, Extended = 2 }
	/// <summary>
	/// Zero is Primary, the value of an unset field.
	/// </summary>
	public enum AxisKind: int { Primary = 0, Secondary = 1, Tertiary = 2 }
}
