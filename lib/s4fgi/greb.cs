using System;

namespace s4fgi
{
    public interface greb
    {
        IFilterSettingsEditor sujc();
    }
}
