using System;

namespace s4fgi
{
    public interface IElementConfigView
    {
        event Action<string> ConfigurationChosen;
        void SetLabel(int index, string name);
        void SetInputConfiguration(ISpeakerViewModel element);
    }
}
