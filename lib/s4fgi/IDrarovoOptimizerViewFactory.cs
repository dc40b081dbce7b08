using System;

namespace s4fgi
{
    public interface IDrarovoOptimizerViewFactory
    {
        IOptimizerView CreateView();
    }
}
