/*
 * Horizontal and vertical view scale, which ScaleState reads when a drag starts.
 */
namespace s4dtd
{
    #region Using Directives

    using System;

    #endregion

    internal interface IViewScale
    {
        Double ScaleX { get; }
        Double ScaleY { get; }

    }
}
