using System;

namespace s4fgi
{
    public interface ILinearrayViewFactory
    {
        ILinearrayView CreateView();
    }
}
