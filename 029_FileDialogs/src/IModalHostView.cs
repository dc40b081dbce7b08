using System;
using System.Drawing;
namespace FileDialogs
{
    /// <summary>
    /// A modal window that hosts a child control: positioned, sized, titled, shown and closed on
    /// request.
    /// </summary>
    public interface IModalHostView
    {
        /// <summary>
        /// Returns the location.
        /// </summary>
        /// <returns></returns>
        Point GetLocation();
        /// <summary>
        /// The current width and height of the surface.
        /// </summary>
        Size GetSize();
        /// <summary>
        /// The event raised when the user presses Escape or tries to close the window.
        /// </summary>
        event Action EscapePressed;

        /// <summary>
        /// Sets where the window opens.
        /// </summary>
        /// <param name="X">The left</param>
        /// <param name="Y"></param>
        void SetStartLocation(int X, int Y);
        /// <summary>
        /// Reports the enabled state that SetNotSupportedFlag changes.
        /// </summary>
        bool IsEnabled { get; } 
        

        /// <summary>
        /// Sets the window title.
        /// </summary>
        /// <param name="value">The new text.</param>
        void SetTitle(string value);


        /// <summary>
        /// Adds the hosted child.
        /// </summary>
        /// <param name="item"></param>
        void AddChild(object item);
        /// <summary>
        /// Sets the size to the given width and
        /// height values.
        /// </summary>
        /// <param name="width">The  width.</param>
        /// <param name="height">The height.</param>
        void SetContentSize(int width, int height);

        /// <summary>
        /// Shows the window modally.
        /// </summary>
        void ShowModal();

        void SetNotSupportedFlag(bool value);

        /// <summary>
        /// Closes the window.
        /// </summary>
        void RequestClose();
    }
}
