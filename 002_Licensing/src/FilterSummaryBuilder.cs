/*
 * Builds the report table that lists the audible filters of a filter bank. Each table row gives
 * the filter's number, type, frequency, gain or slope, and Q. A bypassed bank gives no items. A
 * bank with no audible filters gives a header-only table with a "no active filters" line. Rows are
 * first gathered as strings, and one of the two fill methods then turns them into a table sized to
 * fit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BRASATRA.Focus;
using S4.Report.ReportModel;
using s4gvg;
using Equalizer.Model;
using S4.Report;

namespace Licensing
{
    internal class FilterSummaryBuilder
    {
        private readonly FilterBank pathSource;
        /// <summary>
        /// Maps each supported filter kind to its localized label. Kinds not listed here cannot
        /// appear in the table.
        /// </summary>
        private readonly Dictionary<FilterType, string> filterTypeNames = new Dictionary<FilterType, string>
        {
            {FilterType.HighPass, Strings.ExportHighPass},
            {FilterType.HighShelf, Strings.ExportHighShelf},
            {FilterType.LowPass, Strings.ExportLowPass},
            {FilterType.LowShelf, Strings.ExportLowShelf},
            {FilterType.Peaking, Strings.ExportPeak}
        };

        public FilterSummaryBuilder(FilterBank pathSource)
        {
            this.pathSource = pathSource;
        }

        /// <summary>
        /// The result holds either nothing (bank bypassed) or exactly one table.
        /// </summary>
        public IEnumerable<ReportItem> Build()
        {
            List<ReportItem> hfasElems = new List<ReportItem>();
            if (!pathSource.IsBypassed)
            {
                s4rep.ReportTable table = newTable();
                hfasElems.Add(table);
            }

            return hfasElems;
        }

        private s4rep.ReportTable newTable()
        {
            // This 1×1 table is only a placeholder. Both fill methods return a new table that
            // replaces it.
            s4rep.ReportTable table = new s4rep.ReportTable(1, 1);
            var rows = new List<List<string>>();
            // The header row comes first, and its first cell is blank above the filter-number
            // column. Both fill methods read it as rows[0].
            rows.Add(new List<string>
            {
                "",
                Strings.ExportFilterType,
                Strings.ExportFrequency,
                Strings.ExportGainSlope,
                Strings.ExportQFactor
            });
            // Only audible filters are listed, and numbering counts among them alone. If the first
            // filter is silent, the second filter in the bank is labelled number 1.
            var enabledFilters = pathSource.Filters.Where(a => IsAudible(a)).ToList();
            for (var i = 0; i < enabledFilters.Count; i++)
            {
                var filter = enabledFilters[i];
                var row = new List<string>();
                row.Add(string.Format(Strings.ExportFilterNumberX, i + 1));
                // Throws for any filter type that is not in filterTypeNames.
                var type = filterTypeNames[filter.Kind];
                row.Add(type);
                // The frequency is rounded to whole hertz: 999.6 becomes "1000 Hz".
                row.Add(filter.Frequency.ToString("0") + " Hz");
                // Low-pass and high-pass filters show their selected slope, negated and with one
                // decimal. A slope of -12 shows as "12.0" plus the per-octave unit. Every other
                // kind shows its gain, for example "3.5 dB".
                var gain = (filter.Kind == FilterType.LowPass ||
                            filter.Kind == FilterType.HighPass)
                    ? $"{(-filter.SlopeList.ToArray()[filter.SlopeIndex]).ToString("0.0")} {Strings.ExportDbProOctave}"
                    : $"{filter.Gain.ToString("0.0")} dB";
                row.Add(gain);
                // Q is shown with two decimals, for example 0.707 becomes "0.71".
                var q = filter.QFactor.ToString("0.00");
                row.Add(q);
                rows.Add(row);
            }

            if (enabledFilters.Any())
            {
                table = FillTable(table, rows);
            }
            else
            {
                table = FillEmptyTable(table, rows);
            }

            // The width is set on whichever table the fill step returned, not on the placeholder.
            table.Width = 1.0;

            return table;
        }

        /// <summary>
        /// A monitor is created per filter only to read IsAudible, and it is disposed right after.
        /// </summary>
        private static bool IsAudible(IEqFilter filter)
        {
            using (var eapdReportContentBuilder = new ActiveFilterMonitor(filter))
            {
                return eapdReportContentBuilder.IsAudible;
            }
        }

        private static s4rep.ReportTable FillTable(s4rep.ReportTable table, List<List<string>> rows)
        {
            // The size comes from the rows. Three audible filters give 4 rows by 5 columns.
            table = new s4rep.ReportTable(rows.Count, rows[0].Count);
            for (var r = 0; r < table.Rows; r++)
            {
                for (var c = 0; c < table.Columns; c++)
                {
                    // The top row and the filter-number column get header formatting. Every cell
                    // gets its text.
                    if (c == 0 || r == 0)
                    {
                        table.SetFormat(r, c, new s4rep.ReportCell(CellType.Header));
                    }

                    table.SetContent(r, c, new ReportCellText(rows[r][c]));
                }
            }

            return table;
        }

        private static s4rep.ReportTable FillEmptyTable(s4rep.ReportTable table, List<List<string>> rows)
        {
            // The size is fixed at the header row plus one message row, 2×5, to match the five
            // header strings.
            table = new s4rep.ReportTable(2, 5);
            for (var r = 0; r < table.Rows; r++)
            {
                for (var c = 0; c < table.Columns; c++)
                {
                    if (r == 0)
                    {
                        table.SetFormat(r, c, new s4rep.ReportCell(CellType.Header));
                        // Only row 0 takes content from rows. Row 1 stays empty apart from the
                        // message written below.
                        table.SetContent(r, c, new ReportCellText(rows[r][c]));
                    }
                }
            }

            table.SetContent(1, 0, new ReportCellText(Strings.ExportNoActiveFilters));
            return table;
        }
    }
}
