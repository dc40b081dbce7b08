using System;
using System.Drawing;

namespace s4gco
{
    /// <summary>
    /// Drives one modal host window: shows the view in it where it last stood, keeps its
    /// position when it closes, and tells when the user asks to close it.
    /// </summary>
    public class ModalHostController : IModalHostController
    {
        private readonly s4gi.IModalHostView host;
        private readonly IPositionSettings positions;
        private readonly string key;

        public ModalHostController(s4gi.IModalHostView host, IPositionSettings positions, ModalHostSettings settings)
        {
            this.host = host;
            this.positions = positions;
            key = settings.Key;
            host.SetTitle(settings.Title);
            host.AddChild(settings.View);
            host.SetNotSupportedFlag(settings.NotSupported);
            var position = positions.GetPosition(key);
            if (position.HasValue)
            {
                host.SetStartLocation(position.Value.X, position.Value.Y);
                host.SetContentSize(position.Value.Width, position.Value.Height);
            }
            host.EscapePressed += () => Closed?.Invoke();
        }

        public event Action Closed;

        public void ShowDialog()
        {
            host.ShowModal();
        }

        /// <summary>Keeps the window's position under its key and closes it.</summary>
        public void Close()
        {
            Point location = host.GetLocation();
            Size size = host.GetSize();
            positions.SetPosition(key, new WindowPosition { X = location.X, Y = location.Y, Width = size.Width, Height = size.Height });
            host.RequestClose();
        }
    }
}
