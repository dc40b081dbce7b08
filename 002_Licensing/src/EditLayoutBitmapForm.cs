/*
 * A modal dialog for placing a bitmap under a drawing: the user loads an image, drags two handle
 * points A and B on it, and enters the real length between them, an opacity percentage and the
 * real position of point A. The ImageOverlay in `overlay` is the shared state. The numeric boxes
 * write into it, and UpdateControls copies it back with `updatingControls` raised so the offset
 * and length handlers ignore those writes. panelImage_Paint fits the image into the panel and
 * records imageLeft, imageTop and scale, which ToScreen, ToImage, hit testing and dragging then
 * reuse, so those only line up after a paint. Callers fill it with SetImage, run ShowEditor, and
 * read the result back through HasImage and the value properties.
 */
using BRASATRA.Focus;
using S3.GUI;
using Persistence2;
using Charting;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Windows.Forms;

namespace Licensing
{
    /// <summary>
    /// Callers hand data in through SetImage and read results through HasImage, Image, ImageScale,
    /// HeightMeters, Position, PointA and PointB, all of which read `overlay`.
    /// </summary>
    internal class EditLayoutBitmapForm : Form, s4fgi.MappingCalculationUi
    {
        /// <summary>
        /// Half the side of a square handle, in screen pixels; DrawReferenceLine draws with it, and
        /// HitTestPoints uses it as the grab tolerance on each axis.
        /// </summary>
        private const int HandleSize = 7;

        /// <summary>
        /// Axis caption for the X box; UpdateControls appends the unit suffix to it.
        /// </summary>
        private readonly string xOffsetText;

        private readonly string yOffsetText;

        private ImageOverlay overlay;

        /// <summary>
        /// Left edge of the drawn image in panel pixels, written by each panelImage_Paint and read
        /// by ToScreen and ToImage.
        /// </summary>
        private int imageLeft;

        private int imageTop;

        /// <summary>
        /// Image pixels per screen pixel, 1 when the image fits the panel and larger when it is
        /// shrunk. Example: a 2000 px wide image in a 1020 px panel (1000 px after margins) gives
        /// 2.
        /// </summary>
        private float scale = 1f;

        /// <summary>
        /// Which handle is being dragged: -1 none, 0 point A, 1 point B. MouseDown sets it and
        /// MouseUp clears it.
        /// </summary>
        private int draggedPoint = -1;

        /// <summary>
        /// Distance in image pixels from the grabbed handle to the cursor at mouse-down, so the
        /// handle keeps its grip instead of jumping under the cursor.
        /// </summary>
        private PointF dragOffset = PointF.Empty;

        /// <summary>
        /// Raised while UpdateControls writes the boxes, so their ValueChanged handlers don't write
        /// those values back as user edits.
        /// </summary>
        private bool updatingControls;

        /// <summary>
        /// Cursor position in image pixels with Y measured upward, as ToImage returns it;
        /// panelZoom_Paint flips it back to bitmap rows.
        /// </summary>
        private PointF zoomCenter = PointF.Empty;

        /// <summary>
        /// Real-world rectangle that a newly loaded image is fitted into; when it is empty, no
        /// fitting is done.
        /// </summary>
        private RectangleF targetRectangle = RectangleF.Empty;

        private IContainer components;

        private Button buttonChangeImage;

        private Button buttonOK;

        private OpenFileDialog openFileDialog;

        private Button buttonCancel;

        private TransparentPanel panelImage;

        private TransparentPanel panelZoom;

        private Panel panelZoomContainer;

        private GroupBox groupBox1;

        private NumericUpDown numericUpDownYOffset;

        private Label labelYOffset;

        private NumericUpDown numericUpDownXOffset;

        private Label labelXOffset;

        private GroupBox groupBox2;

        private NumericUpDown numericUpDownLineLength;

        private Label labelLineLength;

        private GroupBox groupBox3;

        private NumericUpDown numericUpDownOpacity;

        private SplitContainer splitContainer1;

        private Button buttonRemove;

        private Panel panelOKButton;

        public EditLayoutBitmapForm(string xOffsetText, string yOffsetText, RectangleF targetRectangle, IProjectSettings settings)
        {
            new FormStateKeeper(this);
            this.InitializeComponent();
            this.buttonCancel.Text = Strings.CommonLabelCancel;
            this.buttonOK.Text = Strings.CommonLabelOk;
            this.Icon = settings.ProductIconFile;
            this.xOffsetText = xOffsetText;
            this.yOffsetText = yOffsetText;
            // SetImage later replaces this with the section rectangle.
            this.TargetRectangle = targetRectangle;
        }

        public ImageOverlay Overlay
        {
            get { return this.overlay; }
            // A null value is stored without touching the controls; Form_Shown later swaps a null
            // overlay for an empty one.
            set
            {
                this.overlay = value;
                if (this.overlay != null)
                {
                    this.UpdateControls();
                }
            }
        }

