using System;

namespace s4fgi
{
    public interface AutoSplayViewFactory
    {
        ChartViewModel CreateView();
    }
}
