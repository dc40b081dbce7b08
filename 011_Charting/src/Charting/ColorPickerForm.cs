/*
 * A popup form lets the user pick a color three ways: from a cached hue bitmap, by setting opacity
 * on a strip, or through the standard ColorDialog. On OK it hands the result to the owning
 * ColorButton. The mouse handlers on the color area and the strip write NewColor, and its setter
 * invalidates the previews so they repaint from the field. The form holds mouse capture while the
 * cursor is outside it, so a click outside its client area closes the form. OnClosed then clears
 * the owner's open flag.
 */
#region Using Directives

using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

#endregion

namespace Charting
{
	/// <summary>
	/// A form that allows the user to select a color.
	/// </summary>
	class ColorPickerForm : Form
	{
		#region Constructors

		public ColorPickerForm()
		{
			// Red appears at both ends so the hue gradient wraps back to where it started.
			_stops = new Color[]
  				{
  					Color.Red,
  					Color.Yellow,
  					Color.Green,
  					Color.Cyan,
  					Color.Blue,
  					Color.Magenta,
  					Color.Red,
  				};

			// There is one position per stop, evenly spaced in sixths from 0 to 1. ColorBlend
			// needs Colors and Positions to have the same length.
			_positions = new float[]
  				{
  					0F, 1F / 6F, 2F / 6F, 3F / 6F, 4F / 6F, 5F / 6F, 1F,
  				};

			_currentColor = Color.White;
			_newColor = Color.White;

			SetStyle(ControlStyles.DoubleBuffer, true);
			SetStyle(ControlStyles.UserPaint, true);
			SetStyle(ControlStyles.AllPaintingInWmPaint, true);

			// Hue gradient for the backing bitmap
			_interpolationColors = new ColorBlend(_stops.Length);
			_interpolationColors.Colors = _stops;
			_interpolationColors.Positions = _positions;

			InitializeComponent();

			// Capture makes the form receive mouse events even when the cursor is outside it.
			// OnMouseDown relies on this to close on an outside click.
			Capture = true;
		}

		#endregion

		#region Public Properties

		/// <summary>
		/// Gets or sets the color button that opened this form.
		/// </summary>
		public ColorButton OwnerButton
		{
			get { return _parent; }
			set { _parent = value; }
		}

		/// <summary>
		/// Gets or sets the current color.
		/// </summary>
		public Color CurrentColor
		{
			get { return _currentColor; }
			set
			{
				_currentColor = value;
				_pictureBoxCurrentColor.Invalidate();
			}
		}

		/// <summary>
		/// Gets or sets the new color.
		/// </summary>
		public Color NewColor
		{
			get { return _newColor; }
			// The transparency strip is invalidated as well, because its gradient uses the RGB
			// values and its marker uses the alpha.
			set
			{
				_newColor = value;
				_pictureBoxNewColor.Invalidate();
				_pictureBoxTransparency.Invalidate();
			}
		}

		#endregion

		#region Protected Methods

		/// <summary>
		/// The owner is only notified when one was assigned through OwnerButton.
		/// </summary>
		protected override void OnClosed(EventArgs e)
		{
			base.OnClosed(e);

			if (_parent != null)
			{
				_parent.IsPickerOpen = false;
				_parent.Refresh();
			}
		}

		/// <summary>
		/// While the cursor is inside, capture is released so the child picture boxes receive their
		/// own mouse events.
		/// </summary>
		protected override void OnMouseLeave(EventArgs e)
		{
			base.OnMouseLeave(e);

			// Keep capture while the mouse cursor is outside the dialog bounds
			Capture = !RectangleToScreen(ClientRectangle).Contains(Cursor.Position);
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);

			// Keep capture while the mouse cursor is outside the dialog bounds
			Capture = !RectangleToScreen(ClientRectangle).Contains(Cursor.Position);
		}

		/// <summary>
		/// Clicks land here outside the client area only because of capture. Those clicks close the
		/// form instead of being handled.
		/// </summary>
		protected override void OnMouseDown(MouseEventArgs e)
		{
			Rectangle formBounds = RectangleToScreen(ClientRectangle);
			if (!formBounds.Contains(Cursor.Position))
				Close();
			else
				base.OnMouseDown(e);
		}

