using S4.Core;
using System.Collections.Generic;
using System.ComponentModel;

namespace App.Data
{
    /// <summary>
    /// Data model for one editor entry, exposing change notification for binding.
    /// </summary>
    public interface IRecord
    {
        /// <summary>
        /// Gets reference.
        /// </summary>
        EntityKey Key { get; }
        string Title { get; set; }
        string Description { get; set; }
        string Summary { get; }
        string Notes { get; set; }
        /// <summary>
        /// Read-only here, so the phase is changed only by the implementation.
        /// </summary>
        Phase State { get; }
        double Width { get; set; }
        bool IsLocked { get; }
        double Height { get; set; }
        bool IsVisible { get; }
        /// <summary>
        /// Gets or sets impulse response magnitude values.
        /// </summary>
        IEnumerable<double> Samples { get; set; }
        /// <summary>
        /// Gets or sets index in filter list.
        /// </summary>
        int Rank { get; set; }
        /// <summary>
        /// Read-only flags like this one are driven by the implementation, not by callers.
        /// </summary>
        bool IsReady { get; }
        double Depth { get; set; }
        bool IsSelected { get; set; }
        bool IsEnabled { get; set; }
        bool IsExpanded { get; set; }
        bool IsChecked { get; set; }
        /// <summary>
        /// Happens when property changes.
        /// </summary>
        event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Lets callers request an update without setting a property.
        /// </summary>
        void Refresh();
    }
}
