using System;

namespace s4fgi
{
    public interface IGainDelayPolarityEditorView
    {
        event Action GainEdited;
        event Action DelayEdited;
        event Action PolarityClicked;
        void ShowActive();
        void ShowInactive();
        double GainDb { get; set; }
        double Delay { get; set; }
        bool InvertedPolarity { get; set; }
    }
}