		#endregion

		#region Private Methods

		/// <summary>
		/// The strip shows a checkerboard, then a left-to-right fade from transparent to the opaque
		/// RGB color, then a marker. Example: with a client width of 129 and alpha 128, cursor =
		/// round(128 * 128 / 255) = round(64.25) = 64.
		/// </summary>
		private void transparencyPicture_Paint(object sender, PaintEventArgs e)
		{
			Graphics g = e.Graphics;
			Rectangle rectangle = _pictureBoxTransparency.ClientRectangle;
			DrawCheckerboard(g, rectangle);

			// Create gradient for transparency overlay
			Color color = Color.FromArgb(_newColor.R, _newColor.G, _newColor.B);
			// The color was rebuilt with alpha 255, so the right end of the strip is fully opaque
			// whatever the current alpha is.
			LinearGradientBrush brush = new LinearGradientBrush(
				_pictureBoxTransparency.ClientRectangle,
				Color.Transparent,
				color,
				0F);

			Graphics gr = e.Graphics;
			LinearGradientBrush b = brush;

			gr.FillRectangle(b, rectangle);
			brush.Dispose();

			float percentage = (float)_newColor.A / 255F;
			int cursor = (int)Math.Round((_pictureBoxTransparency.ClientSize.Width - 1) * percentage);
			e.Graphics.DrawLine(Pens.Black, cursor, 0, cursor, _pictureBoxTransparency.ClientSize.Height);
			GraphicsPath p = new GraphicsPath();

			// The marker is a triangle 10 px wide sitting on the bottom edge, with its tip 5 px
			// above it at the cursor x.
			int triangleHalf = 5;
			p.AddLine(cursor - triangleHalf, _pictureBoxTransparency.ClientSize.Height - 1, cursor + triangleHalf, _pictureBoxTransparency.ClientSize.Height - 1);
			p.AddLine(cursor + triangleHalf, _pictureBoxTransparency.ClientSize.Height - 1, cursor, _pictureBoxTransparency.ClientSize.Height - triangleHalf - 1);
			p.AddLine(cursor, _pictureBoxTransparency.ClientSize.Height - triangleHalf - 1, cursor - triangleHalf, _pictureBoxTransparency.ClientSize.Height - 1);
			p.CloseFigure();

			e.Graphics.FillPath(Brushes.White, p);
			e.Graphics.DrawPath(Pens.Black, p);
			p.Dispose();
		}

		/// <summary>
		/// Cells are 4 px and alternate white and dark gray by the parity of i + j. Width and
		/// height are cut with Min against Right and Bottom, so the last cell is trimmed. Example:
		/// with width 10 the cell at i = 2 starts at 8 and is 2 px wide. The method is internal
		/// static so other classes can reuse it.
		/// </summary>
		internal static void DrawCheckerboard(Graphics g, Rectangle rectangle)
		{
			float gridSize = 4F;
			int numOfRects = (int)Math.Ceiling(rectangle.Width / gridSize);
			int numOfRows = (int)Math.Ceiling(rectangle.Height / gridSize);

			for (int i = 0; i <= numOfRects; ++i)
			{
				for (int j = 0; j <= numOfRows; ++j)
				{
					Brush brush = ((i + j) % 2 == 0) ? Brushes.White : Brushes.DarkGray;
					float left = rectangle.Left + i * gridSize;
					float top = rectangle.Top + j * gridSize;
					float width = Math.Min(gridSize, rectangle.Right - left);
					float height = Math.Min(gridSize, rectangle.Bottom - top);

					g.FillRectangle(brush, left, top, width, height);
				}
			}
		}

