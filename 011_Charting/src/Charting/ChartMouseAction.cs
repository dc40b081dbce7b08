using System; using System.Collections.Generic; using System.Text; using System.Threading;
namespace Charting {
	/// <summary>
	/// The part of the chart that a point lies in (ChartControl's hit test).
	/// </summary>
	public enum ChartMouseAction :int { None = 0, PlotArea = 1, XAxis = 2, LeftYAxis = 3, RightYAxis = 4, Title = 5 }
}
