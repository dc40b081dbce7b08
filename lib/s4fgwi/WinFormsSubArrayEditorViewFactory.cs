namespace s4fgwi
{
    /// <summary>Makes the sub-array editors (s4fgi.grdj), a new one on every call.</summary>
    public class WinFormsSubArrayEditorViewFactory : s4fgi.grev
    {
        public s4fgi.grdj yhkt()
        {
            return new SubArrayEditorView();
        }
    }
}
