/*
 * Displays one image from an input source as a layer visual, replacing it on each change and
 * clearing it when the source ends. The constructor subscribes to the source's Changed and Ended
 * events and to a visibility flag, then reads the flag once so the starting visibility matches it.
 * Each image update moves the frame offset to the minimum corner of the image bounds and raises a
 * content change.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;

namespace Licensing
{
    /// <summary>
    /// Shows an image as the texture of a layer.
    /// </summary>
    /// <seealso cref="s4dtd.VisualBase" />
    [Export]
    internal class ImageVisual : s4dtd.VisualBase
    {
        /// <summary>
        /// Holds at most one item: OnImageChanged adds the first image and afterwards overwrites
        /// index 0.
        /// </summary>
        private readonly List<s4dtg.IImageItem> images = new List<s4dtg.IImageItem>();

        /// <summary>
        /// Initializes a new instance of the <see cref="ImageVisual" /> class.
        /// </summary>
        public ImageVisual(IInputSource imageSource, ChangeNotifyingFlag visibilityFlag, IIntMap layerInfo)
        {
            this.PointUnit = s4dtg.Alignment2.Data;

            imageSource.Changed += this.OnImageChanged;
            imageSource.Ended += this.OnImageEnded;

            this.visibilityFlag = visibilityFlag;
            this.layerInfo = layerInfo;
            this.visibilityFlag.ValueChanged += OnVisibilityChanged;
            UpdateVisibility();
        }

        /// <summary>
        /// Draw order comes from the layer map's Dimension100B value, read on every access.
        /// </summary>
        public override int Depth => this.layerInfo.Dimension100B;

        public override bool IsVisible => this.visible;

        public override ICollection<s4dtg.IImageItem> Images => this.images;

        public override s4dtg.Alignment2 ImageSizeUnit => s4dtg.Alignment2.Data;

        public override s4dtg.Alignment2 LineWidthUnit => s4dtg.Alignment2.Data;

        public override s4dtg.Alignment2 TextSizeUnit => s4dtg.Alignment2.Data;

        public override s4dtg.RenderQuality Quality => s4dtg.RenderQuality.dbg;

        private readonly ChangeNotifyingFlag visibilityFlag;

        private readonly IIntMap layerInfo;

        private bool visible = true;

        private void OnImageEnded()
        {
            // The count check skips the content notification when there is nothing to remove, so
            // repeated Ended events raise it only once.
            if (this.images.Count > 0)
            {
                this.images.Clear();
                this.OnContentChanged();
            }
        }

        private void OnVisibilityChanged()
        {
            this.UpdateVisibility();
        }

        private void OnImageChanged(object sender, ImageState state)
        {
            // Size is the extent of the bounds: for bounds from (2, 3) to (10, 7) the image is 8
            // wide and 4 high, and the frame offset set below moves it to (2, 3).
            var width = state.Bounds.Max.X - state.Bounds.Min.X;
            var height = state.Bounds.Max.Y - state.Bounds.Min.Y;

            s4dtg.IImageItem image = new s4dtd.ImageShape(state.Image, width, height, EventRunner.Point2D.Zero(), s4dtg.LabelPosition.ncora, 1.0);
            if (this.images.Count == 0)
                this.images.Add(image);
            else
                this.images[0] = image;

            this.Layout.Frame.Offset = state.Bounds.Min;

            this.OnContentChanged();
        }

        private void UpdateVisibility()
        {
            this.visible = visibilityFlag.Value;
            this.IsVisible = visibilityFlag.Value;
        }
    }
}
