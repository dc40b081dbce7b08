namespace BRASATRA.Plugin.Report
{
    /// <summary>
    /// Horizontal text placement used by paragraphs and table cells.
    /// </summary>
    public enum Alignment
    {
        Left,
        Right,
        Center,
        /// <summary>
        /// Align the text to the left and the right.
        /// </summary>
        Stretch,
        /// <summary>
        /// Leave the alignment to the report's own style.
        /// </summary>
        Neutral
    }
}
