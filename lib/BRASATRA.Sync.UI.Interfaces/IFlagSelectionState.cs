using System;

namespace BRASATRA.Sync.UI.Interfaces
{
    /// <summary>
    /// An on/off choice in the view (a check box) that stands for a group of flags.
    /// </summary>
    public interface IFlagSelectionState
    {
        /// <summary>
        /// Raised when the user turns the choice on or off.
        /// </summary>
        event Action StateChanged;

        /// <summary>
        /// The view that shows the choice.
        /// </summary>
        object ViewHost { get; }

        bool IsChecked { get; set; }
    }
}
