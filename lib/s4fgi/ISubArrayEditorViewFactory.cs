using System;

namespace s4fgi
{
    public interface ISubArrayEditorViewFactory
    {
        ISubArrayEditorView CreateView();
    }
}