        public RectangleF TargetRectangle
        {
            get { return this.targetRectangle; }
            set { this.targetRectangle = value; }
        }

        public event Action Cancelled;

        public event Action Finished;

        /// <summary>
        /// The side view's layout image goes in as the renderable holds it: the image, its opacity
        /// as a fraction, its height in metres, where point A stands and the two pixel points; a
        /// new image is fitted into the section from the origin to its upper corner.
        /// </summary>
        public void SetImage(Bitmap image, double width, double height, S4.Core.Point2D sectionMax, S4.Core.Point2D foreground, S4.Core.Point2D background, S4.Core.Point2D border)
        {
            // The section from the origin to sectionMax becomes the fitting target for any image
            // picked later with Change Image.
            this.TargetRectangle = new RectangleF(0f, 0f, (float)sectionMax.X, (float)sectionMax.Y);
            ImageOverlay edited = new ImageOverlay();
            // Without an image or a positive height the overlay stays empty, so the boxes are
            // disabled and Form_Shown opens the file dialog at once.
            if (image != null && height > 0.0)
            {
                edited.Image = image;
                // The fraction becomes a percentage, 0.5 becoming 50; ImageScale divides by 100
                // again.
                edited.Opacity = (int)(width * 100.0);
                edited.SetRealPosition((float)foreground.X, (float)foreground.Y);
                edited.PointA = new Point((int)background.X, (int)background.Y);
                edited.PointB = new Point((int)border.X, (int)border.Y);
                // Real length of the A–B line: its pixel length times metres per image row.
                // Example: A to B is 300 px, height 10 m, image 600 px high, giving 300 × 10 / 600
                // = 5 m.
                edited.Distance = (float)((border - background).Length * height / image.Height);
            }
            this.Overlay = edited;
        }

        /// <summary>
        /// Shows the dialog; OK reports finished, anything else cancelled.
        /// </summary>
        public void ShowEditor()
        {
            // If no handler is attached to the chosen event, the delegate is null and the
            // null-conditional call does nothing. The Remove button also closes with OK, so it
            // reports Finished too.
            Action done = this.ShowDialog() == DialogResult.OK ? this.Finished : this.Cancelled;
            done?.Invoke();
        }

        public void CloseEditor()
        {
            this.Dispose();
        }

        /// <summary>
        /// After Cancel this stays false even if an image was loaded.
        /// </summary>
        public bool HasImage => this.DialogResult == DialogResult.OK && !this.overlay.IsEmpty;

        public Bitmap Image => this.overlay.Image;

        /// <summary>
        /// Inverse of the ×100 in SetImage.
        /// </summary>
        public double ImageScale => this.overlay.Opacity / 100.0;

        public double HeightMeters => this.overlay.CoveredArea.Height;

        /// <summary>
        /// Real-world position of point A, the same value the X and Y offset boxes edit.
        /// </summary>
        public S4.Core.Point2D Position => new S4.Core.Point2D(this.overlay.RealPositionPointA.X, this.overlay.RealPositionPointA.Y);

        public S4.Core.Point2D PointA => new S4.Core.Point2D(this.overlay.PointA.X, this.overlay.PointA.Y);

        public S4.Core.Point2D PointB => new S4.Core.Point2D(this.overlay.PointB.X, this.overlay.PointB.Y);

        private void SetStartPosition()
        {
            // Manual start keeps the form at whatever Location it already has instead of centring
            // it.
            this.StartPosition = FormStartPosition.Manual;
        }

        private void UpdateControls()
        {
            // Writing Value raises ValueChanged; the flag makes the offset and line length
            // handlers return early. The opacity handler has no such check and just stores the
            // same value again.
            this.updatingControls = true;
            // Shown with the tracker offset removed and converted for display;
            // numericUpDownOffset_ValueChanged reverses both steps. A value outside the box's
            // Minimum and Maximum makes the Value setter throw ArgumentOutOfRangeException.
            this.numericUpDownXOffset.Value = (decimal)Units.ToImperialLength(OffsetTracker.SubtractOffsetX((double)this.overlay.RealPositionPointA.X));
            this.numericUpDownYOffset.Value = (decimal)Units.ToImperialLength(OffsetTracker.SubtractOffsetY((double)this.overlay.RealPositionPointA.Y));
            this.numericUpDownOpacity.Value = (decimal)this.overlay.Opacity;
            this.numericUpDownLineLength.Value = (decimal)Units.ToImperialLength(this.overlay.Distance);
            // Every editing box is enabled only while the overlay holds an image, and the zoom
            // preview is hidden otherwise.
            this.numericUpDownLineLength.Enabled = !this.overlay.IsEmpty;
            this.numericUpDownOpacity.Enabled = !this.overlay.IsEmpty;
            this.numericUpDownXOffset.Enabled = !this.overlay.IsEmpty;
            this.numericUpDownYOffset.Enabled = !this.overlay.IsEmpty;
            this.panelZoomContainer.Visible = !this.overlay.IsEmpty;
            this.labelLineLength.Text = string.Format(Strings.LabelLineLength, Units.LengthSuffix);
            this.labelXOffset.Text = string.Format("{0} [{1}]:", this.xOffsetText, Units.LengthSuffix);
            this.labelYOffset.Text = string.Format("{0} [{1}]:", this.yOffsetText, Units.LengthSuffix);
            this.updatingControls = false;
        }

