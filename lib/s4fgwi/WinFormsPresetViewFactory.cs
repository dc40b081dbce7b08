namespace s4fgwi
{
    /// <summary>The Windows Forms preset view factory; the contract has no members.</summary>
    public class WinFormsPresetViewFactory : s4fgi.PresetViewFactory
    {
    }
}
