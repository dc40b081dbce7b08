using System;

namespace s4fgi
{
    public interface IFirGenerationSettingsEditorFactory
    {
        IFirGenerationSettingsEditor CreateEditor();
    }
}
