using System;

namespace s4fgi
{
    public interface RulerModel
    {
        event Action Accepted;
        event Action Cancelled;
        event Action SampleRateEdited;
        event Action LengthEdited;
        void SetGainField(object value);
        void SetNormalizeBox(object value);
        void ShowEditor();
        void CloseEditor();
        object SampleRate { get; set; }
        int Length { get; set; }
    }
}
