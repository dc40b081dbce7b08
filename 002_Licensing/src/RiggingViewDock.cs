using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using WeifenLuo.WinFormsUI.Docking;

namespace Licensing
{
    /// <summary>
    /// Dockable view of the selected sound source's rigging: its boxes, pinpoints and angles drawn
    /// by RiggingOverlayRenderer, with the dimensions when the options ask for them, and the
    /// source's height limits behind.
    /// </summary>
    internal class RiggingViewDock : DockContent, IImageSource
    {
        private SoundScene scene;

        public RiggingViewDock(IValueHolder3 selection)
        {
            selection.ValueChanged += OnSelectionChanged;
            SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint | ControlStyles.ResizeRedraw, true);
            BackColor = Color.White;
            Text = "Rigging";
            HideOnClose = true;
            ContextMenuStrip = ImageContextMenu.Create(this, () => ImageCallback);
        }

        public ValueValidatedHandler StatusSink { get; set; }

        public ImageCallback ImageCallback { get; set; }

        public SoundScene Scene
        {
            get { return scene; }
            set
            {
                if (scene != null)
                {
                    scene.SelectionChanged -= OnSceneSelectionChanged;
                    scene.ObjectChangedEvent -= OnSelectedChanged;
                }
                scene = value;
                scene.SelectionChanged += OnSceneSelectionChanged;
                // The scene hands on the changes of the selected source only: its boxes and angles.
                scene.ObjectChangedEvent += OnSelectedChanged;
                Invalidate();
            }
        }

        public bool HasData()
        {
            return scene != null && scene.SelectedSoundSource != null;
        }

        public Bitmap CaptureImage()
        {
            return CaptureImageSized(ClientSize.Width, ClientSize.Height);
        }

        public Bitmap CaptureImageSized(int width, int height)
        {
            var image = new Bitmap(Math.Max(1, width), Math.Max(1, height));
            using (Graphics graphics = Graphics.FromImage(image))
            {
                graphics.Clear(BackColor);
                Draw(graphics, image.Size);
            }
            return image;
        }

        protected override string GetPersistString()
        {
            return "Rigging";
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Draw(e.Graphics, ClientSize);
        }

        /// <summary>
        /// Fits the source's outline, padded by a tenth on each side (and once more for the
        /// dimensions), into the area with model Y pointing up, as the report's rigging image does.
        /// </summary>
        private void Draw(Graphics graphics, Size area)
        {
            ISoundSourceItem source = HasData() ? scene.SelectedSoundSource : null;
            if (source == null || area.Width <= 0 || area.Height <= 0)
            {
                return;
            }
            RectangleF bounds;
            using (GraphicsPath combined = new GraphicsPath())
            {
                foreach (GraphicsPath path in source.BuildPaths(source.End.X, source.End.Y, false))
                {
                    combined.AddPath(path, false);
                }
                bounds = combined.GetBounds();
            }
            if (bounds.Width <= 0f || bounds.Height <= 0f)
            {
                return;
            }
            bounds.Inflate(0.1f * bounds.Width, 0.1f * bounds.Height);
            bool dimensions = MainForm.Settings2.RiggingShowDimensions;
            if (dimensions)
            {
                RiggingOverlayRenderer.InflateBounds(ref bounds, 0f, 0f, 0.1f * bounds.Width, 0.1f * bounds.Height);
            }
            // One scale for both axes keeps the angles true; the drawing is centred in the area.
            float scale = Math.Min(area.Width / bounds.Width, area.Height / bounds.Height);
            GraphicsState state = graphics.Save();
            using (Matrix transform = new Matrix())
            {
                transform.Translate(area.Width / 2f, area.Height / 2f);
                transform.Scale(scale, -scale);
                transform.Translate(-(bounds.Left + bounds.Width / 2f), -(bounds.Top + bounds.Height / 2f));
                graphics.Transform = transform;
            }
            RiggingOverlayRenderer.DrawHeightLimit(source.Layer, source, graphics);
            RiggingOverlayRenderer.DrawPinpoint(source, graphics, dimensions ? RiggingOverlayRenderer.OverlayOptions.Dimensions : RiggingOverlayRenderer.OverlayOptions.None);
            graphics.Restore(state);
        }

        private void OnSelectionChanged(object value)
        {
            Invalidate();
        }

        private void OnSceneSelectionChanged(object sender, TargetState state)
        {
            Invalidate();
        }

        private void OnSelectedChanged(object sender, ProjectStageChangeArgs args)
        {
            Invalidate();
        }
    }
}