        private void buttonChangeImage_Click(object sender, EventArgs e)
        {
            // Clearing the name stops the dialog from offering the previously chosen file.
            this.openFileDialog.FileName = "";
            if (this.openFileDialog.ShowDialog(this) != DialogResult.OK) { return; }
            // When loading fails, the overlay and the boxes are left as they were, and the form is
            // still refreshed.
            if (this.overlay.LoadFromFile(this.openFileDialog.FileName))
            {
                if (!this.targetRectangle.IsEmpty)
                {
                    // Point A goes to the target's corner, and the smaller of the width and height
                    // ratios rescales Distance so the image fits on both axes. Example: a 20 × 10
                    // target and a 40 × 10 covered area give ratios 0.5 and 1, so Distance is
                    // halved.
                    this.overlay.SetRealPosition(this.targetRectangle.X, this.targetRectangle.Y);
                    float ratio = Math.Min(this.targetRectangle.Width / this.overlay.CoveredArea.Width, this.targetRectangle.Height / this.overlay.CoveredArea.Height);
                    this.overlay.Distance *= ratio;
                }
                this.UpdateControls();
            }
            this.Refresh();
        }

        private void panelImage_Paint(object sender, PaintEventArgs e)
        {
            e.Graphics.SmoothingMode = SmoothingMode.HighQuality;
            e.Graphics.PixelOffsetMode = PixelOffsetMode.HighQuality;
            if (this.overlay == null || this.overlay.IsEmpty) { return; }
            // Leaves a 10-pixel margin on every side of the panel.
            Size clientSize = new Size(this.panelImage.ClientSize.Width - 20, this.panelImage.ClientSize.Height - 20);
            this.scale = 1f;
            Size size;
            // Only images larger than the margin-reduced panel are shrunk; smaller ones are drawn
            // at native size and never enlarged. Example: 1500 × 600 in 1000 × 800 gives scale
            // max(1.5, 0.75) = 1.5 and a 1000 × 400 drawing.
            if (this.overlay.Image.Width > clientSize.Width || this.overlay.Image.Height > clientSize.Height)
            {
                this.scale = Math.Max((float)this.overlay.Image.Width / (float)clientSize.Width, (float)this.overlay.Image.Height / (float)clientSize.Height);
                size = new Size((int)Math.Round((double)((float)this.overlay.Image.Width / this.scale)), (int)Math.Round((double)((float)this.overlay.Image.Height / this.scale)));
            }
            else
            {
                size = new Size(this.overlay.Image.Width, this.overlay.Image.Height);
            }
            // Centres the image; integer division drops any odd pixel.
            this.imageLeft = (this.panelImage.ClientSize.Width - size.Width) / 2;
            this.imageTop = (this.panelImage.ClientSize.Height - size.Height) / 2;
            // Matrix33 multiplies each pixel's alpha, so opacity 50 draws the bitmap at half
            // alpha.
            ColorMatrix colorMatrix = new ColorMatrix
            {
                Matrix33 = 0.01f * (float)this.overlay.Opacity
            };
            ImageAttributes imageAttributes = new ImageAttributes();
            imageAttributes.SetColorMatrix(colorMatrix, ColorMatrixFlag.Default, ColorAdjustType.Bitmap);
            // Three destination points give the top-left, top-right and bottom-left corners of the
            // scaled rectangle.
            e.Graphics.DrawImage(this.overlay.Image, new PointF[]
            {
                new PointF((float)this.imageLeft, (float)this.imageTop),
                new PointF((float)(this.imageLeft + size.Width), (float)this.imageTop),
                new PointF((float)this.imageLeft, (float)(this.imageTop + size.Height))
            }, new Rectangle(0, 0, this.overlay.Image.Width, this.overlay.Image.Height), GraphicsUnit.Pixel, imageAttributes);
            imageAttributes.Dispose();
            e.Graphics.Transform = new Matrix(this.overlay.CoveredArea, new PointF[]
            {
                new PointF((float)this.imageLeft, (float)this.imageTop),
                new PointF((float)(this.imageLeft + size.Width), (float)this.imageTop),
                new PointF((float)this.imageLeft, (float)(this.imageTop + size.Height))
            });
            this.DrawReferenceLine(e);
        }

