/*
 * Builds the report section for one line-array sound source: a page break followed by a heading
 * group. The group holds a properties table beside a rendered rigging image, a per-box table, an
 * optional input table, a filter information section and a messages section. ReportContent drives
 * the flow. The property rows come from CreatePropertiesTable together with GetRiggingRows and
 * GetFilterRows, and both box tables go through the shared CreateTable. AdditionalContentCollector
 * gathers plugin-provided report documents before anything else is added; if any of them started a
 * section, the built-in blocks are nested under a "General" subgroup. The filter section is
 * created once in the constructor and reused by every ReportContent call.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using BRASATRA.Focus;
using BRASATRA.Plugin;
using BRASATRA.Plugin.Report;
using S4.Report;
using Licensing;
using ReportSectionFactory = S4.Report.ReportSectionFactory; // Licensing has its own ReportSectionFactory

namespace AudioCoverage
{
   internal class LineArrayReportContent : ReportContentBase
   {
      private const double RadiansToDegrees = 57.29577951308232;

      /// <summary>
      /// Created once from the session timeline and ready state, then wrapped in a new
      /// ReportContentItem each time ReportContent runs.
      /// </summary>
      private readonly ReportContentBase filterInfoSection;
      private readonly IEditableSoundSource lineArray;
      private readonly IBuilderF messagesBuilder;
      private readonly IResultBuilder resultBuilder;
      private readonly ReportSectionFactory sectionFactory;
      private readonly IPluginRegistry pluginRegistry;
      private readonly IFactory documentFactory;

      public LineArrayReportContent(IEditableSoundSource lineArray, IReadyState readyState,
         IResultProvider resultProvider, IBuilderF messagesBuilder,
         IResultBuilder resultBuilder, ReportSectionFactory sectionFactory,
         IPluginRegistry pluginRegistry, IFactory documentFactory)
      {
         this.documentFactory = documentFactory;
         this.sectionFactory = sectionFactory;
         this.pluginRegistry = pluginRegistry;
         this.resultBuilder = resultBuilder;
         this.messagesBuilder = messagesBuilder;
         this.lineArray = lineArray;
         filterInfoSection = resultProvider.CreateSection(lineArray.Session.Timeline, readyState);
      }

      protected override ICollection<ReportItem> ReportContent()
      {
         // The collector runs all plugin providers before any built-in content is added, because
         // its HasStartedSection result decides where the built-in blocks are placed.
         AdditionalContentCollector additional = new AdditionalContentCollector(lineArray, pluginRegistry, documentFactory);

         ReportHeading group = sectionFactory.CreateGroup();
         group.Title = Strings.ExportSoundSource + " - " + lineArray.Label;
         var target = group;

         // When a plugin document started its own section, the built-in blocks go into a "General"
         // subgroup of the outer group so they sit beside the plugin sections; otherwise they are
         // added to the outer group directly.
         if (additional.HasStartedSection)
         {
            target = sectionFactory.CreateGroup();
            target.Title = Strings.General;
            group.Add(target);
         }

         target.Add(CreateOverviewBlock());
         target.Add(CreateBoxTable());

         if (lineArray.CanUndo())
         {
            target.Add(CreateInputTable());
         }

         target.Add(new ReportContentItem(filterInfoSection));

         // Messages for this line array are turned into a report section by the result builder,
         // after the filter section.
         IDisposableSource messages = messagesBuilder.CreateLineArrayMessages(lineArray);
         var messagesSection = resultBuilder.CreateSection(messages);
         target.Add(new ReportContentItem(messagesSection));

         // Plugin documents are appended to the outer group after the built-in content, in the
         // order the registry returned their providers.
         foreach (ReportItem element in additional.Contents)
         {
            group.Add(element);
         }

         // The page break comes first, so each line array starts on a new page.
         return new List<ReportItem>
         {
            new ReportPageBreak(),
            group
         };
      }
      protected override IEnumerable<string> Tags()
      {
         return new List<string>
         {
            "LineArray"
         };
      }

      private ReportImageBlock CreateOverviewBlock()
      {
         ReportImageBlock block = new ReportImageBlock(0.5);
         var table = CreatePropertiesTable();
         block.LeftColumn.Add(table);

         // The rigging image is rendered 350 pixels wide, and its height follows the aspect ratio
         // of the drawing bounds.
         Bitmap image = RenderRiggingImage(lineArray, 350);
         float scale = 1f;
         float maxRatio = 1.2f;
         float ratio = (float)image.Height / image.Width;

         // Tall images are scaled down so the effective height-to-width ratio stays at 1.2. For
         // example, a 350x700 image has ratio 2.0 and gets scale 1.2 / 2.0 = 0.6; any ratio below
         // 1.2 keeps scale 1.
         if (ratio >= maxRatio)
         {
            scale = maxRatio / ratio;
         }

         block.RightColumn.Add(new ReportImage(image, "", scale));

         return block;
      }
      /// <summary>
      /// Each row holds a label and a value. Continuation rows (Y, Z and the vertical angle) leave
      /// the label empty so they read as part of the labelled row above.
      /// </summary>
      private ReportTable CreatePropertiesTable()
      {
         List<string[]> rows = new List<string[]>();
         string[] systemRow = new string[2];
         systemRow[0] = $"{Strings.ExportSystem}:";
         systemRow[1] = lineArray.Owner.NameText;
         rows.Add(systemRow);

         string[] companyRow = new string[2];
         companyRow[0] = $"{Strings.ExportCompany}:";
         companyRow[1] = lineArray.Owner.Caption;
         rows.Add(companyRow);

         string[] labelRow = new string[2];
         labelRow[0] = $"{Strings.ExportLabel}:";
         labelRow[1] = lineArray.Label;
         rows.Add(labelRow);

         string[] xRow = new string[2];
         xRow[0] = $"{Strings.ExportPosition}:";
         // X and Y have the offset tracker's offset subtracted before unit conversion; Z is
         // converted without any offset. All three show two decimals followed by the unit suffix.
         xRow[1] = $"X={Persistence2.Units.ToImperialLength(Persistence2.OffsetTracker.SubtractOffsetX(lineArray.End.X)).ToString("0.00")} {Persistence2.Units.LengthSuffix}";
         rows.Add(xRow);

         string[] yRow = new string[2];
         yRow[0] = "";
         yRow[1] = $"Y={Persistence2.Units.ToImperialLength(Persistence2.OffsetTracker.SubtractOffsetY(lineArray.End.Y)).ToString("0.00")} {Persistence2.Units.LengthSuffix}";
         rows.Add(yRow);

         string[] zRow = new string[2];
         zRow[0] = "";
         zRow[1] = $"Z={Persistence2.Units.ToImperialLength(lineArray.End.Z).ToString("0.00")} {Persistence2.Units.LengthSuffix}";
         rows.Add(zRow);

         string[] horizontalRow = new string[2];
         horizontalRow[0] = $"{Strings.ExportOrientation}:";
         horizontalRow[1] = string.Format(Strings.ExportSourceAngleHor, lineArray.Start.Horizontal.Degrees.ToString("0.0"));
         rows.Add(horizontalRow);

         string[] verticalRow = new string[2];
         verticalRow[0] = "";
         verticalRow[1] = string.Format(Strings.ExportSourceAngleVer, lineArray.Start.Vertical.Degrees.ToString("0.0"));
         rows.Add(verticalRow);

         rows.AddRange(GetRiggingRows());
         rows.AddRange(GetFilterRows());

         // The column count is taken from the first row; every row built here has two cells.
         ReportTable table = new ReportTable(rows.Count, rows[0].Length);

         for (int row = 0; row < rows.Count; row++)
         {
            for (int column = 0; column < rows[row].Length; column++)
            {
               // Only the label column is shaded with EvenColor.
               if(column == 0)
               {
                  table.SetFormat(row, column, new ReportCell(S4.Report.ReportModel.CellType.EvenColor));
               }

               table.SetContent(row, column, new ReportCellText(rows[row][column]));
            }
         }

         return table;
      }
      /// <summary>
      /// Weight, setup, box count and pinpoint mode rows are added every time. Pinpoint number and
      /// remaining vertical angle rows appear only when the direction is not None, and the
      /// secondary pinpoint row only for Dual. Bottom angle and above-ground rows appear only when
      /// IsLooping is true.
      /// </summary>
      private IEnumerable<string[]> GetRiggingRows()
      {
         var rows = new System.Collections.Generic.List<string[]>();

         string[] weightRow = new string[2];
         weightRow[0] = $"{Strings.ExportWeight}:";
         weightRow[1] = $"{Persistence2.Units.ToImperialWeight(lineArray.Track.Duration).ToString("0.00")} {Persistence2.Units.WeightUnit}";
         rows.Add(weightRow);

         string[] setupRow = new string[2];
         setupRow[0] = $"{Strings.ExportSetup}:";
         setupRow[1] = lineArray.Track.Current.Name;
         rows.Add(setupRow);

         string[] boxCountRow = new string[2];
         boxCountRow[0] = $"{Strings.ExportBoxCount}:";
         boxCountRow[1] = lineArray.Track.Index.ToString();
         rows.Add(boxCountRow);

         string[] pinpointModeRow = new string[2];
         pinpointModeRow[0] = $"{Strings.ExportPinpointMode}:";
         // None, Single and Dual each map to their own text; any other direction value shows the
         // best-pinpoint text.
         pinpointModeRow[1] = lineArray.Track.Direction == Direction.None ? Strings.ExportNoPinpoint :
            lineArray.Track.Direction == Direction.Single ? Strings.ExportSinglePinpoint :
            lineArray.Track.Direction == Direction.Dual ? Strings.ExportTwoPinpoints : Strings.ExportBestPinpoint;
         rows.Add(pinpointModeRow);

         var hasPinpoint = lineArray.Track.Direction != Direction.None;

         if (hasPinpoint)
         {
            string[] pinpointRow = new string[2];
            pinpointRow[0] = $"{Strings.ExportPinpointNumber}:";
            pinpointRow[1] = lineArray.Track.Name;
            rows.Add(pinpointRow);

            if (lineArray.Track.Direction == Direction.Dual)
            {
               string[] secondaryRow = new string[2];
               secondaryRow[0] = $"{Strings.ExportSecondaryPinpointNumber}:";
               secondaryRow[1] = lineArray.Track.Label;
               rows.Add(secondaryRow);
            }

            string[] remainingAngleRow = new string[2];
            remainingAngleRow[0] = $"{Strings.ExportRemainingVerticalAngle}:";
            remainingAngleRow[1] = lineArray.Length.Degrees.ToString("0.0") + "°";
            rows.Add(remainingAngleRow);
         }

         if (lineArray.IsLooping)
         {
            // Only the bottomAngle out value is used and the edge points are discarded. The angle
            // is printed as an absolute value, so -12.34 shows as "12.3 °".
            RiggingOverlayRenderer.TryGetTopEdge(lineArray, out double bottomAngle, out PointF[] _);

            string[] bottomAngleRow = new string[2];
            bottomAngleRow[0] = $"{Strings.TextBottomAngle}:";
            bottomAngleRow[1] = $"{Math.Abs(bottomAngle).ToString("0.0")} °";
            rows.Add(bottomAngleRow);

            string[] aboveGroundRow = new string[2];
            aboveGroundRow[0] = $"{Strings.TextAboveGround}:";
            aboveGroundRow[1] = $"{Persistence2.Units.ToImperialLength(lineArray.Pitch).ToString("0.00")} {Persistence2.Units.LengthSuffix}";
            rows.Add(aboveGroundRow);
         }

         return rows;
      }

      /// <summary>
      /// Unions the source's paths, built at its end X/Y, to get drawing bounds, pads them, and
      /// draws the pinpoint overlay with dimensions into a new bitmap. The caller owns the returned
      /// bitmap.
      /// </summary>
      private static Bitmap RenderRiggingImage(IEditableSoundSource source, int width)
      {
         var paths = source.BuildPaths(source.End.X, source.End.Y, false);
         RectangleF bounds;

         using (GraphicsPath combined = new GraphicsPath())
         {
            foreach (GraphicsPath path in paths)
            {
               combined.AddPath(path, false);
            }

            bounds = combined.GetBounds();
         }

         // Inflate grows each side by 10% of the current size, so 10x5 bounds become 12x6.
         bounds.Inflate(0.1f * bounds.Width, 0.1f * bounds.Height);

         if (MainForm.Settings2.RiggingShowDimensions)
         {
            // The extra margin is computed from the already padded size when dimensions are shown.
            RiggingOverlayRenderer.InflateBounds(ref bounds, 0f, 0f, 0.1f * bounds.Width, 0.1f * bounds.Height);
         }
         Bitmap image = null;

         try
         {
            // The pixel height keeps the bounds' aspect ratio: with 12x6 bounds and width 350, the
            // height is 350 * 6 / 12 = 175.
            image = new Bitmap(width, (int)((width * bounds.Height) / bounds.Width));

            using (Graphics graphics = Graphics.FromImage(image))
            {
               using (Matrix transform = new Matrix())
               {
                  // With the default prepend order the translation is applied first. As a result
                  // bounds.Bottom (the largest y) lands on pixel row 0 and bounds.Top lands on the
                  // last row, which flips y so larger world y appears higher in the image.
                  transform.Scale(image.Width / bounds.Width, -image.Height / bounds.Height);
                  transform.Translate(-bounds.Left, -bounds.Bottom);
                  graphics.Transform = transform;
               }

               // Filling the bounds in world coordinates covers the whole bitmap with a white
               // background.
               graphics.FillRectangle(Brushes.White, bounds);

               RiggingOverlayRenderer.DrawPinpoint(source, graphics, RiggingOverlayRenderer.OverlayOptions.Dimensions);
            }
         }
         catch (Exception)
         {
            // If drawing fails, the partly built bitmap is disposed before the exception is
            // rethrown, so it is not leaked.
            image?.Dispose();
            throw;
         }

         return image;
      }
      /// <summary>
      /// Builds the header row, then the frame row and box rows. When the current setup is visible,
      /// the frame comes first and boxes run in index order; otherwise boxes are listed in reverse
      /// index order and the frame comes last.
      /// </summary>
      private ReportTable CreateBoxTable()
      {
         List<List<string>> rows = new List<List<string>>
         {
            CreateBoxHeader()
         };

         if (lineArray.Track.Current.IsVisible)
         {
            rows.Add(CreateFrameRow());
         }

         for (int box = 0; box < lineArray.Track.Index; box++)
         {
            rows.Add(CreateBoxRow(box));
         }

         if (!lineArray.Track.Current.IsVisible)
         {
            rows.Add(CreateFrameRow());
         }

         return CreateTable(rows);
      }
      private List<string> CreateBoxRow(int position)
      {
         List<string> row = new List<string>();
         // Maps the display position to a box index. With 4 boxes and a setup that is not visible,
         // position 0 gives index 3 and position 3 gives index 0; the label shows index + 1.
         int index = lineArray.Track.Current.IsVisible ? position : lineArray.Track.Index - position - 1;

         row.Add(string.Format(Strings.ExportBoxNumberX, index + 1));
         row.Add(lineArray.Track.Items[index].Output.Name);
         row.Add(lineArray.Track.Items[index].Level.ToString("0.0") + " dB");

         var riggingAngle = lineArray.Track.Segments[index].Position;
         row.Add(riggingAngle.Label);

         // The aiming angle is the array's vertical angle plus the box's own vertical angle, e.g.
         // -2.0 + -5.5 gives "-7.5°".
         row.Add((lineArray.Start.Vertical.Degrees + lineArray.Track.Items[index].Start.Vertical.Degrees).ToString("0.0") + "°");

         return row;
      }
      /// <summary>
      /// The column count comes from the header row. Rows shorter than the header, like the
      /// two-cell input frame rows, leave their trailing cells without content. The header row and
      /// the first column are shaded, and the table spans the full width.
      /// </summary>
      private static ReportTable CreateTable(IReadOnlyList<List<string>> rows)
      {
         ReportTable table = new ReportTable(rows.Count, rows[0].Count);

         for (int row = 0; row < table.Rows; row++)
         {
            for (int column = 0; column < rows[row].Count; column++)
            {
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
      /// The frame row fills only the type and aiming columns, and its aiming angle is the array's
      /// own vertical angle.
      /// </summary>
      private List<string> CreateFrameRow()
      {
         return new List<string>
         {
            "",
            Strings.ExportFrame,
            "",
            "",
            lineArray.Start.Vertical.Degrees.ToString("0.0") + "°"
         };
      }
      private static List<string> CreateBoxHeader()
      {
         return new List<string>
         {
            "",
            Strings.ExportBoxType,
            Strings.ExportGain,
            Strings.ExportRiggingAngle,
            Strings.ExportAimingAngle
         };
      }
      /// <summary>
      /// Uses the same frame placement and box ordering as CreateBoxTable, so rows in the two
      /// tables line up by box.
      /// </summary>
      private ReportTable CreateInputTable()
      {
         List<List<string>> rows = new List<List<string>>
         {
            CreateInputHeader()
         };

         if (lineArray.Track.Current.IsVisible)
         {
            rows.Add(CreateInputFrameRow());
         }

         for (int box = 0; box < lineArray.Track.Index; box++)
         {
            rows.Add(CreateInputRow(box));
         }

         if (!lineArray.Track.Current.IsVisible)
         {
            rows.Add(CreateInputFrameRow());
         }

         return CreateTable(rows);
      }
      private List<string> CreateInputRow(int position)
      {
         // Same position-to-index mapping as CreateBoxRow.
         int index = lineArray.Track.Current.IsVisible ? position : lineArray.Track.Index - position - 1;

         List<string> row = new List<string>
         {
            string.Format(Strings.ExportBoxNumberX, index + 1),
            lineArray.Track.Items[index].Output.Name
         };

         // The configuration is matched by name among the connections of the box type. When none
         // matches, the row ends after the "no configuration" text and the input types cell stays
         // empty.
         var configuration = (lineArray.Owner as SystemView).GetNodeConnections(lineArray.Track.Items[index].Output.Name).FirstOrDefault(connection => connection.Name == lineArray.Track.Items[index].Name);
         row.Add(configuration == null ? Strings.LabelNoInputConfigurationAvailable : configuration.Name);

         if (configuration == null)
         {
            return row;
         }

         string inputTypes = "";

         // For each slot, the part whose name equals the box's input for that slot is shown
         // as "label: part". Slots with no matching part are left out, and entries are separated
         // by newlines.
         for (int slot = 0; slot < configuration.Slots.Count; slot++)
         {
            var parts = (lineArray.Owner as SystemView).ResolveSettings(lineArray.Track.Items[index].Output.Name, configuration.Name, slot);
            eaba.LibraryPart part = null;

            // The first part whose name equals the box's path entry for this slot is taken.
            for (int candidate = 0; candidate < parts.Count; candidate++)
            {
               if (parts[candidate].Name == lineArray.Track.Items[index].Path[slot])
               {
                  part = parts[candidate];

                  break;
               }
            }

            if (part != null)
            {
               if (inputTypes.Length > 0)
               {
                  inputTypes += "\n";
               }

               // With two matched slots whose targets are A and B, the cell reads "A: p1", a
               // newline, then "B: p2".
               inputTypes += configuration.Slots[slot].Target + ": " + part.Name;
            }
         }

         row.Add(inputTypes);

         return row;
      }
      private static List<string> CreateInputFrameRow()
      {
         return new List<string>
         {
            "",
            Strings.ExportFrame
         };
      }
      private static List<string> CreateInputHeader()
      {
         return new List<string>
         {
            "",
            Strings.ExportBoxType,
            Strings.ExportInputConfiguration,
            Strings.ExportInputTypes
         };
      }
      /// <summary>
      /// Returns no rows unless the session's filter mode is ActiveFilterSet. In that case the name
      /// paired with the session's Version id is looked up, and First throws if no pair carries
      /// that id.
      /// </summary>
      private IEnumerable<string[]> GetFilterRows()
      {
         List<string[]> rows = new List<string[]>();

         if (lineArray.Session.Mode != SoundSourceNetwork.FilterMode.ActiveFilterSet)
         {
            return rows;
         }

         string[] filterRow = new string[2];
         var activeFilterSetId = lineArray.Session.Version;
         string filterSetName = lineArray.Session.Names.First(filterSet => filterSet.Item1 == activeFilterSetId).Item2;

         filterRow[0] = Strings.ExportFirFilterSet + ":";
         filterRow[1] = filterSetName;

         rows.Add(filterRow);

         return rows;
      }

      /// <summary>
      /// Collects report documents from plugin instances registered for the item's store scope
      /// under "AdditionalReportContent". Each provider fills its own fresh document.
      /// </summary>
      private class AdditionalContentCollector
      {
         private bool hasStartedSection;
         private IEnumerable<ReportItem> contents;

         public AdditionalContentCollector(ICanvasItem item, IPluginRegistry pluginRegistry, IFactory documentFactory)
         {
            // The providers are materialized once, so the registry is queried a single time per
            // collector.
            List<IAdditionalSectionContent> providers = pluginRegistry.GetInstancesForScope(item.Store.ToString(), "AdditionalReportContent").Select(instance => instance.GetModel<IAdditionalSectionContent>()).ToList();
            List<ReportItem> elements = new List<ReportItem>();

            foreach (IAdditionalSectionContent provider in providers)
            {
               ReportDocument document = documentFactory.CreateDocument();
               provider.Provide(document);

               elements.Add(new ReportContentItem(document));

               // The flags are OR-ed together, so a single document that starts a section is
               // enough to set HasStartedSection.
               HasStartedSection |= document.SectionStarted;
            }

            Contents = elements;
         }
         public bool HasStartedSection
         {
            get
            {
               return hasStartedSection;
            }
            private set
            {
               hasStartedSection = value;
            }
         }
         public IEnumerable<ReportItem> Contents
         {
            get
            {
               return contents;
            }
            private set
            {
               contents = value;
            }
         }
      }
   }
}
