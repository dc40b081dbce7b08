/*
 * Callback interface told when a curve item is added, moved between indexes, or ended.
 */
using System; using System.Collections.Generic; using System.Text; namespace Charting {
	public interface IChartListener {
		void Added(CurveItem item);
		void Moved(CurveItem item, int oldIndex, int newIndex);
		void End(CurveItem curtain);
	}
}
