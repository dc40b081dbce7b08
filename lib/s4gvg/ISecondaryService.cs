using System;
using System.Drawing;

namespace s4gvg
{
    /// <summary>
    /// The virtual EQ's view factory (ServiceLocator hands out one; s4gvwi.SecondaryService is its
    /// Windows Forms side).
    /// </summary>
    public interface ISecondaryService
    {
        /// <summary>
        /// A view that <paramref name="paint"/> draws at the view's width and height.
        /// </summary>
        object CreateCurveView(Action<Graphics, int, int> paint);

        /// <summary>
        /// Draws a view made by CreateCurveView again.
        /// </summary>
        void Redraw(object view);
    }
}
