namespace s4fgwi
{
    /// <summary>Makes the project message summaries (s4fgi.grca), a new one on every call.</summary>
    public class WinFormsMessageSummaryViewFactory : s4fgi.gren
    {
        public s4fgi.grca vyon()
        {
            return new MessageSummaryView();
        }
    }
}
