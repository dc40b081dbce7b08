using System;

namespace s4fgi
{
    public interface gres
    {
        IMoveSourcesView usdo();
    }
}
