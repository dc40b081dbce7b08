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
                new ToolStripButton("Zoom in", null, (sender, e) => pkom?.Invoke()),
                new ToolStripButton("Zoom out", null, (sender, e) => pkon?.Invoke()),
                new ToolStripButton("Reset zoom", null, (sender, e) => pkoo?.Invoke()),
            };
        }

        /// <summary>Zoom in.</summary>
        public event Action pkom;

        /// <summary>Zoom out.</summary>
        public event Action pkon;

        /// <summary>Back to the whole extent.</summary>
        public event Action pkoo;

        public IEnumerable<object> seef()
        {
            return items;
        }
    }
}
