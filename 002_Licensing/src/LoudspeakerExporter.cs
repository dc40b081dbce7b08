/*
 * Exports every sound source of a document as a loudspeaker text file with an xld extension and
 * semicolon comment lines. ExportSystem builds all lines in memory first: a header with product,
 * company, author and export time, a fixed file-info block, then one block per speaker. Only after
 * that does Save ask for a file name, so cancelling drops the built lines. GetEntries turns a box
 * array into one entry per value of its sub-array's Angles list. Each block stores levels relative
 * to the loudest level of all entries, a delay split into milliseconds and microseconds, and an
 * orientation in degrees.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Globalization;
using System.IO.Abstractions;
using System.Linq;
using System.Text;
using S4.Core;
using Point3D = S4.Core.Point3D;
using Geometry;
using FileDialogs;
using Strings = BRASATRA.Focus.Strings;

namespace Licensing
{
    [Export]
    internal sealed class LoudspeakerExporter : IMessageSink
    {
        /// <summary>
        /// Closes each speaker block.
        /// </summary>
        private const string Separator = ";";

        private const string WattsLine = "\"Watts\",0";

        private const string PhaseLine = "\"Phase\",0";

        /// <summary>
        /// The sources' responses and the network layout are all resampled onto this scale, so they
        /// share one frequency grid when added together.
        /// </summary>
        private static readonly s3.SampledScale Resolution = s3.LogScaleFactory.CreateDefault();

        // The converter with forward axis west (0, -1, 0) and up (0, 0, 1): RotationDecomposer, whose axes are a quarter turn
        // from these (forward X, side west) and which names the turn about up Roll and the one about forward Yaw.
        private static readonly RotationDecomposer AngleConverter = new RotationDecomposer();

        /// <summary>
        /// A quarter turn about the up axis, combined with every orientation in FormatOrientation
        /// before decomposition.
        /// </summary>
        private static readonly Rotation BaseRotation = new Rotation(new Vector3(0, 0, 1), System.Math.PI / 2);

        private readonly IProjectSettings projectSettings;

        private readonly FileDialogFactory fileDialogFactory;

        private readonly IFileSystem fileSystem;

        private readonly DialogService dialogService;

        public LoudspeakerExporter(IProjectSettings projectSettings, FileDialogFactory fileDialogFactory, IFileSystem fileSystem, DialogService dialogService)
        {
            this.projectSettings = projectSettings;
            this.fileDialogFactory = fileDialogFactory;
            this.fileSystem = fileSystem;
            this.dialogService = dialogService;
        }

        public void ExportSystem(IDocumentState document)
        {
            // With no sources, or only box arrays without elements, there is nothing to export and
            // no level reference to compute, so the user is warned and no file dialog opens.
            if (document.SoundSourceItems.All((item) => item is BoxArrayModel boxArray && document.SoundSourcesManager.GetState(boxArray.Store).SubArray.Angles.Count == 0))
            {
                MessageDialog dialog = dialogService.CreateMessageBox();
                dialog.Caption = Strings.FileDialogXldSaveTitle;
                dialog.Icon = MessageIcon.Warning;
                dialog.Text = Strings.TextXldExportNoSoundSourcesWarning;
                dialog.Show();
                return;
            }
            var lines = new List<string>();
            WriteHeader(document, lines, projectSettings.ProductName);
            WriteFileInfo(lines);
            WriteSpeakers(document, lines);
            Save(document, lines);
        }

        private static void WriteSpeakers(IDocumentState document, List<string> lines)
        {
            // The network's transfer function is computed once here and added to each source's
            // response in GetEntries.
            s3.FrequencyResponse layout = document.soundGroupManager.Network.ToTransferFunction().Resample(Resolution);
            var entries = document.SoundSourceItems.SelectMany((item) => GetEntries(item, document, layout)).ToArray();
            // The reference is taken over all entries before any is written, so every block is
            // relative to the same maximum.
            var maxLevel = GetMaxLevel(entries);
            foreach (ExportEntry entry in entries)
            {
                WriteEntry(lines, entry, maxLevel);
            }
        }

        private static double GetMaxLevel(ExportEntry[] entries)
        {
            // Max throws on an empty array; ExportSystem only gets here once at least one entry
            // will be produced, since a box array with no angles adds no entries.
            double maxLevel = entries.Max((entry) => entry.Driver.MaxMagnitude());
            // Clamping at 0 means levels are only ever lowered. With a maximum of 6, a level of 3
            // is written as -3; with a maximum of -2, the reference becomes 0 and a level of -5
            // stays -5.
            if (maxLevel < 0)
            {
                maxLevel = 0;
            }
            return maxLevel;
        }

        private static void WriteEntry(List<string> lines, ExportEntry entry, double maxLevel)
        {
            string label = $"\"Label\",\"{entry.Label}\"";
            string position = $"\"Position\",{FormatPosition(entry.Position)}";
            string orientation = $"\"Ver/Hor/Rot\",{FormatOrientation(entry.Orientation)}";
            string speaker = $"\"Speaker\",\"{entry.Speaker}\"";
            // Only the levels and the latency of the response are used; the other two outputs are
            // discarded.
            entry.Driver.Get(out _, out double[] levels, out _, out double latency);
            double[] relativeLevels = levels.Select((level) => level - maxLevel).ToArray();

            // The response's latency and the entry's own delay are summed before splitting, and
            // SplitDelay treats the sum as seconds.
            var delay = SplitDelay(latency + entry.Delay);
            int milliseconds = delay.Item1;
            int microseconds = delay.Item2;
            string delayLine = $"\"Delay/Align\",{milliseconds},{microseconds}";
            string levelLine = $"\"dB 1m\",{FormatLevels(relativeLevels)}";

            lines.AddRange(new[] {
                    label, position, orientation, speaker, delayLine, levelLine,
                    WattsLine,
                    PhaseLine,
                    Separator
                });

        }

        private static IEnumerable<ExportEntry> GetEntries(ISoundSourceItem item, IDocumentState document, s3.FrequencyResponse layout)
        {
            s3.FrequencyResponse response = item.Session.Timeline.ToTransferFunction().Resample(Resolution);
            // The layout is added to the source response once; each entry is then given
            // response.Clone() rather than response itself.
            response.Add(layout);

            if (item is BoxArrayModel boxArray)
            {
                IDocumentModel model = document.SoundSourcesManager.GetState(boxArray.Store).SubArray;
                List<double> delays = model.Angles;
                List<Point3D> positions = model.Positions;
                // Each Angles value becomes that element's delay, and Positions is read at the
                // same index as an offset from the item's End point, so it must hold at least as
                // many points as Angles. Elements are labelled from #1, as in Label #1, Label #2.
                for (int index = 0; index < delays.Count; ++index)
                {
                    yield return new ExportEntry(
                        string.Format("{0} #{1}", item.Label, index + 1),
                        response.Clone(),
                        new Point3D(item.End.X, item.End.Y, item.End.Z) + positions[index],
                        item.Target.Layout.Orientation,
                        item.Owner.NameText,
                        delays[index]);
                }
                yield break;
            }

            // Any other item yields a single entry at its End point with zero delay.
            yield return new ExportEntry(item.Label, response.Clone(), new Point3D(item.End.X, item.End.Y, item.End.Z), item.Target.Layout.Orientation, item.Owner.NameText, 0);
        }

        public static string FormatOrientation(Rotation orientation)
        {
            // The base quarter turn is combined with the orientation before decomposition, and the
            // yaw is negated afterwards. The file expects vertical, horizontal, rotation order, so
            // pitch is written before yaw.
            Rotation rotated = Rotation.Multiply(BaseRotation, orientation);
            EulerAngles turns = AngleConverter.DecomposeRotation(rotated.RotateFrameCcw());
            EulerAngles angles = new EulerAngles(-turns.Yaw, turns.Pitch, turns.Roll);
            double horizontal = angles.Yaw * GeometryMath.RadiansToDegrees;
            double vertical = angles.Pitch * GeometryMath.RadiansToDegrees;
            double rotation = angles.Roll * GeometryMath.RadiansToDegrees;
            return FormatNumber(vertical) + "," + FormatNumber(horizontal) + "," + FormatNumber(rotation);
        }

        private static string FormatLevels(double[] levels)
        {
            return string.Join(",", levels.Select(FormatNumber));
        }

        private static string FormatPosition(Point3D position)
        {
            return FormatNumber(position.X) + "," + FormatNumber(position.Y) + "," + FormatNumber(position.Z);
        }

        public static (int, int) SplitDelay(double delay)
        {
            // Floor keeps the remainder non-negative even for negative delays. For 0.0123456 s,
            // 12.3456 floors to 12 ms and the remaining 0.0003456 s rounds to 346 microseconds.
            // For -0.0005 s, floor gives -1 ms and the remainder gives 500 microseconds.
            int milliseconds = (int)System.Math.Floor(delay * 1000);
            // Math.Round without a mode rounds halves to even, so a remainder of exactly 2.5
            // microseconds would become 2.
            int microseconds = (int)System.Math.Round((delay - (milliseconds * 0.001)) * 1E+06);
            return (milliseconds, microseconds);
        }

        private static void WriteFileInfo(List<string> lines)
        {
            string fileType = "\"FileType\",\"Loudspeakers\"";
            string format = "\"Format\",4.1";
            string lengthUnit = "\"LengthUnit\",\"m\"";
            lines.AddRange(new[] {
                    fileType,
                    format,
                    lengthUnit,
                    ";"
                });
        }

        private static void WriteHeader(IDocumentState document, List<string> lines, string productName)
        {
            // A null or empty company or author is left out together with its dash separator.
            string author = string.IsNullOrEmpty(document.Author) ? string.Empty : (" - " + document.Author);
            string company = string.IsNullOrEmpty(document.Company) ? string.Empty : (" - " + document.Company);
            string[] header = new[]
                {
                    $"; {productName}"+company+author,
                    ";",
                    $"{";"} Exported on {System.DateTime.Now:g}",
                    ";"
                };
            lines.AddRange(header);
            // The rule line is a semicolon plus one '=' fewer than the longest header line has
            // characters, so it is exactly as long as that line.
            lines.Add(";" + new string(Enumerable.Repeat('=', header.Max(line => line.Length) - 1).ToArray()));
        }

        private static string FormatNumber(double value)
        {
            // Invariant culture keeps the decimal point a period, which the comma-separated fields
            // rely on. At most two decimals are written and trailing zeros are dropped, so 1.234
            // gives 1.23 and 2.0 gives 2.
            return string.Format(CultureInfo.InvariantCulture, "{0:0.##}", value);
        }

        private void Save(IDocumentState document, IEnumerable<string> lines)
        {
            ISaveFileDialog dialog = fileDialogFactory.CreateSaveFileDialog();
            dialog.SetFileName(StringExtensions.ToSafeFileName(document.Title));
            dialog.SetTitle(Strings.FileDialogXldSaveTitle);
            dialog.SetFileTypes(new[]
                {
                    new FileType("xld", Strings.FileDialogXldDescription),
                    new FileType("*", Strings.FileDialogAllFilesDescription)
                });
            // When Validate returns false, nothing is written.
            if (!dialog.Validate())
            {
                return;
            }
            try
            {
                // Encoding.ASCII writes any non-ASCII character, for example one in a label, as a
                // question mark.
                fileSystem.File.WriteAllLines(dialog.SelectedFileName, lines, Encoding.ASCII);
            }
            catch (System.Exception ex)
            {
                // Write failures are reported with the exception type and message rather than
                // thrown.
                MessageDialog errorDialog = dialogService.CreateMessageBox();
                errorDialog.Icon = MessageIcon.Critical;
                errorDialog.Text = string.Format(Strings.FileDialogXldSaveErrorMessageFormat, ex.GetType(), ex.Message);
                errorDialog.Show();
            }
        }

        /// <summary>
        /// Immutable values for one speaker block, produced by GetEntries and consumed by
        /// WriteEntry and GetMaxLevel.
        /// </summary>
        private sealed class ExportEntry
        {
            private readonly string label;

            private readonly s3.FrequencyResponse driver;

            private readonly Point3D position;

            private readonly Rotation orientation;

            private readonly string speaker;

            private readonly double delay;

            public ExportEntry(string label, s3.FrequencyResponse driver, Point3D position, Rotation orientation, string speaker, double delay = 0)
            {
                this.label = label;
                this.driver = driver;
                this.position = position;
                this.orientation = orientation;
                this.speaker = speaker;
                this.delay = delay;
            }

            public string Label => label;

            public s3.FrequencyResponse Driver => driver;

            public Point3D Position => position;

            public Rotation Orientation => orientation;

            public string Speaker => speaker;

            public double Delay => delay;
        }
    }
}
