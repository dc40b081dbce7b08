using System;

namespace s4fgi
{
    public interface GainDelayPolarityEditorViewFactory
    {
        grdy CreateView();
    }
}
