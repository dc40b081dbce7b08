namespace Licensing
{
    using S4.Report;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// A report for Line Subarray Element Array Data.
    /// </summary>
    internal class SubArrayReport : ReportContentBase
    {
        /// <summary>
        /// Holds the linear subarray.
        /// </summary>
        private readonly IDocumentModel linearsubarra;

        /// <summary>
        /// Holds the input configuration containing article data that has any array optimization parameter values set.
        /// </summary>
        private readonly IVisibilityToggle iconhasanaroppa;

        /// <summary>
        /// Holds the input configuration containing article data of the linear subarray.
        /// </summary>
        private readonly IDetailsView subarrayinfo;

        /// <summary>
        /// Initializes a new instance of the <see cref="SubArrayReport"/> class.
        /// </summary>
        /// <param name="subArrayInfo">The input configuration containing article data of the linear subarray.</param>
        /// <param name="linearSubArray">The linear subarray the report is to display.</param>
        /// <param name="inputConfigurationsHasAnyChoices">The input configurations that have any subarray define parameter value set</param>
        public SubArrayReport(IDetailsView subArrayInfo, IDocumentModel linearSubArray, IVisibilityToggle inputConfigurationsHasAnyChoices)
        {
            // Null arguments are rejected up front, so the report methods read these fields
            // without null checks.
            Validation.ArgumentGuard.ThrowIfNullNamed(subArrayInfo, nameof(subArrayInfo));
            Validation.ArgumentGuard.ThrowIfNullNamed(linearSubArray, nameof(linearSubArray));
            Validation.ArgumentGuard.ThrowIfNullNamed(inputConfigurationsHasAnyChoices, nameof(inputConfigurationsHasAnyChoices));

            this.subarrayinfo = subArrayInfo;
            this.linearsubarra = linearSubArray;
            this.iconhasanaroppa = inputConfigurationsHasAnyChoices;
        }

        /// <summary>
        /// Gets the report as a list of <see cref="ReportItem"/>.
        /// </summary>
        /// <returns>The contents of the report.</returns>
        protected override ICollection<ReportItem> ReportContent()
        {
            // The heading collects every table, and the report is returned as a page break
            // followed by it, so each subarray starts on a new page.
            var rep = new ReportHeading
            {
                Title = $"{BRASATRA.Focus.Strings.ExportSoundSource} - {this.subarrayinfo.Name}"
            };

            rep.Add(this.CreateMainInfoTable());
            rep.Add(this.CreateElementTable());

            // The optimization table is only added when the configuration has multiple element
            // groups; otherwise the report holds just the main and element tables.
            if (this.iconhasanaroppa.HasMultipleElementGroups(this.subarrayinfo.Configuration))
            {
                rep.Add(this.CreateOptimizationTable());
            }

            return new List<ReportItem> { new ReportPageBreak(), rep };
        }

        /// <summary>
        /// Override the report tags with the intended use of the report.
        /// </summary>
        /// <returns>The tags that reflect the intended use of the report.</returns>
        protected override IEnumerable<string> Tags()
        {
            return new List<string> { "Subarray" };
        }

        /// <summary>
        /// Provide a table containing the main info of the subarray.
        /// </summary>
        /// <returns>The main subarray info that contains:
        /// <list type="bullet">
        /// <item><description> Subarray type.</description></item>
        /// <item><description> Subarray type info.</description></item>
        /// <item><description> Optimization mode info.</description></item>
        /// <item><description> Cabinet count.</description></item>
        /// <item><description> Angle count.</description></item>
        /// <item><description> Highest element position.</description></item>
        /// <item><description> Subarray protarude angle.</description></item>
        /// <item><description> Subarray length.</description></item>
        /// <item><description> Electronic crossover frequency.</description></item>
        ///</list>
        ///</returns>
        private ReportTable CreateMainInfoTable()
        {
            // Every row holds exactly two cells; the table width is read from the first row, so a
            // longer row added later would be cut off.
            var mainsubarrayinfo = new List<string[]>();
            
            // Subarray type
            mainsubarrayinfo.Add(new[] { $"{BRASATRA.Focus.Strings.ExportSystem}:", this.linearsubarra.Title });

            // Subarray type info
            mainsubarrayinfo.Add(new[] { $"{BRASATRA.Focus.Strings.ExportCompany}:", this.linearsubarra.OwnerId });
            
            // Optimization mode info
            mainsubarrayinfo.Add(new[] { $"{BRASATRA.Focus.Strings.ExportLabel}:", this.subarrayinfo.Name });

            // Flown Angle Setting
            mainsubarrayinfo.Add(new[] { $"{BRASATRA.Focus.Strings.ExportSetup}:", this.linearsubarra.Enabled ? BRASATRA.Focus.Strings.ExportSymmetric : BRASATRA.Focus.Strings.ExportAsymmetric });

            // Highest element position
            mainsubarrayinfo.Add(new[] { $"{BRASATRA.Focus.Strings.ExportPosition}:", $"X={Persistence2.Units.ToImperialLength(Persistence2.OffsetTracker.SubtractOffsetX(this.subarrayinfo.Origin.X)).ToString("0.00")} {Persistence2.Units.LengthSuffix}" });
            // X and Y go through the axis converters but Z is only scaled to the display unit, so
            // the three rows are not converted alike.
            mainsubarrayinfo.Add(new[] { "", $"Y={Persistence2.Units.ToImperialLength(Persistence2.OffsetTracker.SubtractOffsetY(this.subarrayinfo.Origin.Y)).ToString("0.00")} {Persistence2.Units.LengthSuffix}" });
            mainsubarrayinfo.Add(new[] { "", $"Z={Persistence2.Units.ToImperialLength(this.subarrayinfo.Origin.Z).ToString("0.00")} {Persistence2.Units.LengthSuffix}" });

            // Subarray protarude angle
            mainsubarrayinfo.Add(new[] { $"{BRASATRA.Focus.Strings.ExportOrientation}:", string.Format(BRASATRA.Focus.Strings.ExportSourceAngleHor, (this.subarrayinfo.Spacing / Math.PI * 180d).ToString("0.00")) });

            // Cabinet count/angle count
            if (this.linearsubarra.StackCount <= 1)
            {
                // With a stack count of one or less, Rank is shown as a plain box count; with
                // more, Rank is shown as the number of stacks plus a row for boxes per stack.
                mainsubarrayinfo.Add(new[] { $"{BRASATRA.Focus.Strings.Boxes}:", this.linearsubarra.Rank.ToString() });
            }
            else
            {
                mainsubarrayinfo.Add(new[] { $"{BRASATRA.Focus.Strings.BoxStacks}:", this.linearsubarra.Rank.ToString() });
                mainsubarrayinfo.Add(new[] { $"{BRASATRA.Focus.Strings.StackedBoxes}:", this.linearsubarra.StackCount.ToString() });
            }

            // Subarray length and inter element angle
            mainsubarrayinfo.Add(new[] { $"{BRASATRA.Focus.Strings.ArrayWidth}:", string.Format("{0} {1}", Persistence2.Units.ToImperialLength(this.linearsubarra.Offset * (this.linearsubarra.Rank - 1)).ToString("0.00"), Persistence2.Units.LengthSuffix) });
            // Gain is stored in radians and shown in whole degrees, e.g. 0.5236 rad gives "30°".
            mainsubarrayinfo.Add(new[] { $"{BRASATRA.Focus.Strings.CoverageAngle}:", (this.linearsubarra.Gain / Math.PI * 180d).ToString("0") + "°" });
            
            // Cabinet depth
            mainsubarrayinfo.Add(new[] { $"{BRASATRA.Focus.Strings.Spacing}:", string.Format("{0} {1}", Persistence2.Units.ToImperialLength(this.linearsubarra.Offset).ToString("0.00"), Persistence2.Units.LengthSuffix) });
            
            // Electronic crossover frequency
            mainsubarrayinfo.Add(new[] { $"{BRASATRA.Focus.Strings.ApproxFreqLimit}:", (new ElementSpacingCalculator().ComputeElementSpacing(this.linearsubarra)).ToString("0") + " Hz" });

            // Build the report.
            var report = new ReportTable(mainsubarrayinfo.Count, mainsubarrayinfo[0].Length);
            // Column 0 holds the labels and is formatted as a header; the value column is plain
            // text.
            for (var i = 0; i < mainsubarrayinfo.Count; i++)
            {
                for (var j = 0; j < mainsubarrayinfo[0].Length; j++)
                {
                    if (j == 0)
                    {
                        report.SetFormat(i, j, new ReportCell(S4.Report.ReportModel.CellType.Header));
                    }

                    report.SetContent(i, j, new ReportCellText(mainsubarrayinfo[i][j]));
                }
            }

            return report;
        }

        /// <summary>
        /// Generates a report containing the element info of the subarray.
        /// </summary>
        /// <returns>The element info of the subarray that contains:
        /// <list type="bullet">
        /// <item><description> Position of elements.</description></item>
        /// <item><description> Actual delay.</description></item>
        /// <item><description> Desired delay.</description></item>
        ///</list></returns>
        private ReportTable CreateElementTable()
        {
            var subarr = new List<List<string>>();

            // Generate the header row.
            var headerRow = new List<string>();
            // The empty first cell sits above the box-number column, so the header row lines up
            // with the data rows.
            headerRow.Add(string.Empty);
            headerRow.Add($"X [{Persistence2.Units.LengthSuffix}]");
            headerRow.Add($"Y [{Persistence2.Units.LengthSuffix}]");
            headerRow.Add($"Z [{Persistence2.Units.LengthSuffix}]");
            headerRow.Add($"{BRASATRA.Focus.Strings.ExportDelay} [ms]");

            // Expert mode adds a sixth column, and the same check below adds the matching value to
            // each row, so both checks must stay in step.
            if (MainForm.Settings2.ExpertMode)
            {
                headerRow.Add($"{BRASATRA.Focus.Strings.ExportTotalDelay}");
            }

            subarr.Add(headerRow);

            //// Get the element positions of the subarray.
            var ep = this.subarrayinfo.Elements;

            //// Get the actual element delays of the subarray.
            var del = this.linearsubarra.Angles;

            //// Get the desired element delays of the subarray. Element delay and ray delay to include the first ray delay.
            var pppdel = this.linearsubarra.Angles;
            // Each desired delay is the element delay plus the subarray offset, e.g. 0.002 s plus
            // 0.001 s is shown as 3.0 ms.
            for (var k = 0; k < pppdel.Count; k++)
            {
                // This writes into the list returned by Angles, and del was read from the same
                // property, so the actual delays may show the added offset as well.
                pppdel[k] += this.subarrayinfo.Offset;
            }

            // Fill the element position and delay rows.
            for (var i = 0; i < ep.Count; i++)
            {
                // Rows are indexed by element position, so the delay lists must have at least as
                // many entries as there are elements.
                var row = new List<string>();

                // Num col
                row.Add(string.Format(BRASATRA.Focus.Strings.ExportBoxNumberX, i + 1, 1));

                // Add coordinates of elements.
                row.Add(Persistence2.Units.ToImperialLength(ep[i].X).ToString("0.00"));
                row.Add(Persistence2.Units.ToImperialLength(ep[i].Y).ToString("0.00"));
                row.Add(Persistence2.Units.ToImperialLength(ep[i].Z).ToString("0.00"));

                // Add actual element delays.
                row.Add((1000 * del[i]).ToString("0.0"));

                // Add desired element delay.
                if (MainForm.Settings2.ExpertMode)
                {
                    // Delays are stored in seconds and shown in milliseconds with one decimal.
                    row.Add((1000 * pppdel[i]).ToString("0.0"));
                }

                // Add the row into the sub-array that is being returned.
                subarr.Add(row);
            }

            // Build the report.
            var report = new ReportTable(subarr.Count, subarr[0].Count);
            for (var i = 0; i < subarr.Count; i++)
            {
                for (var j = 0; j < subarr[0].Count; j++)
                {
                    // The first row holds the column titles and the first column the box labels,
                    // so both are formatted as headers.
                    if ((i == 0) || (j == 0))
                    {
                        report.SetFormat(i, j, new ReportCell(S4.Report.ReportModel.CellType.Header));
                    }

                    report.SetContent(i, j, new ReportCellText(subarr[i][j]));
                }
            }

            // One header row is repeated when the table spans pages.
            report.HeaderSize = 1;
            report.RepeatHeader = true;

            return report;
        }

        /// <summary>
        /// Provide a table containing the Array Optimization info of the subarray.
        /// </summary>
        /// <returns>The main input info that contains:
        /// <list type="bullet">
        /// <item><description> Parameter names used to optimize the subarray.</description></item>
        /// <item><description> Values set for each optimization parameter.</description></item>
        /// <item><description> Used for problematic, requesting more information about the optimization process.</description></item>
        ///</list></returns>
        private ReportTable CreateOptimizationTable()
        {
            var optconfig = new List<List<string>>();

            // Generate the header row.
            var headerRow = new List<string>();
            headerRow.Add(BRASATRA.Focus.Strings.ExportBoxType);
            headerRow.Add(BRASATRA.Focus.Strings.ExportInputConfiguration);
            // The third column, and the joined element text that fills it, only appear when some
            // element group item is set.
            bool reqInf = this.iconhasanaroppa.HasAnyElementGroupItem(this.subarrayinfo.Configuration);
            if (reqInf)
            {
                headerRow.Add(BRASATRA.Focus.Strings.ExportInputTypes);
            }

            optconfig.Add(headerRow);

            // Create the array optimization data
            var aropdat = new List<string>() { this.subarrayinfo.Kind, this.subarrayinfo.Layout };
            if (reqInf)
            {
                // Convert the quality info into a string separated by a comma for each parameter inforamtion.
                var aroprinf = string.Empty;
                // Each entry is "name: label", or just the label when the name is empty, and
                // entries are separated by line breaks with none after the last.
                for (var i = 0; i < this.subarrayinfo.ElementNames.Count(); i++)
                {
                    var prinf = this.subarrayinfo.ElementNames.ElementAt(i);
                    aroprinf += prinf;
                    if (prinf != string.Empty)
                    {
                        aroprinf += ": ";
                    }

                    aroprinf += this.GetElementLabel(i);
                    if (i < (this.subarrayinfo.ElementNames.Count() - 1))
                    {
                        aroprinf += "\n";
                    }
                }

                aropdat.Add(aroprinf);
            }

            // Add blank strings so the array optimization data corresponds to the header.
            while (aropdat.Count < optconfig[0].Count)
            {
                aropdat.Add(string.Empty);
            }

            optconfig.Add(aropdat);

            // Build the report.
            return SubArrayReport.BuildTable(optconfig);
        }

        /// <summary>
        /// Convert the given data into a report table.
        /// </summary>
        /// <param name="data">The input data.</param>
        private static ReportTable BuildTable(List<List<string>> data)
        {
            // The table size comes from the row count and the first row's width; a shorter row
            // leaves its trailing cells empty.
            var report = new ReportTable(data.Count, data[0].Count);
            for (int i = 0; i < report.Rows; ++i)
            {
                for (int j = 0; j < data[i].Count; ++j)
                {
                    if ((i == 0) || (j == 0))
                    {
                        report.SetFormat(i, j, new ReportCell(S4.Report.ReportModel.CellType.Header));
                    }

                    report.SetContent(i, j, new ReportCellText(data[i][j]));
                }
            }

            report.HeaderSize = 1;
            return report;
        }

        /// <summary>
        /// Convert a value into a string that is properly visualised.
        /// </summary>
        /// <param name="index">Input value to convert into a string.</param>
        /// <returns>A string that is ready to be used in the GUI.</returns>
        private string GetElementLabel(int index)
        {
            // A count of zero or less shows the no-filter text instead of the element label.
            return this.subarrayinfo.ElementCounts.ElementAt(index) <= 0 ? BRASATRA.Focus.Strings.LabelNoFilterAvailable : this.subarrayinfo.ElementLabels.ElementAt(index);
        }
    }
}
