namespace s4fgwi
{
    /// <summary>Makes the input filter settings choices (s4fgi.grea), a new one on every call.</summary>
    public class WinFormsFilterSettingsEditorFactory : s4fgi.greb
    {
        public s4fgi.grea sujc()
        {
            return new FilterSettingsEditor();
        }
    }
}