		/// <summary>
		/// The bitmap is built on the first paint, and again after each resize, at one pixel larger
		/// than the client area in each direction.
		/// </summary>
		private void colorBitmap_Paint(object sender, PaintEventArgs e)
		{
			if (_backgroundBitmap == null)
				_backgroundBitmap = DrawColorPickerBitmap(_pictureBoxColor.ClientSize.Width + 1, _pictureBoxColor.ClientSize.Height + 1);

			e.Graphics.DrawImage(_backgroundBitmap, 0, 0);
		}

		/// <summary>
		/// A vertical gradient runs through the hue stops from top to bottom. The
		/// InterpolationColors override the White and Black end colors. recRight, which lies on the
		/// left side, fades from black to transparent. recLeft fades from transparent to white. A
		/// 10 px band in the middle keeps the pure hue. Example: width 134 gives 0–62, a pure band
		/// from 62 to 72, then 72–134.
		/// </summary>
		private Bitmap DrawColorPickerBitmap(int width, int height)
		{
			Bitmap bitmap = new Bitmap(width, height);
			Graphics g = Graphics.FromImage(bitmap);

			int offset = 5;
			Rectangle recRight = new Rectangle(0, 0, (width / 2) - offset, height);
			Rectangle recLeft = new Rectangle((width / 2) + offset, 0, (width / 2) - offset, height);

			LinearGradientBrush brushMain = new LinearGradientBrush(new Rectangle(0, 0, width, height), Color.White, Color.Black, 90.0F);
			brushMain.InterpolationColors = _interpolationColors;
			brushMain.WrapMode = WrapMode.TileFlipY;
			g.FillRectangle(brushMain, new Rectangle(0, 0, width, height));

			LinearGradientBrush brushRight = new LinearGradientBrush(recRight, Color.Black, Color.Transparent, 0F);
			brushRight.WrapMode = WrapMode.TileFlipX;

			LinearGradientBrush brushLeft = new LinearGradientBrush(recLeft, Color.Transparent, Color.White, 0F);
			brushLeft.WrapMode = WrapMode.TileFlipX;

			g.FillRectangle(brushRight, recRight);
			g.FillRectangle(brushLeft, recLeft);
			brushMain.Dispose();
			brushRight.Dispose();
			brushLeft.Dispose();
			g.Dispose();
			return bitmap;
		}

		/// <summary>
		/// Dropping the cached bitmap and invalidating makes the next paint rebuild it at the new
		/// size.
		/// </summary>
		private void colorPictureBox_Resize(object sender, EventArgs e)
		{
			if (_backgroundBitmap != null)
				_backgroundBitmap.Dispose();
			_backgroundBitmap = null;
			_pictureBoxColor.Invalidate();
		}

		/// <summary>
		/// Close runs OnClosed, which resets the owner's open flag after SetColor.
		/// </summary>
		private void buttonOK_Click(object sender, EventArgs e)
		{
			_parent.SetColor(_newColor);
			Close();
		}

		private void currentColorPicture_Paint(object sender, PaintEventArgs e)
		{
			DrawCheckerboard(e.Graphics, _pictureBoxCurrentColor.ClientRectangle);
			using (Brush b = new SolidBrush(_currentColor))
				e.Graphics.FillRectangle(b, _pictureBoxCurrentColor.ClientRectangle);
		}

		private void newColorPicture_Paint(object sender, PaintEventArgs e)
		{
			DrawCheckerboard(e.Graphics, _pictureBoxNewColor.ClientRectangle);
			using (Brush b = new SolidBrush(_newColor))
				e.Graphics.FillRectangle(b, _pictureBoxNewColor.ClientRectangle);
		}

		/// <summary>
		/// Nothing happens before the first paint, or when a drag leaves the bitmap and produces
		/// negative or too-large coordinates. The sampled RGB keeps the alpha already chosen on the
		/// strip.
		/// </summary>
		private void GetColorFromBitmap(int x, int y)
		{
			if (null != _backgroundBitmap)
			{
				if (x >= 0 && y >= 0)
				{
					// Make sure the point lies inside the bitmap
					if (x < _backgroundBitmap.Width && y < _backgroundBitmap.Height)
					{
						Color color = _backgroundBitmap.GetPixel(x, y);
						NewColor = Color.FromArgb(_newColor.A, color.R, color.G, color.B);
					}
				}
			}
		}

