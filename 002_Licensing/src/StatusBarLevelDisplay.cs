/*
 * Writes formatted points, optionally with a value, to one status bar label; each Show method
 * makes the label visible and leaves the text to the injected formatter.
 */
using System.ComponentModel.Composition;
using System.Windows.Forms;


namespace Licensing
{
	[System.ComponentModel.Composition.Export]
	internal class StatusBarLevelDisplay : Licensing.IFadeController
	{
		private readonly System.Windows.Forms.ToolStripStatusLabel statusLabel;
		private readonly Licensing.ILabelFormatter formatter;
		public StatusBarLevelDisplay(System.Windows.Forms.ToolStripStatusLabel statusLabel, Licensing.ILabelFormatter formatter)
		{
			Validation.ArgumentGuard.ThrowIfNull(statusLabel);
			Validation.ArgumentGuard.ThrowIfNull(formatter);
			this.statusLabel = statusLabel;
			this.formatter = formatter;
		}
		public void ShowPointWithValue(EventRunner.Point3D point, double value)
		{
			statusLabel.Visible = true;
			statusLabel.Text = formatter.FormatPointWithValue(point, value);
		}
		public void ShowPoint(EventRunner.Point3D point)
		{
			statusLabel.Visible = true;
			statusLabel.Text = formatter.FormatPoint(point);
		}
		public void ShowPoint2D(EventRunner.Point2D point)
		{
			statusLabel.Visible = true;
			statusLabel.Text = formatter.FormatCoordinates(point);
		}
		public void ShowPoint2DWithValue(EventRunner.Point2D point, double value)
		{
			statusLabel.Visible = true;
			statusLabel.Text = formatter.FormatCoordinatesWithValue(point, value);
		}
		public void Clear()
		{
			// Only the text is emptied; the label's visibility stays as the last Show call left
			// it, so it remains visible.
			statusLabel.Text = "";
		}
	}
}
