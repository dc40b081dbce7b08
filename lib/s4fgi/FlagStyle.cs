using System;

namespace s4fgi
{
    /// <summary>
    /// How an overlay view draws a receiver's flag (002's ReceiverOverlayPresenter hands one to
    /// OverlayView): the receiver's id, the number on the flag and its colour as red, green, blue.
    /// </summary>
    public class FlagStyle
    {
        public FlagStyle(ulong id, int number, Tuple<int, int, int> color)
        {
            Id = id;
            Number = number;
            Color = color;
        }

        public ulong Id { get; }

        public int Number { get; }

        public Tuple<int, int, int> Color { get; }
    }
}