		/// <summary>
		/// This maps x linearly onto alpha 0–255, the inverse of the marker position in the paint
		/// handler. Example: with a client width of 129, x = 64 gives 255 * 64 / 128 = 127.5, which
		/// rounds to 128. A drag past either edge gives values outside the range, so they are
		/// clamped.
		/// </summary>
		private void SetTransparencyFromMouseDown(int x)
		{
			int value = (int)Math.Round(255F * x / (_pictureBoxTransparency.ClientSize.Width - 1));

			if (value > 255)
				value = 255;
			else if (value < 0)
				value = 0;

			NewColor = Color.FromArgb(value, _newColor.R, _newColor.G, _newColor.B);
		}

		#endregion

		#region Private Methods - Events

		private void transparencyPicture_MouseClick(object sender, MouseEventArgs e)
		{
			SetTransparencyFromMouseDown(e.X);
		}

		/// <summary>
		/// Setting the flag lets MouseMove keep updating alpha until MouseUp.
		/// </summary>
		private void transparencyPicture_MouseDown(object sender, MouseEventArgs e)
		{
			SetTransparencyFromMouseDown(e.X);
			_newTransSelInProgress = true;
		}

		private void transparencyPicture_MouseMove(object sender, MouseEventArgs e)
		{
			if (_newTransSelInProgress)
				SetTransparencyFromMouseDown(e.X);
		}

		private void transparencyPicture_MouseUp(object sender, MouseEventArgs e)
		{
			if (_newTransSelInProgress)
				SetTransparencyFromMouseDown(e.X);
			_newTransSelInProgress = false;
		}

