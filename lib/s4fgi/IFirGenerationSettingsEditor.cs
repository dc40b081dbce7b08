using System;

namespace s4fgi
{
    public interface IFirGenerationSettingsEditor
    {
        event Action jkkr;
        event Action jkks;
        void bdpf(object value);
        void bdpg(object value);
        void bdpe();
        void bdph();
    }
}
