using System;

namespace s4fgi
{
    public interface GainDelayPolarityEditorViewFactory
    {
        IGainDelayPolarityEditorView CreateView();
    }
}
