using System;

namespace s4gco
{
    /// <summary>One modal host window with a view in it.</summary>
    public interface IModalHostController
    {
        /// <summary>Raised when the user presses Escape or tries to close the window.</summary>
        event Action Closed;

        void ShowDialog();

        void Close();
    }
}
