using System;

namespace s4fgi
{
    public interface IFilterSetsViewFactory
    {
        IFilterSetsView CreateView();
    }
}
