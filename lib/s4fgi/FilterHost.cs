using System;

namespace s4fgi
{
    public interface FilterHost
    {
        void SetContent(object value);
        void SetTitle(string title);
        object GetView();
    }
}
