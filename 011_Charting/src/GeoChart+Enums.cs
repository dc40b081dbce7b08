/*
 * Enumerations for the geo chart's orientation, angle intervals, tick priorities and layer types.
 */
using System; using System.Collections.Generic; using System.Text; namespace S3.GUI { using Charting;
	public enum GeoOrientation: Int32 { Top, Right, Bottom, Left }
	/// <summary>
	/// Each interval is its own bit, so several intervals can be combined in one value.
	/// </summary>
	[Flags, Serializable]
	public enum ChartIntervals { [EnumDescription("10°")]Degrees10 = 1 << 0, [EnumDescription("15°")]Degrees15 = 1 << 1, [EnumDescription("30°")]Degrees30 = 1 << 2, [EnumDescription("45°")]Degrees45 = 1 << 3, [EnumDescription("60°")]Degrees60 = 1 << 4, [EnumDescription("90°")]Degrees90 = 1 << 5 }
	/// <summary>
	/// All is (1 &lt;&lt; 8) - 1 = 255, which sets bits 0 to 7: the five named priorities plus
	/// three unnamed bits.
	/// </summary>
	[Flags]
	public enum TickPriorities: int { Lowest = 1 << 0, Low = 1 << 1, Medium = 1 << 2, High = 1 << 3, Highest = 1 << 4, All = ( 1 << 8 ) - 1 }
	public enum LayerType: int { Independent, Plot1, Plot2 }
}
