using System;

namespace s4fgi
{
    public interface ElementSource
    {
        event Action ZoomInRequested;
        event Action ZoomOutRequested;
        event Action ResetZoomRequested;
        System.Collections.Generic.IEnumerable<object> GetItems();
    }
}
