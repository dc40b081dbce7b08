/*
 * Holds the single highlighted grid position and raises Changed only when that position or its
 * on-off state changes.
 */
using System;

namespace Licensing {

	class HighlightState: IPositionSetter {

		public void Highlight(int row, int column) {
			if(this.row!=row||this.column!=column||!isHighlighted) {
				this.row=row;
				this.column=column;
				isHighlighted=true;
				RaiseChanged();
			}
		}
		public void ClearHighlight(int row, int column) {
			// Only the currently highlighted cell can clear it, so leaving a cell that another
			// cell has already replaced does nothing.
			if(this.row==row&&this.column==column&&isHighlighted) {
				isHighlighted=false;
				RaiseChanged();
			}
		}

		public event Action Changed;

		void RaiseChanged() {
			Changed?.Invoke();
		}

		bool isHighlighted;
		int row, column;

		public bool IsHighlighted { get { return isHighlighted; } }
		public int Row { get { return row; } }
		public int Column { get { return column; } }
	}
}
