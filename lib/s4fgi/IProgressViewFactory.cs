using System;

namespace s4fgi
{
    public interface IProgressViewFactory
    {
        IProgressView CreateView();
    }
}
