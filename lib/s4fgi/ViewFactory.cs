using System;

namespace s4fgi
{
    public interface ViewFactory
    {
        SelectionView CreateSelectionView();
    }
}
