using System;

namespace s4fgi
{
    public interface IFirOptimizerViewFactory
    {
        IOptimizerView CreateView();
    }
}
