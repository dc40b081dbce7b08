using System;

namespace s4fgi
{
    public interface IProgressBarViewFactory
    {
        IProgressBarView CreateView();
    }
}
