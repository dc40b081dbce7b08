using S3.GUI;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Charting
{
	public class OpacitySlider : TransparentPanel
	{
		private IContainer components;

		private int opacity = 50;

		private bool horizontal = true;

		private int handleSize = 4;
		public event EventHandler ValueChanged;
		[Category("OpacitySlider"), Description("Show gradient horizontally or vertically?"), DefaultValue(true)]
		public bool Horizontal
		{
			get
			{
				return this.horizontal;
			}
			set
			{
				if (this.horizontal != value)
				{
					this.horizontal = value;
					base.Invalidate();
				}
			}
		}
		[Category("OpacitySlider"), Description("Pixel size for the sliders."), DefaultValue(5)]
		public int HandleSize
		{
			get
			{
				return this.handleSize;
			}
			set
			{
				if (value < 0)
				{
					value = 0;
				}
				if (this.handleSize != value)
				{
					this.handleSize = value;
					base.Invalidate();
				}
			}
		}
		[Category("OpacitySlider"), Description("Current value of opacity. 0=transparent, 100=opaque."), DefaultValue(50)]
		public int Opacity
		{
			get
			{
				return this.opacity;
			}
			set
			{
				if (value < 0)
				{
					value = 0;
				}
				if (value > 100)
				{
					value = 100;
				}
				if (this.opacity != value)
				{
					this.opacity = value;
					if (this.ValueChanged != null)
					{
						this.ValueChanged(this, new EventArgs());
					}
					base.Invalidate();
				}
			}
		}
		public OpacitySlider()
		{
			this.InitializeComponent();
			this.Cursor = Cursors.Hand;
		}
		private void UpdateValueFromPoint(Point location)
		{
			if (this.horizontal)
			{
				this.Opacity = (int)Math.Round(100f * location.X / (base.ClientSize.Width - 1));
			}
			else
			{
				this.Opacity = (int)Math.Round(100f * (base.ClientSize.Height - 1 - location.Y) / (base.ClientSize.Height - 1));
			}
		}
		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);
			if (e.Button == MouseButtons.Left)
			{
				this.UpdateValueFromPoint(e.Location);
			}
		}
		protected override void OnMouseClick(MouseEventArgs e)
		{
			base.OnMouseClick(e);
			if (e.Button == MouseButtons.Left && e.Clicks == 1)
			{
				this.UpdateValueFromPoint(e.Location);
			}
		}
		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			Graphics graphics = e.Graphics;
			Rectangle clientRectangle = base.ClientRectangle;
			this.DrawCheckerboard(graphics, clientRectangle);
			Color backColor = this.BackColor;
			Color color = Color.FromArgb(backColor.R, this.BackColor.G, this.BackColor.B);
			float angle = this.horizontal ? 0f : 270f;
			Rectangle gradientRectangle = base.ClientRectangle;
			gradientRectangle.Inflate(2, 2);
			LinearGradientBrush gradientBrush = new LinearGradientBrush(gradientRectangle, Color.Transparent, color, angle);
			e.Graphics.FillRectangle(gradientBrush, gradientRectangle);
			gradientBrush.Dispose();
			float fraction = 0.01f * this.Opacity;
			e.Graphics.SmoothingMode = SmoothingMode.HighQuality;
			if (this.horizontal)
			{
				int x = (int)Math.Round((base.ClientSize.Width - 1) * fraction);
				e.Graphics.DrawLine(Pens.Black, x, 0, x, base.ClientSize.Height);
				GraphicsPath bottomHandle = new GraphicsPath();
				bottomHandle.AddLine(x - this.HandleSize, base.ClientSize.Height - 1, x + this.HandleSize, base.ClientSize.Height - 1);
				bottomHandle.AddLine(x + this.HandleSize, base.ClientSize.Height - 1, x, base.ClientSize.Height - this.HandleSize - 1);
				bottomHandle.AddLine(x, base.ClientSize.Height - this.HandleSize - 1, x - this.HandleSize, base.ClientSize.Height - 1);
				bottomHandle.CloseFigure();
				e.Graphics.FillPath(Brushes.White, bottomHandle);
				e.Graphics.DrawPath(Pens.Black, bottomHandle);
				bottomHandle.Dispose();
				GraphicsPath topHandle = new GraphicsPath();
				topHandle.AddLine(x - this.HandleSize, 0, x + this.HandleSize, 0);
				topHandle.AddLine(x + this.HandleSize, 0, x, this.HandleSize);
				topHandle.AddLine(x, this.HandleSize, x - this.HandleSize, 0);
				topHandle.CloseFigure();
				e.Graphics.FillPath(Brushes.White, topHandle);
				e.Graphics.DrawPath(Pens.Black, topHandle);
				topHandle.Dispose();
			}
			else
			{
				int y = base.ClientSize.Height - 1 - (int)Math.Round((base.ClientSize.Height - 1) * fraction);
				e.Graphics.DrawLine(Pens.Black, 0, y, base.ClientSize.Width, y);
				GraphicsPath leftHandle = new GraphicsPath();
				leftHandle.AddLine(0, y - this.HandleSize, 0, y + this.HandleSize);
				leftHandle.AddLine(0, y + this.HandleSize, this.HandleSize, y);
				leftHandle.AddLine(this.HandleSize, y, 0, y - this.HandleSize);
				leftHandle.CloseFigure();
				e.Graphics.FillPath(Brushes.White, leftHandle);
				e.Graphics.DrawPath(Pens.Black, leftHandle);
				leftHandle.Dispose();
				GraphicsPath rightHandle = new GraphicsPath();
				rightHandle.AddLine(base.ClientSize.Width - 1, y - this.handleSize, base.ClientSize.Width - 1, y + this.handleSize);
				rightHandle.AddLine(base.ClientSize.Width - 1, y + this.handleSize, base.ClientSize.Width - 1 - this.handleSize, y);
				rightHandle.AddLine(base.ClientSize.Width - 1 - this.handleSize, y, base.ClientSize.Width - 1, y - this.handleSize);
				rightHandle.CloseFigure();
				e.Graphics.FillPath(Brushes.White, rightHandle);
				e.Graphics.DrawPath(Pens.Black, rightHandle);
				rightHandle.Dispose();
			}
		}
		internal void DrawCheckerboard(Graphics graphics, Rectangle bounds)
		{
			float cellSize = 4f;
			int columns = (int)Math.Ceiling(bounds.Width / cellSize);
			int rows = (int)Math.Ceiling(bounds.Height / cellSize);
			for (int i = 0; i < columns; i++)
			{
				for (int j = 0; j < rows; j++)
				{
					Brush brush = (i + j) % 2 == 0 ? Brushes.White : Brushes.DarkGray;
					graphics.FillRectangle(brush, bounds.Left + i * cellSize, bounds.Top + j * cellSize, cellSize, cellSize);
				}
			}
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
			this.components = new System.ComponentModel.Container();
		}
	}
}
