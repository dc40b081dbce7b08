using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace App.Data
{
    /// <summary>
    /// Range view that must be disposed; it exposes ranges, bands, a grid size and open, close and
    /// resize events.
    /// </summary>
    public interface IRangeView : IDisposable
    {
        double Left { get; set; }
        double Right { get; set; }
        /// <summary>
        /// IsOpen and IsClosed are set independently, so nothing here keeps them opposite.
        /// </summary>
        bool IsOpen { get; set; }
        bool IsClosed { get; set; }
        /// <summary>
        /// Gets or sets impulse response range.
        /// </summary>
        IEnumerable<IBounds> Ranges { get; set; }
        /// <summary>
        /// Gets or sets frequency range.
        /// </summary>
        IEnumerable<IWeighted> Bands { get; set; }
        /// <summary>
        /// Rows and Columns are plain ints with no stated limits.
        /// </summary>
        int Rows { get; set; }
        int Columns { get; set; }
        event EventHandler Opened;
        event EventHandler Closed;
        event EventHandler Resized;
        /// <summary>
        /// Happens when property changed.
        /// </summary>
        event PropertyChangedEventHandler Refreshed;

        /// <summary>
        /// Returns the copy as an untyped object.
        /// </summary>
        object Copy();
    }
}
