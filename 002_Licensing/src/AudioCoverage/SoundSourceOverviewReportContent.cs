/*
 * Produces one overview table of the given sound sources, one row per source, numbered from 1 in
 * list order. Each row lists label, type, system, position and angles. X and Y have the offset
 * tracker's offset subtracted and all lengths are unit-converted as in the per-source reports.
 * Header cells carry the units while data cells hold bare numbers, and the header row repeats.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BRASATRA.Focus;
using BRASATRA.Focus.Model;
using S4.Report;
using Licensing;

namespace AudioCoverage
{
    class SoundSourceOverviewReportContent : ReportContentBase
    {
        private readonly List<ISoundSourceItem> sources;

        public SoundSourceOverviewReportContent(List<ISoundSourceItem> sources)
        {
            this.sources = sources;
        }
        protected override ICollection<ReportItem> ReportContent()
        {
            ReportHeading heading = new ReportHeading();
            heading.Title = Strings.ExportSoundSources;
            List<List<string>> rows = new List<List<string>>();
            rows.Add(CreateHeader());
            // The running number starts at 1 and follows the order of the sources list.
            int number = 1;
            foreach (ISoundSourceItem source in sources)
            {
                List<string> row = new List<string>
                {
                    number.ToString(),
                    source.Label,
                    GetTypeName(source),
                    source.Owner.NameText,
                    FormatLength(Persistence2.OffsetTracker.SubtractOffsetX(source.End.X)),
                    FormatLength(Persistence2.OffsetTracker.SubtractOffsetY(source.End.Y)),
                    FormatLength(source.End.Z),
                    FormatAngle(source.Start.Horizontal),
                    FormatAngle(source.Start.Vertical),
                    FormatAngle(source.Start.Rotation)
                };
                rows.Add(row);
                number++;
            }
            heading.Add(CreateTable(rows));
            return new List<ReportItem>
            {
                heading
            };
        }

        private static ReportTable CreateTable(IReadOnlyList<List<string>> rows)
        {
            ReportTable table = new ReportTable(rows.Count, rows[0].Count);
            table.RepeatHeader = true;

            for (int row = 0; row < rows.Count; row++)
            {
                // Columns are counted from the header; every row here has ten cells.
                for (int column = 0; column < rows[0].Count; column++)
                {
                    // && binds tighter than ||, so shading covers header cells other than column 0
                    // plus the whole label column (column 1). The top-left number cell stays
                    // unshaded.
                    if (row == 0 && column != 0 || column == 1)
                    {
                        table.SetFormat(row, column, new ReportCell(S4.Report.ReportModel.CellType.EvenColor));
                    }

                    table.SetContent(row, column, new ReportCellText(rows[row][column]));
                }
            }

            table.RelativeWidth = 1.0;

            return table;
        }

        private static string FormatAngle(Geometry.Angle2 angle)
        {
            return angle.Degrees.ToString("0.0");
        }

        private static string FormatLength(double length)
        {
            // Lengths are converted and shown with two decimals and no unit suffix, because the
            // unit is in the header.
            return string.Format("{0}", Persistence2.Units.ToImperialLength(length).ToString("0.00"));
        }

        private static List<string> CreateHeader()
        {
            return new List<string>
            {
                "",
                Strings.ExportLabel,
                Strings.ExportType,
                Strings.ExportSystem,
                FormatHeader("X", Persistence2.Units.LengthSuffix),
                FormatHeader("Y", Persistence2.Units.LengthSuffix),
                FormatHeader("Z", Persistence2.Units.LengthSuffix),
                FormatHeader(Strings.ExportHor, "°"),
                FormatHeader(Strings.ExportVer, "°"),
                FormatHeader(Strings.ExportRot, "°")
            };
        }

        private static string FormatHeader(string caption, string unit)
        {
            return string.Format("{0} [{1}]", caption, unit);
        }

        /// <summary>
        /// The checks run in order, so a line-array system type takes priority over the class
        /// checks. An ExternalSourceAdapter counts as a column only under a Loudspeaker system
        /// type, and anything unmatched is reported as "Custom".
        /// </summary>
        private static string GetTypeName(ISoundSourceItem source)
        {
            string typeName;

            if (source.Owner.SystemType == SystemDefinitionType.Linearray)
            {
                typeName = Strings.ExportLineArray;
            }
            else if (source is LoudspeakerSource)
            {
                typeName = "Loudspeaker";
            }
            else if (source is ExternalSourceAdapter && source.Owner.SystemType == SystemDefinitionType.Loudspeaker)
            {
                typeName = Strings.ExportColumn;
            }
            else if (source is BoxArrayModel)
            {
                typeName = "Subwoofer Array";
            }
            else
            {
                typeName = "Custom";
            }

            return typeName;
        }

        protected override IEnumerable<string> Tags()
        {
            return new List<string>
            {
                "SoundSourceOverview"
            };
        }
    }
}
