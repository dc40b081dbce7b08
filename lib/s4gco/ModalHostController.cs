using System;
using System.Drawing;

namespace s4gco
{
    /// <summary>
    /// Drives one modal host window: shows the view in it where it last stood, keeps its
    /// position when it closes, and tells when the user asks to close it.
    /// </summary>
    public class ModalHostController
    {
        private readonly s4gi.IModalHostView host;
        private readonly IPositionSettings positions;
        private readonly string key;

        public ModalHostController(s4gi.IModalHostView host, IPositionSettings positions, WindowInfo info)
        {
            this.host = host;
            this.positions = positions;
            key = info.Key;
            host.SetTitle(info.Title);
            host.AddChild(info.View);
            host.SetNotSupportedFlag(info.NotSupported);
            var position = positions.GetPosition(key);
            if (position.HasValue)
            {
                host.SetStartLocation(position.Value.X, position.Value.Y);
                host.SetContentSize(position.Value.Width, position.Value.Height);
            }
            host.EscapePressed += () => __naa52cd823b66ae2f51565341?.Invoke();
        }

        /// <summary>Raised when the user presses Escape or tries to close the window.</summary>
        public event Action __naa52cd823b66ae2f51565341;

        /// <summary>Shows the window modally.</summary>
        public void __nbd7333b06d436e7cae2560e0()
        {
            host.ShowModal();
        }

        /// <summary>Keeps the window's position under its key and closes it.</summary>
        public void __n42dc869db5c3559c5d8cc69d()
        {
            Point location = host.GetLocation();
            Size size = host.GetSize();
            positions.SetPosition(key, new WindowPosition { X = location.X, Y = location.Y, Width = size.Width, Height = size.Height });
            host.RequestClose();
        }
    }
}
