/*
 * Collects report content into titled sections that can be nested. A stack of buffers tracks the
 * open section, and the bottom buffer is the document root. Each added item is stored as a
 * function and built later: EndSection pops the open buffer and adds a heading to its parent,
 * which builds the children when it is built itself. ReportContent builds the root once and caches
 * the list. Sections still open at that point, and anything added afterwards, are left out.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using BRASATRA.Plugin.Report;
using S4.Report;

namespace Licensing
{
    internal class ReportDocument : ReportContentBase, IReportContent
    {
        private readonly ITableFactory tableFactory;
        private readonly Stack<SectionBuffer> sections = new Stack<SectionBuffer>();
        private List<ReportItem> content;
        private bool sectionStarted;

        public ReportDocument(ITableFactory tableFactory)
        {
            this.tableFactory = tableFactory;
            // This root buffer is never popped: EndSection returns early while it is the only
            // buffer.
            sections.Push(new SectionBuffer(""));
        }

        public bool SectionStarted
        {
            get { return sectionStarted; }
            private set { sectionStarted = value; }
        }

        public void StartSection(string title)
        {
            sections.Push(new SectionBuffer(title));
            // The flag is set by the first StartSection and never cleared, even after EndSection.
            SectionStarted = true;
        }

        public void EndSection()
        {
            SectionBuffer NotesSection;
            if (sections.Count == 1)
            {
                // An EndSection call with no open section does nothing.
                return;
            }

            NotesSection = sections.Pop();
            // The popped buffer's items are built only when the parent's items are built, so
            // tables inside it are configured then too.
            AddItem(() =>
            {
                var bullets = NotesSection.Items.Select(c => c.Invoke()).ToList();
                return new ReportHeading(NotesSection.Title, bullets);
            });
        }

        public void AddParagraph(IEnumerable<string> strings, Alignment justification = Alignment.Left)
        {
            AddParagraph(strings.Select(a => new TextBlock(a)), justification);
        }

        public void AddParagraph(IEnumerable<TextBlock> strings, Alignment justification = Alignment.Left)
        {
            AddItem(new ReportParagraph(strings.Select(ReportMapping.ToTextBlock).ToList())
            {
                Alignment = ReportMapping.ToCellAlignment(justification)
            });
        }

        public void AddImage(Image image, string label, double scaling = 1.0)
        {
            AddItem(new ReportImage(image, label, (float) scaling));
        }

        public void AddParagraph(string str, Alignment justification = Alignment.Left)
        {
            AddParagraph(new[] {str}, justification);
        }

        public ITable AddTable(int rows, int cols)
        {
            var table = tableFactory.CreateTable(rows, cols);
            // The table is returned to the caller right away to be filled. Configure and GetTable
            // run only when the item is built, so cell changes made before then are included.
            AddItem(() =>
            {
                table.Configure();
                return table.GetTable();
            });
            return table;
        }

        private void AddItem(ReportItem newElement)
        {
            // Ready-made items are wrapped in a function so every buffer holds one item kind.
            sections.Peek().Items.Add(() => newElement);
        }

        private void AddItem(Func<ReportItem> generateChildrenUsing)
        {
            sections.Peek().Items.Add(generateChildrenUsing);
        }

        protected override ICollection<ReportItem> ReportContent()
        {
            // Stack enumeration runs from top to bottom, so Last() is the root buffer. The first
            // result is cached, and later calls return that same list.
            var result = content ?? (content = sections.Last().Items.Select(a => a.Invoke()).ToList());
            return result;
        }

        protected override IEnumerable<string> Tags()
        {
            return new string[0];
        }

        private class SectionBuffer
        {
            internal SectionBuffer(string title)
            {
                Title = title;
                Items = new List<Func<ReportItem>>();
            }

            internal string Title { get; private set; }

            internal List<Func<ReportItem>> Items { get; private set; }
        }
    }
}
