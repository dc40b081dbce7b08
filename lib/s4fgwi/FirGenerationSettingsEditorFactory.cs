namespace s4fgwi
{
    /// <summary>
    /// The factory of the reduced FIR generation settings dialog that the container registers for s4fgi.IFirGenerationSettingsEditorFactory
    /// (WindsorAppContainer.RegisterGuiFramework); FirBatchSender and ArmoniaTransmitter take it.
    /// </summary>
    public class FirGenerationSettingsEditorFactory : s4fgi.IFirGenerationSettingsEditorFactory
    {
        public s4fgi.IFirGenerationSettingsEditor CreateEditor()
        {
            return new FirGenerationSettingsEditor();
        }
    }
}
