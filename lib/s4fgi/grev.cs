using System;

namespace s4fgi
{
    public interface grev
    {
        ISubArrayEditorView yhkt();
    }
}
