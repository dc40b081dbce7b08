namespace s4fgwi
{
    /// <summary>Makes the input filter settings choices (s4fgi.IFilterSettingsEditor), a new one on every call.</summary>
    public class WinFormsFilterSettingsEditorFactory : s4fgi.IFilterSettingsEditorFactory
    {
        public s4fgi.IFilterSettingsEditor CreateEditor()
        {
            return new FilterSettingsEditor();
        }
    }
}