		/// <summary>
		/// Only the left button starts a drag. The moved flag is reset so a plain click is left to
		/// MouseClick.
		/// </summary>
		private void colorBitmap_MouseDown(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left)
			{
				_colorBitmapMouseDown = true;
				_colorBitmapMouseMoved = false;
			}
		}

		private void colorBitmap_MouseMove(object sender, MouseEventArgs e)
		{
			if (_colorBitmapMouseDown)
			{
				_colorBitmapMouseMoved = true;
				GetColorFromBitmap(e.X, e.Y);
			}
		}

		/// <summary>
		/// The final point is sampled only after a real drag. Without a move, MouseClick does the
		/// sampling instead.
		/// </summary>
		private void colorBitmap_MouseUp(object sender, MouseEventArgs e)
		{
			if (_colorBitmapMouseDown && _colorBitmapMouseMoved) GetColorFromBitmap(e.X, e.Y);
			_colorBitmapMouseDown = false;
			_colorBitmapMouseMoved = false;
		}

		/// <summary>
		/// Double clicks report Clicks = 2 and are ignored.
		/// </summary>
		private void colorBitmap_MouseClick(object sender, MouseEventArgs e)
		{
			if (1 == e.Clicks)
			{
				if (e.Button == MouseButtons.Left)
				{
					GetColorFromBitmap(e.X, e.Y);
				}
			}
		}

		/// <summary>
		/// The dialog is given the opaque RGB. The existing alpha is put back onto the color it
		/// returns.
		/// </summary>
		private void colorDialogButton_Click(object sender, EventArgs e)
		{
			ColorDialog dialog = new ColorDialog();
			dialog.Color = Color.FromArgb(_newColor.R, _newColor.G, _newColor.B);
			if (DialogResult.OK == dialog.ShowDialog(this))
			{
				NewColor = Color.FromArgb(_newColor.A, dialog.Color.R, dialog.Color.G, dialog.Color.B);
			}
		}

		#endregion

		#region Designer Generated Code

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this._pictureBoxTransparency = new System.Windows.Forms.PictureBox();
			this._pictureBoxColor = new System.Windows.Forms.PictureBox();
			this.label1 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this._pictureBoxCurrentColor = new System.Windows.Forms.PictureBox();
			this._pictureBoxNewColor = new System.Windows.Forms.PictureBox();
			this.button1 = new System.Windows.Forms.Button();
			this.label3 = new System.Windows.Forms.Label();
			this.label4 = new System.Windows.Forms.Label();
			this.smallButtonColorDialog1 = new Charting.SmallColorButton();
			((System.ComponentModel.ISupportInitialize)(this._pictureBoxTransparency)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._pictureBoxColor)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._pictureBoxCurrentColor)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._pictureBoxNewColor)).BeginInit();
			this.SuspendLayout();
			//
			// pictureBoxTransparency
			//
			this._pictureBoxTransparency.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this._pictureBoxTransparency.Cursor = System.Windows.Forms.Cursors.Hand;
			this._pictureBoxTransparency.Location = new System.Drawing.Point(3, 121);
			this._pictureBoxTransparency.Name = "pictureBoxTransparency";
			this._pictureBoxTransparency.Size = new System.Drawing.Size(133, 21);
			this._pictureBoxTransparency.TabIndex = 0;
			this._pictureBoxTransparency.TabStop = false;
			this._pictureBoxTransparency.MouseDown += new System.Windows.Forms.MouseEventHandler(this.transparencyPicture_MouseDown);
			this._pictureBoxTransparency.MouseMove += new System.Windows.Forms.MouseEventHandler(this.transparencyPicture_MouseMove);
			this._pictureBoxTransparency.MouseClick += new System.Windows.Forms.MouseEventHandler(this.transparencyPicture_MouseClick);
			this._pictureBoxTransparency.Paint += new System.Windows.Forms.PaintEventHandler(this.transparencyPicture_Paint);
			this._pictureBoxTransparency.MouseUp += new System.Windows.Forms.MouseEventHandler(this.transparencyPicture_MouseUp);
			//
			// pictureBoxColor
			//
			this._pictureBoxColor.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this._pictureBoxColor.Cursor = System.Windows.Forms.Cursors.Cross;
			this._pictureBoxColor.Location = new System.Drawing.Point(3, 19);
			this._pictureBoxColor.Name = "pictureBoxColor";
			this._pictureBoxColor.Size = new System.Drawing.Size(133, 83);
			this._pictureBoxColor.TabIndex = 1;
			this._pictureBoxColor.TabStop = false;
			this._pictureBoxColor.MouseDown += new System.Windows.Forms.MouseEventHandler(this.colorBitmap_MouseDown);
			this._pictureBoxColor.MouseMove += new System.Windows.Forms.MouseEventHandler(this.colorBitmap_MouseMove);
			this._pictureBoxColor.Paint += new System.Windows.Forms.PaintEventHandler(this.colorBitmap_Paint);
			this._pictureBoxColor.Resize += new System.EventHandler(this.colorPictureBox_Resize);
			this._pictureBoxColor.MouseClick += new System.Windows.Forms.MouseEventHandler(this.colorBitmap_MouseClick);
			this._pictureBoxColor.MouseUp += new System.Windows.Forms.MouseEventHandler(this.colorBitmap_MouseUp);
			//
			// label1
			//
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(142, 3);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(44, 13);
			this.label1.TabIndex = 2;
			this.label1.Text = "Current:";
			//
			// label2
			//
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point(142, 45);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(32, 13);
			this.label2.TabIndex = 3;
			this.label2.Text = "New:";
			//
			// pictureBoxCurrentColor
			//
			this._pictureBoxCurrentColor.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this._pictureBoxCurrentColor.Location = new System.Drawing.Point(145, 19);
			this._pictureBoxCurrentColor.Name = "pictureBoxCurrentColor";
			this._pictureBoxCurrentColor.Size = new System.Drawing.Size(51, 23);
			this._pictureBoxCurrentColor.TabIndex = 4;
			this._pictureBoxCurrentColor.TabStop = false;
			this._pictureBoxCurrentColor.Paint += new System.Windows.Forms.PaintEventHandler(this.currentColorPicture_Paint);
			//
			// pictureBoxNewColor
			//
			this._pictureBoxNewColor.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this._pictureBoxNewColor.Location = new System.Drawing.Point(145, 61);
			this._pictureBoxNewColor.Name = "pictureBoxNewColor";
			this._pictureBoxNewColor.Size = new System.Drawing.Size(51, 23);
			this._pictureBoxNewColor.TabIndex = 5;
			this._pictureBoxNewColor.TabStop = false;
			this._pictureBoxNewColor.Paint += new System.Windows.Forms.PaintEventHandler(this.newColorPicture_Paint);
			//
			// button1
			//
			this.button1.Location = new System.Drawing.Point(145, 119);
			this.button1.Name = "button1";
			this.button1.Size = new System.Drawing.Size(51, 23);
			this.button1.TabIndex = 6;
			this.button1.Text = "OK";
			this.button1.UseVisualStyleBackColor = true;
			this.button1.Click += new System.EventHandler(this.buttonOK_Click);
			//
			// label3
			//
			this.label3.AutoSize = true;
			this.label3.Location = new System.Drawing.Point(3, 3);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(34, 13);
			this.label3.TabIndex = 7;
			this.label3.Text = "Color:";
			//
			// label4
			//
			this.label4.AutoSize = true;
			this.label4.Location = new System.Drawing.Point(3, 105);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(46, 13);
			this.label4.TabIndex = 8;
			this.label4.Text = "Opacity:";
			//
			// smallButtonColorDialog
			//
			this.smallButtonColorDialog1.BackColor = System.Drawing.Color.Transparent;
			this.smallButtonColorDialog1.Cursor = System.Windows.Forms.Cursors.Hand;
			this.smallButtonColorDialog1.Location = new System.Drawing.Point(126, 6);
			this.smallButtonColorDialog1.Name = "smallButtonColorDialog";
			this.smallButtonColorDialog1.Size = new System.Drawing.Size(10, 10);
			this.smallButtonColorDialog1.TabIndex = 9;
			this.smallButtonColorDialog1.Click += new System.EventHandler(this.colorDialogButton_Click);
			//
			// ColorSelectionControl
			//
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(198, 147);
			this.ControlBox = false;
			this.Controls.Add(this.label4);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.button1);
			this.Controls.Add(this.smallButtonColorDialog1);
			this.Controls.Add(this._pictureBoxNewColor);
			this.Controls.Add(this._pictureBoxCurrentColor);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.label1);
			this.Controls.Add(this._pictureBoxColor);
			this.Controls.Add(this._pictureBoxTransparency);
			this.DoubleBuffered = true;
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Name = "ColorSelectionControl";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.TopMost = true;
			((System.ComponentModel.ISupportInitialize)(this._pictureBoxTransparency)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._pictureBoxColor)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._pictureBoxCurrentColor)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._pictureBoxNewColor)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.PictureBox _pictureBoxTransparency;
		private System.Windows.Forms.PictureBox _pictureBoxColor;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.PictureBox _pictureBoxCurrentColor;
		private System.Windows.Forms.PictureBox _pictureBoxNewColor;
		private System.Windows.Forms.Button button1;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label4;
		private SmallColorButton smallButtonColorDialog1;

		#endregion

		#region Private Fields

		/// <summary>
		/// This is the owner button: it is told on close and receives the color on OK.
		/// </summary>
		private ColorButton _parent;
		/// <summary>
		/// Null until the first paint and after each resize of the color picture box.
		/// </summary>
		private Bitmap _backgroundBitmap;
		private ColorBlend _interpolationColors;
		private Color[] _stops;
		private float[] _positions;
		private Color _currentColor;
		private Color _newColor;
		/// <summary>
		/// True from MouseDown until MouseUp on the transparency strip.
		/// </summary>
		private bool _newTransSelInProgress = false;
		/// <summary>
		/// True from a left-button MouseDown until MouseUp on the color bitmap.
		/// </summary>
		private bool _colorBitmapMouseDown = false;
		/// <summary>
		/// Set by the first move during a drag, so MouseUp knows whether to sample.
		/// </summary>
		private bool _colorBitmapMouseMoved = false;

		#endregion
	}
}