        private void DrawReferenceLine(PaintEventArgs e)
        {
            if (this.Overlay.IsEmpty) { return; }
            // Builds the image-pixel-to-screen mapping with the origin at the image's bottom-left
            // and Y pointing up, the same chain ToScreen uses, so handle points are image pixels
            // counted from the bottom row.
            e.Graphics.ResetTransform();
            e.Graphics.TranslateTransform((float)this.imageLeft, (float)this.imageTop);
            e.Graphics.TranslateTransform(0f, (float)this.Overlay.Image.Height / this.scale);
            e.Graphics.MultiplyTransform(new Matrix(1f, 0f, 0f, -1f, 0f, 0f));
            e.Graphics.ScaleTransform(1f / this.scale, 1f / this.scale);
            // Elements[0] is 1/scale because the flip only affects Y, so onePixel is one screen pixel
            // in image units. Multiplying by it keeps pen widths and handle size constant on
            // screen. Example: at scale 2, halfHandle = 14 image units, which is 7 screen pixels.
            float onePixel = 1f / e.Graphics.Transform.Elements[0];
            float halfHandle = (float)HandleSize * onePixel;
            using (SolidBrush solidBrush = new SolidBrush(Color.Red))
            {
                using (Pen pen = new Pen(Color.Black, onePixel))
                {
                    // A 3-pixel black line with a 1-pixel white line on top keeps the reference
                    // line visible on both light and dark images.
                    pen.Width = 3f * onePixel;
                    e.Graphics.DrawLine(pen, this.Overlay.PointA, this.Overlay.PointB);
                    pen.Width = onePixel;
                    pen.Color = Color.White;
                    e.Graphics.DrawLine(pen, this.Overlay.PointA, this.Overlay.PointB);
                    pen.Color = Color.Black;
                    e.Graphics.FillRectangle(solidBrush, this.Overlay.PointA.X - halfHandle, this.Overlay.PointA.Y - halfHandle, 2f * halfHandle, 2f * halfHandle);
                    e.Graphics.DrawRectangle(pen, this.Overlay.PointA.X - halfHandle, this.Overlay.PointA.Y - halfHandle, 2f * halfHandle, 2f * halfHandle);
                    // The container confines the label transform: scaling by onePixel returns to
                    // screen-pixel text size and the second flip turns the text upright again
                    // before EndContainer restores the line mapping.
                    GraphicsContainer gcon = e.Graphics.BeginContainer();
                    e.Graphics.TranslateTransform(this.Overlay.PointA.X, (float)this.Overlay.PointA.Y);
                    e.Graphics.ScaleTransform(onePixel, onePixel);
                    e.Graphics.MultiplyTransform(new Matrix(1f, 0f, 0f, -1f, 0f, 0f));
                    e.Graphics.DrawString("A", this.Font, Brushes.White, 0f, 0f, Static.StringFormatCenterBottom);
                    e.Graphics.EndContainer(gcon);
                    e.Graphics.FillRectangle(solidBrush, this.Overlay.PointB.X - halfHandle, this.Overlay.PointB.Y - halfHandle, 2f * halfHandle, 2f * halfHandle);
                    e.Graphics.DrawRectangle(pen, this.Overlay.PointB.X - halfHandle, this.Overlay.PointB.Y - halfHandle, 2f * halfHandle, 2f * halfHandle);
                    GraphicsContainer gcon2 = e.Graphics.BeginContainer();
                    e.Graphics.TranslateTransform(this.Overlay.PointB.X, (float)this.Overlay.PointB.Y);
                    e.Graphics.ScaleTransform(onePixel, onePixel);
                    e.Graphics.MultiplyTransform(new Matrix(1f, 0f, 0f, -1f, 0f, 0f));
                    e.Graphics.DrawString("B", this.Font, Brushes.White, 0f, 0f, Static.StringFormatCenterBottom);
                    e.Graphics.EndContainer(gcon2);
                }
            }
        }

        private void panelImage_Resize(object sender, EventArgs e)
        {
            // Refresh repaints at once, recomputing scale and the image position for the new size.
            this.panelImage.Refresh();
        }

        private void numericUpDownOpacity_ValueChanged(object sender, EventArgs e)
        {
            // Runs even during UpdateControls, which then only writes back the same whole
            // percentage.
            this.overlay.Opacity = (int)Math.Round((double)this.numericUpDownOpacity.Value);
            this.panelImage.Invalidate();
        }

