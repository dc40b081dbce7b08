/*
 * A WinForms label that, while VerticalAutoSize is on, resets its client height to fit its wrapped
 * text and keeps its width. Text changes, painting and every bounds change call AdjustHeight.
 */
using System; using System.Collections.Generic; using System.ComponentModel; using System.Drawing; using System.Windows.Forms;

namespace Charting {
	public class VerticallyAutosizingLabel: Label {
		/// <summary>
		/// Backing field for VerticalAutoSize. Turning it on also switches off the built-in
		/// AutoSize, so only this label's own height logic sizes it.
		/// </summary>
		private bool verticalAutoSize;

		/// <summary>
		/// Set to true to activate vertically autosizing. This only affects the client height.
		/// </summary>
		[Category("VerticallyAutosizingLabel"),
		Description("Set to true to activate vertically autosizing."),
		DefaultValue(false)]
		public virtual bool VerticalAutoSize { get { return verticalAutoSize; } set { if(verticalAutoSize != value) { verticalAutoSize = value; if(verticalAutoSize && AutoSize) AutoSize = false; AdjustHeight(); } } }
		public override string Text { get { return base.Text; } set { base.Text = value; AdjustHeight(); } }
		protected override void OnPaint(System.Windows.Forms.PaintEventArgs e) { base.OnPaint(e); AdjustHeight(); }
		protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified) { base.SetBoundsCore(x, y, width, height, specified); AdjustHeight(); }

		internal virtual void AdjustHeight() {
			if(!VerticalAutoSize) return;
			// Measures the text wrapped at the client width less horizontal padding, then adds
			// vertical padding and 10 pixels: a measured 27.3 with vertical padding 4 gives 28 + 4
			// + 10 = 42. The size is set only when it differs, so a repeat call with unchanged
			// text changes nothing.
			using(Graphics graphics = this.CreateGraphics()) { SizeF textSize = graphics.MeasureString(this.Text, this.Font, this.ClientSize.Width - Padding.Horizontal, StringFormat.GenericDefault); int height = (int)Math.Ceiling(textSize.Height) + Padding.Vertical + 10; if(ClientSize.Height != height) SetClientSizeCore(ClientSize.Width, height); }
		}
	}
}
