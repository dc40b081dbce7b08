namespace s4fgwi
{
    /// <summary>Makes the project message lists (s4fgi.IProjectMessagesView), a new one on every call.</summary>
    public class WinFormsProjectMessagesViewFactory : s4fgi.IProjectMessagesViewFactory
    {
        public s4fgi.IProjectMessagesView CreateView()
        {
            return new ProjectMessagesView();
        }
    }
}
