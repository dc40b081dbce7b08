using System.Drawing;
using System.Windows.Forms;
namespace Charting
{
	public class TransparentPanel : Panel
	{
		private System.ComponentModel.Container components;
		public TransparentPanel()
		{
			this.SetStyle(ControlStyles.SupportsTransparentBackColor, true);
			this.SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
			this.SetStyle(ControlStyles.UserPaint, true);
			this.SetStyle(ControlStyles.ResizeRedraw, true);
			this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			this.UpdateStyles();
			this.InitializeComponent();
		}
		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}
		private void InitializeComponent()
		{
			this.SuspendLayout();
			this.BackColor = Color.Transparent;
			this.Name = "TransparentPanel";
			this.ResumeLayout(false);
		}
	}
}
