using System;

namespace s4fgi
{
    public interface DefaultViewFactory
    {
        IDefaultView CreateView();
    }
}
