using System;

namespace s4fgi
{
    public interface PolarViewFactory
    {
        IPolarView CreateView();
    }
}
