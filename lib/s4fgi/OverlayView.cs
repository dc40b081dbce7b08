using System;

namespace s4fgi
{
    public interface OverlayView
    {
        event Action<ulong> ReceiverClicked;
        event Action<ulong> ReceiverToggled;
        void SetFlag(object value0, object value1);
        void RemoveFlag(object value);
        void ClearFlags();
        void SetFlagVisible(object value0, object value1);
        void SetSelection(object value);
        object Position { get; set; }
        object OutlinePaint { get; set; }
        object CrossPaint { get; set; }
        object CirclePaint { get; set; }
        object NumberPaint { get; set; }
        object ForegroundPaint { get; set; }
        object BackgroundPaint { get; set; }
        object OverlayVisible { get; set; }
        object CurrentReceiver { get; set; }
        object HighlightedReceiver { get; set; }
    }
}
