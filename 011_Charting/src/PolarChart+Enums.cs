/*
 * Polar chart direction and layer kinds; both enums start at zero.
 */
using System; using System.Collections.Generic; using System.Text; namespace S3.GUI {
	public enum PolarDirection:int { ClockWise, CounterClockWise }
	public enum PolarLayerType:int { Plot, Independent }
}
