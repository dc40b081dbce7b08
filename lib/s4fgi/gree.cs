using System;

namespace s4fgi
{
    public interface gree
    {
        IFirGenerationSettingsEditor dvbn();
    }
}
