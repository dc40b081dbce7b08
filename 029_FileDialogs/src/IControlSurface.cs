using System;
using System.Drawing;
namespace FileDialogs
{
    /// <summary>
    /// A positioned, sizable area whose text, data source and enabled state can be set.
    /// </summary>
    public interface IControlSurface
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
        /// The event raised when the surface is refreshed.
        /// </summary>
        event Action Refreshed;

        /// <summary>
        /// Moves the surface to the given position.
        /// </summary>
        /// <param name="X">The left</param>
        /// <param name="Y"></param>
        void MoveTo(int X, int Y);
        /// <summary>
        /// Reports the enabled state that SetEnabled changes.
        /// </summary>
        bool IsEnabled { get; } 
        

        /// <summary>
        /// Sets the text to the specified string (e.g: filename)
        /// </summary>
        /// <param name="value">The new text.</param>
        void SetText(string value);


        /// <summary>
        /// Sets the data source.
        /// </summary>
        /// <param name="item"></param>
        void SetDataSource(object item);
        /// <summary>
        /// Sets the size to the given width and
        /// height values.
        /// </summary>
        /// <param name="width">The  width.</param>
        /// <param name="height">The height.</param>
        void Resize(int width, int height);

        /// <summary>
        /// Redraws the surface, after which the Refreshed event is expected to be raised.
        /// </summary>
        void Refresh();

        void SetEnabled(bool value);

        /// <summary>
        /// Removes the current content of the surface.
        /// </summary>
        void Clear();
    }
}
