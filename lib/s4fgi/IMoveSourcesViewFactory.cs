using System;

namespace s4fgi
{
    public interface IMoveSourcesViewFactory
    {
        IMoveSourcesView CreateView();
    }
}
