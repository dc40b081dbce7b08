using System;

namespace s4fgi
{
    public interface IElementConfigView
    {
        event Action<string> pjiy;
        void cpvy(int index, string name);
        void cpvx(ISpeakerViewModel element);
    }
}
