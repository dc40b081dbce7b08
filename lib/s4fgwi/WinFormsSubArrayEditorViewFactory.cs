namespace s4fgwi
{
    /// <summary>Makes the sub-array editors (s4fgi.ISubArrayEditorView), a new one on every call.</summary>
    public class WinFormsSubArrayEditorViewFactory : s4fgi.ISubArrayEditorViewFactory
    {
        public s4fgi.ISubArrayEditorView CreateView()
        {
            return new SubArrayEditorView();
        }
    }
}
