using s4dti;
using System;

namespace App.Data
{
    /// <summary>
    /// Item that belongs to an owner and raises Changed when it changes.
    /// </summary>
    public interface IOwnedItem
    {
        Measure Owner { get; set; }
        /// <summary>
        /// Gets or sets height of single decibel in pixels.
        /// </summary>
        double Scale { get; set; }
        double Offset { get; set; }

        /// <summary>
        /// Connects the item to a data model.
        /// </summary>
        void Attach(IRecord model);
        object Snapshot();
        event EventHandler Changed;
    }
}
