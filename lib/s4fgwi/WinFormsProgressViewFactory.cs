namespace s4fgwi
{
    /// <summary>Makes the Windows Forms progress dialogs (s4fgi.IProgressView).</summary>
    public class WinFormsProgressViewFactory : s4fgi.IProgressViewFactory
    {
        public s4fgi.IProgressView CreateView()
        {
            return new ProgressDialog();
        }
    }
}