        private void numericUpDownOffset_ValueChanged(object sender, EventArgs e)
        {
            if (this.updatingControls) { return; }
            // Reverse of UpdateControls: display units to metric first, then the tracker offset is
            // added back.
            float x = (float)OffsetTracker.AddOffsetX((double)Units.ToMetricLength((float)this.numericUpDownXOffset.Value));
            float y = (float)OffsetTracker.AddOffsetY((double)Units.ToMetricLength((float)this.numericUpDownYOffset.Value));
            this.overlay.SetRealPosition(x, y);
            this.panelImage.Invalidate();
        }

        /// <summary>
        /// Scale, flip and translate, applied in that order because Matrix operations prepend by
        /// default. Example: scale 2, imageLeft 10, imageTop 20, image height 800: (100, 100)
        /// becomes (50, 50), then (50, −50), then (60, 370).
        /// </summary>
        private PointF ToScreen(Point point)
        {
            Matrix matrix = new Matrix();
            matrix.Translate((float)this.imageLeft, (float)this.imageTop + (float)this.Overlay.Image.Height / this.scale);
            matrix.Multiply(new Matrix(1f, 0f, 0f, -1f, 0f, 0f));
            matrix.Scale(1f / this.scale, 1f / this.scale);
            PointF[] points = new PointF[]
            {
                new PointF((float)point.X, (float)point.Y)
            };
            matrix.TransformPoints(points);
            return points[0];
        }

        /// <summary>
        /// Inverse of ToScreen, used on mouse positions; with the numbers from ToScreen, (60, 370)
        /// maps back to (100, 100). The result is not rounded.
        /// </summary>
        private PointF ToImage(Point point)
        {
            Matrix matrix = new Matrix();
            matrix.Translate((float)this.imageLeft, (float)this.imageTop + (float)this.Overlay.Image.Height / this.scale);
            matrix.Multiply(new Matrix(1f, 0f, 0f, -1f, 0f, 0f));
            matrix.Scale(1f / this.scale, 1f / this.scale);
            PointF[] points = new PointF[]
            {
                new PointF((float)point.X, (float)point.Y)
            };
            matrix.Invert();
            matrix.TransformPoints(points);
            return points[0];
        }

        /// <summary>
        /// Returns 0 for A, 1 for B and -1 for neither. A is tested first, so when the handles
        /// overlap A is grabbed.
        /// </summary>
        private int HitTestPoints(MouseEventArgs e)
        {
            PointF[] points = new PointF[]
            {
                this.ToScreen(this.Overlay.PointA),
                this.ToScreen(this.Overlay.PointB)
            };
            for (int i = 0; i < 2; i++)
            {
                if (e.X - HandleSize <= points[i].X && e.X + HandleSize >= points[i].X && e.Y - HandleSize <= points[i].Y && e.Y + HandleSize >= points[i].Y)
                {
                    return i;
                }
            }
            return -1;
        }

        private void panelImage_MouseMove(object sender, MouseEventArgs e)
        {
            if (this.Overlay.IsEmpty) { return; }
            // The zoom follows the cursor whether or not a handle is being dragged.
            this.zoomCenter = this.ToImage(e.Location);
            this.panelZoom.Invalidate();
            if (this.draggedPoint >= 0)
            {
                PointF pointF = this.ToImage(e.Location);
                // Removing the mouse-down offset keeps the grip, and the result is rounded to
                // whole image pixels.
                Point point = new Point((int)Math.Round((double)(pointF.X - this.dragOffset.X)), (int)Math.Round((double)(pointF.Y - this.dragOffset.Y)));
                int dragged = this.draggedPoint;
                if (dragged != 0)
                {
                    if (dragged == 1)
                    {
                        this.Overlay.SetPointB(point.X, point.Y);
                    }
                }
                else
                {
                    this.Overlay.SetPointA(point.X, point.Y);
                }
                this.panelImage.Refresh();
                this.panelZoom.Refresh();
                // Brings the boxes in line with whatever the overlay reports after the point
                // moved.
                this.UpdateControls();
                return;
            }
            int hit = this.HitTestPoints(e);
            // Shows a hand over a grabbable handle and the cross elsewhere.
            this.panelImage.Cursor = ((hit >= 0) ? Cursors.Hand : Cursors.Cross);
        }

        private void panelImage_MouseDown(object sender, MouseEventArgs e)
        {
            if (this.Overlay.IsEmpty) { return; }
            this.draggedPoint = this.HitTestPoints(e);
            if (this.draggedPoint < 0) { return; }
            // Example: clicking at image (103, 98) with A at (100, 100) stores (3, −2); moving to
            // (150, 150) then puts A at (147, 152).
            this.dragOffset = this.ToImage(e.Location);
            switch (this.draggedPoint)
            {
                case 0:
                    this.dragOffset.X -= (float)this.overlay.PointA.X;
                    this.dragOffset.Y -= (float)this.overlay.PointA.Y;
                    return;
                case 1:
                    this.dragOffset.X -= (float)this.overlay.PointB.X;
                    this.dragOffset.Y -= (float)this.overlay.PointB.Y;
                    return;
                default:
                    return;
            }
        }

