namespace s4sisiguwi
{
    /// <summary>
    /// The Windows Forms sound source editor that the container registers for s4sisigui.ISourceEditor; the interface has no members.
    /// </summary>
    public class SourceEditor : s4sisigui.ISourceEditor
    {
    }
}
