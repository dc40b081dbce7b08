/*
 * Numbered stages of a plot's lifecycle, with None as zero.
 */
using System; using System.Collections.Generic; using System.Text; namespace Charting {
	public enum PlotStage: int { None = 0, Initializing = 1, Ready = 2, Running = 3, Stopping = 4, Stopped = 5 }
}