        private void panelImage_MouseUp(object sender, MouseEventArgs e)
        {
            // Any button release ends the drag.
            this.draggedPoint = -1;
        }

        private void panelZoom_Paint(object sender, PaintEventArgs e)
        {
            if (this.overlay == null || this.overlay.IsEmpty) { return; }
            Point point = new Point((int)Math.Round((double)this.zoomCenter.X), (int)Math.Round((double)this.zoomCenter.Y));
            // The source rectangle is taken 1:1 in bitmap pixels around the cursor, with Y flipped
            // to rows counted from the top. Example: image height 600, centre y 100 and a
            // 200-pixel-high zoom give a source top of 600 − 100 − 100 = 400.
            Rectangle rectangle = new Rectangle(point.X - this.panelZoom.Width / 2, this.overlay.Image.Height - point.Y - this.panelZoom.Height / 2, this.panelZoom.Width, this.panelZoom.Height);
            e.Graphics.DrawImage(this.overlay.Image, this.panelZoom.ClientRectangle, rectangle, GraphicsUnit.Pixel);
            Point[] handlePoints = new Point[]
            {
                this.overlay.PointA,
                this.overlay.PointB
            };
            // Moves the rectangle back to Y-up image coordinates so it can be compared with the
            // handle points.
            rectangle.Location = new Point(rectangle.X, this.overlay.Image.Height - rectangle.Y - rectangle.Height);
            foreach (Point point2 in handlePoints)
            {
                // A 10-pixel slack also marks handles whose 20-pixel marker is only partly inside
                // the view.
                if (point2.X >= rectangle.Left - 10 && point2.X <= rectangle.Right + 10 && point2.Y >= rectangle.Top - 10 && point2.Y <= rectangle.Bottom + 10)
                {
                    // A 20 × 20 marker centred on the handle in zoom-panel pixels, with Y flipped
                    // back to screen direction.
                    Rectangle rect = new Rectangle(point2.X - rectangle.Left - 10 - 1, rectangle.Height - (point2.Y - rectangle.Top) - 10 - 1, 20, 20);
                    using (Pen pen = new Pen(Color.White, 3f))
                    {
                        e.Graphics.DrawRectangle(pen, rect);
                    }
                    e.Graphics.DrawRectangle(Pens.Black, rect);
                    e.Graphics.DrawLine(Pens.Black, rect.Left, rect.Top, rect.Right, rect.Bottom);
                    e.Graphics.DrawLine(Pens.Black, rect.Left, rect.Bottom, rect.Right, rect.Top);
                }
            }
        }

        private void Form_Shown(object sender, EventArgs e)
        {
            // Opening with no image goes straight to the file dialog.
            if (this.overlay == null)
            {
                this.overlay = new ImageOverlay();
            }
            if (this.overlay.IsEmpty)
            {
                this.buttonChangeImage_Click(sender, e);
            }
        }

        private void numericUpDownLineLength_ValueChanged(object sender, EventArgs e)
        {
            if (this.updatingControls) { return; }
            // The length is entered in display units and stored in metric.
            this.overlay.Distance = (float)Units.ToMetricLength((float)this.numericUpDownLineLength.Value);
            this.panelImage.Invalidate();
        }

        private void panelImage_MouseLeave(object sender, EventArgs e)
        {
            // The zoom preview shows only while the cursor is over the image panel.
            this.panelZoom.Visible = false;
        }

        private void panelImage_MouseEnter(object sender, EventArgs e)
        {
            this.panelZoom.Visible = true;
        }

        private void Form_Load(object sender, EventArgs e)
        {
            this.SetStartPosition();
        }

        private void splitContainer1_SplitterMoved(object sender, SplitterEventArgs e)
        {
            // Moving the splitter resizes both panels, so both repaint at once.
            this.panelZoom.Refresh();
            this.panelImage.Refresh();
        }

        private void buttonOK_Click(object sender, EventArgs e)
        {
            base.DialogResult = DialogResult.OK;
        }

