using System.Collections.Generic;
using System.Drawing;

namespace BRASATRA.Plugin.Report
{
    /// <summary>
    /// Each document type has its own implementation.
    /// </summary>
    public interface IReportContent
    {
        /// <summary>
        /// Pair each StartSection with an EndSection call.
        /// </summary>
        void StartSection(string title);
        void EndSection();
        /// <summary>
        /// TextBlock overload allows per-run formatting within one paragraph.
        /// </summary>
        void AddParagraph(IEnumerable<TextBlock> text, Alignment alignment = Alignment.Left);
        void AddParagraph(IEnumerable<string> text, Alignment alignment = Alignment.Left);
        /// <summary>
        /// Adds a paragraph.
        /// </summary>
        void AddParagraph(string text, Alignment alignment = Alignment.Left);

        /// <summary>
        /// Width is a fraction of the available space; the default 1 uses the full width.
        /// </summary>
        void AddImage(Image image, string caption, double width = 1);

        /// <summary>
        /// Table size is fixed here; cells are reached through ITable.Cell.
        /// </summary>
        ITable AddTable(int rows, int columns);
    }
}
