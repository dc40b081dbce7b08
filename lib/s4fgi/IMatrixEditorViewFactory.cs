using System;

namespace s4fgi
{
    public interface IMatrixEditorViewFactory
    {
        IMatrixEditorView CreateView();
    }
}
