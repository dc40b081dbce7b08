/*
 * Draws a clickable banner whose content depends on the active renderer's ProductKindValue and on
 * the current IStyleInfo. In Basic mode it shows the splash image when no style is set. Otherwise
 * it uses the style's colour and images, or its name and caption as text, and adds an outlined
 * name overlay for unlicensed names. In Free mode it shows the splash image right-aligned on
 * black. Setting CurrentSystem repaints, a left click raises Clicked, and GetLogoImage returns the
 * matching image under the same rules.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using S4.Core;
using BRASATRA.Focus.Model;
using S3.GUI;
using S3;

namespace Licensing
{
    internal class LogoPanel : UserControl, IValueHolder
    {
        private readonly s4dti.IImagePaint splashImage;
        private IStyleInfo license;
        private IContainer components;
        private Charting.TransparentPanel transparentPanel1;

        public LogoPanel()
        {
            // Loaded once from the current theme; the readonly field keeps this image for the
            // panel's lifetime.
            splashImage = ThemeManager.CurrentTheme.GetImage("TopSplashWide");

            SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            SetStyle(ControlStyles.UserPaint, true);

            InitializeComponent();
        }

        public IStyleInfo CurrentSystem
        {
            get
            { 
                return license;
            }
                        
            set
            {
                // Compares references, so assigning the same object again skips the repaint.
                if (license == value)
                {
                    return;
                }
                license = value;                
                // The inner panel does the painting, so it is the control that must be
                // invalidated.
                transparentPanel1.Invalidate();
            }
        }

        public event EventHandler Clicked;

        private void TransparentPanel_MouseClick(object sender, MouseEventArgs e)
        {
            // Only the left button counts as a click.
            if (e.Button != MouseButtons.Left)
            {
                return;
            }
            if (this.Clicked != null)
            {
                this.Clicked(this, new EventArgs());
            }
        }

        public Image GetLogoImage()
        {
            switch (ActiveRendererProvider.GetRenderer().ProductKindValue)
            {
                case ToggleMode.Basic:
                    if (license == null)
                    {
                        return splashImage.Image;
                    }
                    // May return null when the style has no thumbnail, since no fallback is
                    // applied here.
                    return license.Thumbnail;

                case ToggleMode.Free:
                    return splashImage.Image;

                default:
                    // Other product kinds yield no image, whereas painting them throws.
                    return null;
            }
        }

        private void TransparentPanel_Paint(object sender, PaintEventArgs e)
        { 
            switch (ActiveRendererProvider.GetRenderer().ProductKindValue)
            {
                case ToggleMode.Basic:
                    if (license == null)
                    {
                        transparentPanel1.BackColor = Color.FromArgb(22, 103, 129);
                        e.Graphics.DrawImage(splashImage.Image, 0, 0, splashImage.Image.Width, splashImage.Image.Height);
                    }
                    else
                    {
                        transparentPanel1.BackColor = license.DisplayColor;
                        if (license.Thumbnail != null)
                        {
                            // The thumbnail is stretched into a fixed 468 by 60 box. The picture
                            // is placed right after it, at x 468, and is drawn only when a
                            // thumbnail exists.
                            e.Graphics.DrawImage(license.Thumbnail, 0, 0, 468, 60);
                            if (license.Picture != null)
                            {
                                e.Graphics.DrawImage(license.Picture, 468, 0, 234, 60);
                            }
                        }
                        else
                        { 
                            using (Font fnt = new Font("Tahoma", 20))
                            {
                                // Right-aligned one pixel inside the right edge and centred
                                // vertically.
                                e.Graphics.DrawString(license.DisplayName + " - " + license.Caption, fnt, Brushes.Black, Width - 1, Height / 2, Static.StringFormatRightCenter);
                            }
                        }

                        // Lower-casing makes the match case-insensitive.
                        if (license.DisplayName.ToLower().Contains("unlicenced"))
                        {
                            using (Font fnt = new Font("Tahoma", 24))
                            { 
                                // Four white copies offset one pixel diagonally, then a black copy
                                // on top, outline the text in white. The x position leaves 130
                                // pixels free at the right edge.
                                e.Graphics.DrawString(license.DisplayName, fnt, Brushes.White, Width - 130 - 1, Height / 2 - 1, Static.StringFormatRightCenter);
                                e.Graphics.DrawString(license.DisplayName, fnt, Brushes.White, Width - 130 - 1, Height / 2 + 1, Static.StringFormatRightCenter);
                                e.Graphics.DrawString(license.DisplayName, fnt, Brushes.White, Width - 130 + 1, Height / 2 - 1, Static.StringFormatRightCenter);
                                e.Graphics.DrawString(license.DisplayName, fnt, Brushes.White, Width - 130 + 1, Height / 2 + 1, Static.StringFormatRightCenter);
                                e.Graphics.DrawString(license.DisplayName, fnt, Brushes.Black, Width - 130, Height / 2, Static.StringFormatRightCenter);
                            }
                        }
                    }
                    return;

                case ToggleMode.Free:
                    transparentPanel1.BackColor = Color.Black;
                    e.Graphics.DrawImage(splashImage.Image, Width - splashImage.Image.Width, 0, splashImage.Image.Width, splashImage.Image.Height);
                    return;

                default:
                    // Painting an unhandled product kind fails loudly instead of leaving the
                    // banner blank.
                    throw new NotSupportedException();
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            transparentPanel1 = new Charting.TransparentPanel();
            SuspendLayout();

            transparentPanel1.BackColor = Color.Transparent;
            transparentPanel1.BorderStyle = BorderStyle.FixedSingle;
            transparentPanel1.Cursor = Cursors.Hand;
            transparentPanel1.Dock = DockStyle.Fill;
            transparentPanel1.Location = new Point(0, 0);
            transparentPanel1.Name = "transparentPanel1";
            transparentPanel1.Size = new Size(800, 60);
            transparentPanel1.TabIndex = 0;
            transparentPanel1.Paint += new PaintEventHandler(TransparentPanel_Paint);
            transparentPanel1.MouseClick += new MouseEventHandler(TransparentPanel_MouseClick);

            AutoScaleMode = AutoScaleMode.None;
            Controls.Add(transparentPanel1);
            Name = "PanelLogo";
            Size = new Size(800, 60);
            ResumeLayout(false);
        }
    }
}
