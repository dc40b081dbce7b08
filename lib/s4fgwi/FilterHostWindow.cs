using System.Drawing;
using System.Windows.Forms;
using WeifenLuo.WinFormsUI.Docking;

namespace s4fgwi
{
    /// <summary>
    /// A dock window that holds one view (the side view, the global filter, the selected source's
    /// filter): titled with its label and kept in saved layouts under its key; File > Export picture
    /// draws its view.
    /// </summary>
    public class FilterHostWindow : DockContent, s4fgi.FilterHost, s4fgi.ISelectedSourceFilterView, Licensing.IImageSource
    {
        private readonly string key;

        public FilterHostWindow(string title, string key)
        {
            this.key = key;
            Text = title;
            Name = key;
        }

        /// <summary>Shows the view, a control, filling the window; it replaces any earlier one.</summary>
        public void SetContent(object view)
        {
            Control control = (Control)view;
            Controls.Clear();
            control.Dock = DockStyle.Fill;
            Controls.Add(control);
        }

        /// <summary>Titles the window after the view it shows.</summary>
        public void SetTitle(string title)
        {
            Text = title;
        }

        public object GetView()
        {
            return this;
        }

        /// <summary>Whether the window shows no view (nothing selected): setting it empties the window.</summary>
        public bool IsEmpty
        {
            get { return Controls.Count == 0; }
            set { if (value) Controls.Clear(); }
        }

        public bool HasData() => Controls.Count > 0;

        public Bitmap CaptureImage() => CaptureImageSized(Controls[0].Width, Controls[0].Height);

        /// <summary>The view as drawn by its own painter.</summary>
        public Bitmap CaptureImageSized(int width, int height)
        {
            var image = new Bitmap(System.Math.Max(1, width), System.Math.Max(1, height));
            using (Graphics graphics = Graphics.FromImage(image))
            {
                graphics.Clear(Controls[0].BackColor);
                InvokePaint(Controls[0], new PaintEventArgs(graphics, new Rectangle(Point.Empty, image.Size)));
            }
            return image;
        }

        protected override string GetPersistString()
        {
            return key;
        }
    }
}
