using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace s4fgwi
{
    /// <summary>The toolbar buttons that zoom a view in, out and back to its whole extent.</summary>
    public class WinFormsElementSource : s4fgi.ElementSource
    {
        private readonly ToolStripItem[] items;

        public WinFormsElementSource()
        {
            items = new ToolStripItem[]
            {
                new ToolStripButton("Zoom in", null, (sender, e) => ZoomInRequested?.Invoke()),
                new ToolStripButton("Zoom out", null, (sender, e) => ZoomOutRequested?.Invoke()),
                new ToolStripButton("Reset zoom", null, (sender, e) => ResetZoomRequested?.Invoke()),
            };
        }

        /// <summary>Zoom in.</summary>
        public event Action ZoomInRequested;

        /// <summary>Zoom out.</summary>
        public event Action ZoomOutRequested;

        /// <summary>Back to the whole extent.</summary>
        public event Action ResetZoomRequested;

        public IEnumerable<object> GetItems()
        {
            return items;
        }
    }
}
