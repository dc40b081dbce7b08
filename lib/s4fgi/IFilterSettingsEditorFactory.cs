using System;

namespace s4fgi
{
    public interface IFilterSettingsEditorFactory
    {
        IFilterSettingsEditor CreateEditor();
    }
}
