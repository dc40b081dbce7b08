/*
 * Renders the messages of a message source as a report table. With messages, the table has two
 * columns: a status row, a header row, then one row per message with its severity and text.
 * Without messages, it becomes a one-column table saying there are none. The table field is
 * rebuilt by each ReportContent call and is shared by the helper methods, so CreateTable must run
 * before AddHeader and AddMessages.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BRASATRA.Focus;
using BRASATRA.Focus.DerivedModel;
using S4.Report.ReportModel;
using S4.Report;

namespace Licensing
{
    internal class MessageSummarySection : ReportContentBase
    {
        private readonly IDisposableSource messagesProvider;
        private readonly s4rep.ReportSectionFactory elementFactory;
        /// <summary>
        /// Holds the table being filled. The SetCell overloads write into whatever table was
        /// created last.
        /// </summary>
        private ReportTable table;

        public MessageSummarySection(IDisposableSource messagesProvider, s4rep.ReportSectionFactory elementFactory)
        {
            Validation.ArgumentGuard.ThrowIfNullNamed(messagesProvider, "messagesProvider");
            Validation.ArgumentGuard.ThrowIfNullNamed(elementFactory, "elementFactory");

            this.elementFactory = elementFactory;
            this.messagesProvider = messagesProvider;
        }

        protected override ICollection<ReportItem> ReportContent()
        {
            // The sequence is enumerated here, in CreateTable and in AddMessages. The row count
            // only fits if all three passes see the same messages.
            if (messagesProvider.Items.Any())
            {
                CreateTable();
                AddHeader();
                AddMessages();
            }
            else
            {
                // Two rows by one column: the status heading, then the "no messages" text.
                table = elementFactory.CreateTable(2, 1);
                SetCell(0, 0, Strings.Status, CellType.Header);
                SetCell(1, 0, Strings.MessageNoMessages, CellType.Text);
            }
            
            return new[]{table};
        }

        private void AddMessages()
        {
            // Rows 0 and 1 hold the status and the column headers, so messages start at row 2.
            // Three messages fill rows 2 to 4 of a 5-row table.
            int msgRowIndex = 2;
            foreach (var msg in messagesProvider.Items)
            {
                var severity = msg.Severity;
                SetCell(msgRowIndex, 0, severity);
                SetCell(msgRowIndex, 1, msg.Message, CellType.Text);
                msgRowIndex++;
            }
        }

        private void AddHeader()
        {
            table.SetContent(0, 0, new ReportCellText(Strings.Status));
            // The status heading sits in row 0, column 0 only, with a span of 1, so row 0 column 1
            // stays empty.
            table.SetFormat(0, 0, new s4rep.ReportCell(CellType.Header) {ColumnSpan = 1});
            SetCell(1, 0, Strings.MessageType, CellType.Header);
            SetCell(1, 1, Strings.MessageMessage, CellType.Header);
        }

        private void CreateTable()
        {
            // Two fixed rows plus one per message, each with two columns.
            table = elementFactory.CreateTable(2 + messagesProvider.Items.Count(), 2);
        }

        private void SetCell(int prmRow, int prmCol, Severity prmSeverity)
        {
            string severity = "";
            CellType cellType = CellType.Text;
            // Errors and in-progress messages get a yellow background. Info, success and warning
            // use plain text. Any other value throws.
            switch (prmSeverity)
            {
                case Severity.Error:
                    severity = Strings.MessageTypeError;
                    cellType = CellType.YellowBackground;
                    break;
                case Severity.InProgress:
                    severity = Strings.MessageTypeProgress;
                    cellType = CellType.YellowBackground;
                    break;
                case Severity.Info:
                    severity = Strings.MessageTypeInfo;
                    cellType = CellType.Text;
                    break;
                case Severity.Success:
                    severity = Strings.MessageTypeSuccess;
                    cellType = CellType.Text;
                    break;
                case Severity.Warning:
                    severity = Strings.MessageTypeWarning;
                    cellType = CellType.Text;
                    break;
                default:
                    throw new ArgumentOutOfRangeException("severity", prmSeverity, null);
            }

            SetCell(prmRow, prmCol, severity, cellType);
        }

        private void SetCell(int prmRow, int prmCol, string prmText, CellType prmCellType = CellType.Text)
        {
            table.SetContent(prmRow, prmCol, new ReportCellText(prmText));
            // Content and format are always written together. The format defaults to plain text
            // when no type is given.
            table.SetFormat(prmRow, prmCol, new s4rep.ReportCell(prmCellType));
        }

        /// <summary>
        /// This section contributes no tags.
        /// </summary>
        protected override IEnumerable<string> Tags()
        {
            return new string[0];
        }
    }
}
