using System;

namespace s4fgi
{
    public interface grcr
    {
        IMatrixEditorView disn();
    }
}
