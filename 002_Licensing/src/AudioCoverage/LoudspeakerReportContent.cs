/*
 * Builds the report section for one loudspeaker: a page break and a heading holding a properties
 * table, an optional input-configuration table, filter info and messages. Input configurations are
 * loaded inside ReportContent. CreateInputTable, InputTypeNames, InputFilterNames and
 * GetFilterName all read that loaded state, so they may run only after the load. The input table
 * is added only when the configurations have multiple element groups, and its input-types column
 * only when any element group has an item.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BRASATRA.Focus;
using S4.Report;
using Licensing;
using ReportSectionFactory = S4.Report.ReportSectionFactory; // Licensing has its own ReportSectionFactory

namespace AudioCoverage
{
   internal class LoudspeakerReportContent : ReportContentBase
    {
       private readonly FilterInfoReport filterReport;
       private readonly IEditableDocument loudspeaker;
       private readonly IConfigLoader inputConfigurationsFactory;
       private readonly IVisibilityToggle inputConfigurationsHasAnyChoices;
       /// <summary>
       /// Not readonly: it is reassigned on every ReportContent call and is null until the first
       /// one.
       /// </summary>
       private ISelectionTracker inputConfigurations;
       private readonly IProvider provider;
       private readonly IHandleFactoryF messagesFactory;
       private readonly IResultBuilder resultBuilder;
       private ReportSectionFactory sectionFactory;

        public LoudspeakerReportContent(IEditableDocument loudspeaker,
                    IProvider provider,
                    IConfigLoader loudspeakerInputConfigurationsFactory,
                    IVisibilityToggle inputConfigurationsHasAnyChoices,
                    IReadyState readyState,
                    IHandleFactoryF messagesFactory,
                    IResultBuilder resultBuilder,
                    ReportSectionFactory sectionFactory)
        {
           this.sectionFactory = sectionFactory;
           this.resultBuilder = resultBuilder;
           this.messagesFactory = messagesFactory;
           this.provider = provider;

           // Only these three arguments are checked; provider, messagesFactory, resultBuilder and
           // sectionFactory are stored without a check.
           Validation.ArgumentGuard.ThrowIfNullNamed(loudspeaker, "loudspeaker");
           Validation.ArgumentGuard.ThrowIfNullNamed(loudspeakerInputConfigurationsFactory, "loudspeakerInputConfigurationsFactory");
           Validation.ArgumentGuard.ThrowIfNullNamed(inputConfigurationsHasAnyChoices, "inputConfigurationsHasAnyChoices");

           this.loudspeaker = loudspeaker;
           inputConfigurationsFactory = loudspeakerInputConfigurationsFactory;
           this.inputConfigurationsHasAnyChoices = inputConfigurationsHasAnyChoices;

           filterReport = new FilterInfoReport(loudspeaker.Session.Timeline, readyState);
        }
        private IEnumerable<string> InputTypeNames
        {
            get
            {
                // Materialized as an array. InputFilterNames, in contrast, is re-evaluated on each
                // access.
                return inputConfigurations.Selected.Nodes.Select(group => group.Name).ToArray();
            }
        }
        private IEnumerable<string> InputFilterNames
        {
            get
            {
                // A node without a parent yields an empty string, which keeps the positions
                // aligned with InputTypeNames.
                return inputConfigurations.Selected.Nodes.Select(group => group.Parent == null ? "" : group.Parent.Label);
            }
        }

        protected override ICollection<ReportItem> ReportContent()
        {
            ReportHeading heading = new ReportHeading();
            heading.Title = string.Format("{0} - {1}", Strings.ExportSoundSource, loudspeaker.Label);

            ReportImageBlock block = new ReportImageBlock(0.5);
            block.LeftColumn.Add(CreatePropertiesTable());
            heading.Add(block);

            heading.Add(new ReportSpacer(15));

            // The selection is reloaded on each report, so the input table and helpers reflect the
            // loudspeaker at report time.
            inputConfigurations = inputConfigurationsFactory.LoadConfig(loudspeaker);

            if (inputConfigurationsHasAnyChoices.HasMultipleElementGroups(inputConfigurations))
            {
               heading.Add(CreateInputTable());
               heading.Add(new ReportSpacer(15));
            }

            heading.Add(new ReportContentItem(filterReport));

            IDisposableSource messages = messagesFactory.Create(provider);
            var messagesSection = resultBuilder.CreateSection(messages);
            heading.Add(new ReportContentItem(messagesSection));

            return new List<ReportItem>
         {
            new ReportPageBreak(),
                heading
         };
        }
        protected override IEnumerable<string> Tags()
        {
            return new List<string>
         {
            "Loudspeaker"
         };
        }

        private ReportTable CreatePropertiesTable()
        {
            List<List<string>> rows = new List<List<string>>
         {
            new List<string>
            {
               string.Format("{0}:", Strings.ExportSystem),
                    loudspeaker.Owner.NameText
            },
            new List<string>
            {
               $"{Strings.ExportCompany}:",
                    loudspeaker.Owner.Caption
            },
            new List<string>
            {
               string.Format("{0}:", Strings.ExportLabel),
                    loudspeaker.Label
            },
            new List<string>
            {
               string.Format("{0}:", Strings.ExportPosition),
                    $"X={Persistence2.Units.ToImperialLength(Persistence2.OffsetTracker.SubtractOffsetX(loudspeaker.End.X)).ToString("0.00")} {Persistence2.Units.LengthSuffix}"
            },
            new List<string>
            {
               "",
                    $"Y={Persistence2.Units.ToImperialLength(Persistence2.OffsetTracker.SubtractOffsetY(loudspeaker.End.Y)).ToString("0.00")} {Persistence2.Units.LengthSuffix}"
            },
            new List<string>
            {
               "",
                    $"Z={Persistence2.Units.ToImperialLength(loudspeaker.End.Z).ToString("0.00")} {Persistence2.Units.LengthSuffix}"
            },
            new List<string>
            {
               $"{Strings.ExportOrientation}:",
                    string.Format(Strings.ExportSourceAngleVer, loudspeaker.Start.Vertical.Degrees.ToString("0.0"))
            },
            new List<string>
            {
               "",
                    string.Format(Strings.ExportSourceAngleHor, loudspeaker.Start.Horizontal.Degrees.ToString("0.0"))
            },
            new List<string>
            {
               "",
                    string.Format(Strings.ExportSourceAngleRot, loudspeaker.Start.Rotation.Degrees.ToString("0.0"))
            }
         };

            // A filter-set row is added for each entry whose id equals the session Version, unless
            // its name equals the Bypass text. If no entry matches, no filter row appears.
            foreach (var filterSet in loudspeaker.Session.Names)
            {
                if (filterSet.Item1 == loudspeaker.Session.Version && filterSet.Item2 != Strings.Bypass)
                {
                    rows.Add(new List<string>
               {
                  $"{Strings.ExportFirFilterSet}:",
                        filterSet.Item2
               });
                }
            }

            // Every row built above has two cells, so the first row sets the column count.
            ReportTable table = new ReportTable(rows.Count, rows[0].Count());

            for (int row = 0; row < rows.Count; row++)
            {
                for (int column = 0; column < rows[row].Count(); column++)
                {
                    if (column == 0)
                    {
                        table.SetFormat(row, column, new ReportCell(S4.Report.ReportModel.CellType.EvenColor));
                    }

                    table.SetContent(row, column, new ReportCellText(rows[row][column]));
                }
            }

            return table;
        }
        /// <summary>
        /// Produces a header and a single data row. The header has two columns, or three when input
        /// types exist.
        /// </summary>
        private ReportTable CreateInputTable()
        {
            List<List<string>> rows = new List<List<string>>();
            List<string> header = new List<string>();
            header.Add(Strings.ExportBoxType);
            header.Add(Strings.ExportInputConfiguration);
            var hasInputTypes = inputConfigurationsHasAnyChoices.HasAnyElementGroupItem(inputConfigurations);

            if (hasInputTypes)
            {
                header.Add(Strings.ExportInputTypes);
            }

            rows.Add(header);

            // The box type title is found by the loudspeaker's Title among the owner's array
            // types.
            var arrayType = (loudspeaker.Owner as PlainSystemItem).SystemData.Content.ArrayTypes.Find(loudspeaker.Title);

            string typeName = arrayType.Title;
            string configurationName = inputConfigurations.Selected.Name;

            List<string> row = new List<string>
         {
            typeName,
                configurationName
         };

            if (hasInputTypes)
            {
                string inputTypes = "";

                // Builds "type: filter" entries separated by newlines; a type with an empty name
                // adds only the filter name. For example, nodes "A" (filter "F1") and "" (no
                // children) give "A: F1", a newline, then the no-filter text.
                for (int index = 0; index < InputTypeNames.Count(); index++)
                {
                    string inputTypeName = InputTypeNames.ElementAt(index);
                    inputTypes += inputTypeName;

                    if (inputTypeName != "")
                    {
                        inputTypes += ": ";
                    }

                    inputTypes += GetFilterName(index);

                    if (index < InputTypeNames.Count() - 1)
                    {
                        inputTypes += "\n";
                    }
                }

                row.Add(inputTypes);
            }

            // Pads the data row with empty cells to the header width.
            while (row.Count < rows[0].Count)
            {
                row.Add("");
            }

            rows.Add(row);

            return CreateTable(rows);
        }
        private static ReportTable CreateTable(List<List<string>> rows)
        {
            ReportTable table = new ReportTable(rows.Count, rows[0].Count);

            for (int row = 0; row < table.Rows; row++)
            {
                for (int column = 0; column < rows[row].Count; column++)
                {
                    // The header row and the first column are shaded, and the table spans the full
                    // width.
                    if (row == 0 || column == 0)
                    {
                        table.SetFormat(row, column, new ReportCell(S4.Report.ReportModel.CellType.EvenColor));
                    }

                    table.SetContent(row, column, new ReportCellText(rows[row][column]));
                }
            }

            table.RelativeWidth = 1.0;

            return table;
        }
        /// <summary>
        /// A node with no children shows the no-filter label; otherwise the parent's label at the
        /// same position is shown, or "" when the node has no parent.
        /// </summary>
        private string GetFilterName(int index)
        {
            return inputConfigurations.Selected.Nodes.ElementAt(index).Children.Count() <= 0 ? Strings.LabelNoFilterAvailable : InputFilterNames.ElementAt(index);
        }
    }
}
