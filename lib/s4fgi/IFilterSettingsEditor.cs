using System;

namespace s4fgi
{
    public interface IFilterSettingsEditor
    {
        event Action fyjn;
        void aeil(object value);
        object aeim();
        string qjis { get; set; }
        int qjit { get; set; }
    }
}
