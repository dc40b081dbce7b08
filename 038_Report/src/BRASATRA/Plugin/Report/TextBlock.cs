namespace BRASATRA.Plugin.Report
{
    /// <summary>
    /// One run of paragraph text with its own format; see IReportContent.AddParagraph.
    /// </summary>
    public class TextBlock
    {
        public string Text { get; private set; }
        public TextFormat Format { get; private set; }

        public TextBlock(string text, TextFormat format = TextFormat.None)
        {
            Text = text;
            Format = format;
        }
    }
}