        private void buttonRemove_Click(object sender, EventArgs e)
        {
            // Clears the image and still closes with OK, so ShowEditor raises Finished and the
            // caller reads an overlay without an image.
            this.Overlay.Image = null;
            base.DialogResult = DialogResult.OK;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Layout, texts and sizes come from the form's resources through ApplyResources; the code
        /// here wires events and sets the boxes' step, decimals and limits. Both offset boxes share
        /// one ValueChanged handler, and the limits bound the values UpdateControls may write.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager component = new ComponentResourceManager(typeof(EditLayoutBitmapForm));
            this.buttonChangeImage = new Button();
            this.buttonOK = new Button();
            this.openFileDialog = new OpenFileDialog();
            this.buttonCancel = new Button();
            this.panelImage = new TransparentPanel();
            this.panelZoom = new TransparentPanel();
            this.panelZoomContainer = new Panel();
            this.groupBox1 = new GroupBox();
            this.numericUpDownYOffset = new NumericUpDown();
            this.labelYOffset = new Label();
            this.numericUpDownXOffset = new NumericUpDown();
            this.labelXOffset = new Label();
            this.groupBox2 = new GroupBox();
            this.numericUpDownLineLength = new NumericUpDown();
            this.labelLineLength = new Label();
            this.groupBox3 = new GroupBox();
            this.numericUpDownOpacity = new NumericUpDown();
            this.splitContainer1 = new SplitContainer();
            this.buttonRemove = new Button();
            this.panelOKButton = new Panel();
            this.panelZoomContainer.SuspendLayout();
            this.groupBox1.SuspendLayout();
            ((ISupportInitialize)this.numericUpDownYOffset).BeginInit();
            ((ISupportInitialize)this.numericUpDownXOffset).BeginInit();
            this.groupBox2.SuspendLayout();
            ((ISupportInitialize)this.numericUpDownLineLength).BeginInit();
            this.groupBox3.SuspendLayout();
            ((ISupportInitialize)this.numericUpDownOpacity).BeginInit();
            ((ISupportInitialize)this.splitContainer1).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.panelOKButton.SuspendLayout();
            base.SuspendLayout();
            component.ApplyResources(this.buttonChangeImage, "buttonChangeImage");
            this.buttonChangeImage.Name = "buttonChangeImage";
            this.buttonChangeImage.UseVisualStyleBackColor = true;
            this.buttonChangeImage.Click += this.buttonChangeImage_Click;
            component.ApplyResources(this.buttonOK, "buttonOK");
            this.buttonOK.DialogResult = DialogResult.OK;
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.UseVisualStyleBackColor = true;
            this.buttonOK.Click += this.buttonOK_Click;
            this.openFileDialog.FileName = "openFileDialog1";
            component.ApplyResources(this.openFileDialog, "openFileDialog1");
            component.ApplyResources(this.buttonCancel, "buttonCancel");
            this.buttonCancel.DialogResult = DialogResult.Cancel;
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            this.panelImage.BackColor = SystemColors.Window;
            this.panelImage.BorderStyle = BorderStyle.Fixed3D;
            this.panelImage.Cursor = Cursors.Cross;
            component.ApplyResources(this.panelImage, "panelImage");
            this.panelImage.Name = "panelImage";
            this.panelImage.Paint += this.panelImage_Paint;
            this.panelImage.MouseDown += this.panelImage_MouseDown;
            this.panelImage.MouseEnter += this.panelImage_MouseEnter;
            this.panelImage.MouseLeave += this.panelImage_MouseLeave;
            this.panelImage.MouseMove += this.panelImage_MouseMove;
            this.panelImage.MouseUp += this.panelImage_MouseUp;
            this.panelImage.Resize += this.panelImage_Resize;
            this.panelZoom.BackColor = Color.Transparent;
            this.panelZoom.BorderStyle = BorderStyle.FixedSingle;
            component.ApplyResources(this.panelZoom, "panelZoom");
            this.panelZoom.Name = "panelZoom";
            this.panelZoom.Paint += this.panelZoom_Paint;
            component.ApplyResources(this.panelZoomContainer, "panelZoomContainer");
            this.panelZoomContainer.Controls.Add(this.panelZoom);
            this.panelZoomContainer.Name = "panelZoomContainer";
            component.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Controls.Add(this.numericUpDownYOffset);
            this.groupBox1.Controls.Add(this.labelYOffset);
            this.groupBox1.Controls.Add(this.numericUpDownXOffset);
            this.groupBox1.Controls.Add(this.labelXOffset);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            component.ApplyResources(this.numericUpDownYOffset, "numericUpDownYOffset");
            this.numericUpDownYOffset.DecimalPlaces = 2;
            this.numericUpDownYOffset.Increment = new decimal(new int[]
            {
                1,
                0,
                0,
                65536
            });
            this.numericUpDownYOffset.Maximum = new decimal(new int[]
            {
                10000,
                0,
                0,
                0
            });
            this.numericUpDownYOffset.Minimum = new decimal(new int[]
            {
                10000,
                0,
                0,
                -2147483648
            });
            this.numericUpDownYOffset.Name = "numericUpDownYOffset";
            this.numericUpDownYOffset.ValueChanged += this.numericUpDownOffset_ValueChanged;
            component.ApplyResources(this.labelYOffset, "labelYOffset");
            this.labelYOffset.Name = "labelYOffset";
            component.ApplyResources(this.numericUpDownXOffset, "numericUpDownXOffset");
            this.numericUpDownXOffset.DecimalPlaces = 2;
            this.numericUpDownXOffset.Increment = new decimal(new int[]
            {
                1,
                0,
                0,
                65536
            });
            this.numericUpDownXOffset.Maximum = new decimal(new int[]
            {
                10000,
                0,
                0,
                0
            });
            this.numericUpDownXOffset.Minimum = new decimal(new int[]
            {
                10000,
                0,
                0,
                -2147483648
            });
            this.numericUpDownXOffset.Name = "numericUpDownXOffset";
            this.numericUpDownXOffset.ValueChanged += this.numericUpDownOffset_ValueChanged;
            component.ApplyResources(this.labelXOffset, "labelXOffset");
            this.labelXOffset.Name = "labelXOffset";
            component.ApplyResources(this.groupBox2, "groupBox2");
            this.groupBox2.Controls.Add(this.numericUpDownLineLength);
            this.groupBox2.Controls.Add(this.labelLineLength);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.TabStop = false;
            component.ApplyResources(this.numericUpDownLineLength, "numericUpDownLineLength");
            this.numericUpDownLineLength.DecimalPlaces = 2;
            this.numericUpDownLineLength.Increment = new decimal(new int[]
            {
                1,
                0,
                0,
                65536
            });
            this.numericUpDownLineLength.Maximum = new decimal(new int[]
            {
                1000,
                0,
                0,
                0
            });
            this.numericUpDownLineLength.Name = "numericUpDownLineLength";
            this.numericUpDownLineLength.ValueChanged += this.numericUpDownLineLength_ValueChanged;
            component.ApplyResources(this.labelLineLength, "labelLineLength");
            this.labelLineLength.Name = "labelLineLength";
            component.ApplyResources(this.groupBox3, "groupBox3");
            this.groupBox3.Controls.Add(this.numericUpDownOpacity);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.TabStop = false;
            component.ApplyResources(this.numericUpDownOpacity, "numericUpDownOpacity");
            this.numericUpDownOpacity.Increment = new decimal(new int[]
            {
                10,
                0,
                0,
                0
            });
            this.numericUpDownOpacity.Name = "numericUpDownOpacity";
            this.numericUpDownOpacity.ValueChanged += this.numericUpDownOpacity_ValueChanged;
            component.ApplyResources(this.splitContainer1, "splitContainer1");
            this.splitContainer1.FixedPanel = FixedPanel.Panel2;
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Panel1.Controls.Add(this.panelImage);
            this.splitContainer1.Panel2.Controls.Add(this.buttonRemove);
            this.splitContainer1.Panel2.Controls.Add(this.panelZoomContainer);
            this.splitContainer1.Panel2.Controls.Add(this.groupBox1);
            this.splitContainer1.Panel2.Controls.Add(this.groupBox2);
            this.splitContainer1.Panel2.Controls.Add(this.groupBox3);
            this.splitContainer1.Panel2.Controls.Add(this.buttonChangeImage);
            this.splitContainer1.SplitterMoved += this.splitContainer1_SplitterMoved;
            component.ApplyResources(this.buttonRemove, "buttonRemove");
            this.buttonRemove.DialogResult = DialogResult.Cancel;
            this.buttonRemove.Name = "buttonRemove";
            this.buttonRemove.UseVisualStyleBackColor = true;
            this.buttonRemove.Click += this.buttonRemove_Click;
            this.panelOKButton.Controls.Add(this.buttonOK);
            this.panelOKButton.Controls.Add(this.buttonCancel);
            component.ApplyResources(this.panelOKButton, "panelOKButton");
            this.panelOKButton.Name = "panelOKButton";
            base.AcceptButton = this.buttonOK;
            this.AutoScaleMode = AutoScaleMode.None;
            base.CancelButton = this.buttonCancel;
            component.ApplyResources(this, "$this");
            base.Controls.Add(this.panelOKButton);
            base.Controls.Add(this.splitContainer1);
            base.MinimizeBox = false;
            base.Name = "FormEditLayoutBitmap";
            base.Load += this.Form_Load;
            base.Shown += this.Form_Shown;
            this.panelZoomContainer.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            ((ISupportInitialize)this.numericUpDownYOffset).EndInit();
            ((ISupportInitialize)this.numericUpDownXOffset).EndInit();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            ((ISupportInitialize)this.numericUpDownLineLength).EndInit();
            this.groupBox3.ResumeLayout(false);
            ((ISupportInitialize)this.numericUpDownOpacity).EndInit();
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            ((ISupportInitialize)this.splitContainer1).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this.panelOKButton.ResumeLayout(false);
            base.ResumeLayout(false);
        }
    }
}
