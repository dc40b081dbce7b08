using System;

namespace s4fgi
{
    public interface FilterHost
    {
        void SetContent(object value);
        object GetView();
    }
}
