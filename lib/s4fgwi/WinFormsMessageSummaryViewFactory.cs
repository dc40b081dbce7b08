namespace s4fgwi
{
    /// <summary>Makes the project message summaries (s4fgi.IMessageSummaryView), a new one on every call.</summary>
    public class WinFormsMessageSummaryViewFactory : s4fgi.IMessageSummaryViewFactory
    {
        public s4fgi.IMessageSummaryView CreateView()
        {
            return new MessageSummaryView();
        }
    }
}
