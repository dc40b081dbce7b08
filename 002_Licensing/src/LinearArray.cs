/*
 * Represents a line-array sound source built from a track of speaker elements. It keeps that
 * track, the source model and an optional imported Preset in step with each other, draws the array
 * as GDI+ paths, and saves and restores its state through a value store. The constructor resolves
 * the track and may load a default library entry through Rename, Insert and ApplyConfiguration.
 * Each change then goes through OnProjectChanged, which runs UpdateDirection, UpdateElements and
 * Flush before notifying the base class. Flush runs ValidateImport, CreateExportModel and
 * UpdateRecords in that order. The importedConfiguration, exportModel and isApplyingConfiguration
 * fields are shared across these steps, and exportModel is guarded by syncRoot.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Linq;
using eaba;
using Persistence2;
using s3;
using S4.Core;
using s4fgi;
using Geometry;
using FileDialogs;
using S4.Core.Data.Objects;
using ProcessorArrays;
using s4sogll;
using BRASATRA.Focus;
using BRASATRA.Focus.Model;
using BRASATRA.Focus.GUI.Interfaces.BoxInputConfigPanel;

namespace Licensing
{
    internal class LinearArray : SoundSourceBase, IEditableSoundSource
    {
        /// <summary>
        /// If the gain looked up for a preset element differs from the preset's gain by more than
        /// this, ApplyConfiguration reports the element as adjusted.
        /// </summary>
        private const double GainTolerance = 0.0001;

        /// <summary>
        /// Suffix, after the prefix and a dot, under which the imported preset's bytes are stored.
        /// WriteState writes it only when a preset is held.
        /// </summary>
        private const string ImportedXglcKey = "ImportedXglc";

        private readonly IValueHolder3 selection;

        private readonly IItemResolver2 itemResolver;

        private readonly LinearraySource source;

        private readonly SystemView systemView;

        private readonly LinearrayBlock block;

        private readonly IBuilder<IEditableSoundSource, SystemView, LinearrayBlock> builder;

        private readonly OpenFileFactoryBase importDialogService;

        private readonly FileDialogFactory fileDialogFactory;

        private readonly DialogService dialogService;

        private readonly IPlaybackHandleFactory playbackHandleFactory;

        private readonly IBatchWriter batchWriter;

        private readonly ISnapshotFactory snapshotFactory;

        private readonly IProjectSettings projectSettings;

        /// <summary>
        /// Replaced by Flush and read by UpdateRecords, both under syncRoot, so the writer never
        /// sees a model that is only half swapped.
        /// </summary>
        private ExportModel exportModel;

        /// <summary>
        /// Created on the first read of Length and reused after that, so every call returns the
        /// same instance with a fresh value.
        /// </summary>
        private Angle2 lengthAngle;

        private IPatchTrack track;

        private GainSynchronizer gainSynchronizer;

        /// <summary>
        /// Set only while ApplyConfiguration writes the track. ValidateImport returns early while
        /// it is set, so a half-written track is never compared against the preset being applied.
        /// </summary>
        private bool isApplyingConfiguration;

        private readonly object syncRoot = new object();

        private readonly SubscriptionTable settingsSubscription = new SubscriptionTable();

        /// <summary>
        /// Starts with no preset. Insert, ReadState and the reset methods change it.
        /// </summary>
        private Optional<Preset> importedConfiguration = (Preset)null;

        /// <summary>
        /// None of the set-up of the main constructor runs here, so every injected field keeps its
        /// default.
        /// </summary>
        internal LinearArray()
        {
        }

        /// <summary>
        /// The order of the steps matters. Source must exist before the processor is built on it,
        /// and the track is resolved before the default key is applied, because Rename ends in
        /// ApplyConfiguration, which writes through Track.
        /// </summary>
        public LinearArray(SystemView systemView, LinearrayBlock block, IMetrics metrics, SignalBuffer settings, SignalBuffer displaySettings, GlobalNetwork network, IValueHolder3 selection, IItemResolver2 itemResolver, ITransactionFactory transactionFactory, IBuilder<IEditableSoundSource, SystemView, LinearrayBlock> builder, OpenFileFactoryBase importDialogService, FileDialogFactory fileDialogFactory, DialogService dialogService, IPlaybackHandleFactory playbackHandleFactory, IBatchWriter batchWriter, ISnapshotFactory snapshotFactory, IProjectSettings projectSettings)
            : base(systemView, network, transactionFactory)
        {
            this.fileDialogFactory = fileDialogFactory;
            this.dialogService = dialogService;
            this.playbackHandleFactory = playbackHandleFactory;
            this.batchWriter = batchWriter;
            this.snapshotFactory = snapshotFactory;
            this.projectSettings = projectSettings;
            this.builder = builder;
            this.importDialogService = importDialogService;
            this.systemView = systemView;
            this.block = block;
            this.selection = selection;
            this.itemResolver = itemResolver;
            this.metrics = metrics;
            this.settings = settings;
            this.displaySettings = displaySettings;
            // The same source object serves both as the typed field and as the base class's
            // soundSource.
            source = this.block.CreateSource();
            soundSource = source;
            track = this.itemResolver.ResolveItem(this.systemView, this);
            // An empty DefaultKey means no library entry to load, so the default configuration
            // is kept.
            if (this.systemView.DefaultKey != "")
            {
                Rename(this.systemView.DefaultKey);
            }

            processor = new SoundSourceProcessor(source);
            SetOrigin(this.metrics.MinimumPoint);
            Initialize();
            editor = new SourceEditor(soundProject, this.displaySettings, renderer.Canvas, this);
            viewer = new SourceViewer(this.network, soundProject);
            // This is the first export model. Flush builds a new one on every later change.
            exportModel = CreateExportModel();
            UpdateElements();
            editor.Result.Ended += OnEditorChanged;
            // Only the GroupCabinetGainsEnabled property is acted on; see OnSettingsChanged.
            MainForm.Settings2.Changes.Subscribe(OnSettingsChanged, settingsSubscription);
            // Built on track.Style, so it has to follow the track resolution above. ReadState
            // disposes it and builds a new one after loading.
            gainSynchronizer = new GainSynchronizer(soundProject, Project, track.Style, this.playbackHandleFactory);
        }

        /// <summary>
        /// Returns the base segments plus the patches of Kind whose condition matches this source.
        /// A new list is built on each read.
        /// </summary>
        public override List<FilterCondition> Segments
        {
            get
            {
                List<FilterCondition> conditions = new List<FilterCondition>(base.Segments);
                conditions.AddRange(Kind.Patches.Where(MatchesCondition));
                return conditions;
            }
        }

        public override TimedSample Origin
        {
            // Reads the first element of the definition, so at least one element must exist.
            get { return source.Definition.Elements[0]; }
        }

        public LinearraySource SourceModel
        {
            // The cast throws InvalidCastException if Project is not a LinearraySource.
            get { return (LinearraySource)Project; }
        }

        public bool IsReadOnly
        {
            get
            {
                // When there is no track, or the track has no current frame, the source counts as
                // read-only. Otherwise the frame's IsVisible flag decides.
                if (track == null || track.Current == null)
                {
                    return true;
                }

                return track.Current.IsVisible;
            }
        }

        public virtual IPatchTrack Track
        {
            get { return track; }
            set { track = value; }
        }

        public override IStyleInfo Owner
        {
            get { return base.Owner; }
            // A SystemView owner is also pushed into Track.Mode. Any other owner, or a missing
            // track, leaves the track's mode as it was.
            set
            {
                base.Owner = value;
                SystemView view = value as SystemView;
                if (view != null && Track != null)
                {
                    Track.Mode = view;
                }
            }
        }

        public virtual SystemView Kind
        {
            get { return Owner as SystemView; }
        }

        /// <summary>
        /// Returns the same object as Kind, seen through its IPatchTable interface.
        /// </summary>
        public IPatchTable Table
        {
            get { return Owner as SystemView; }
        }

        public override double Duration
        {
            get { return track.Duration; }
        }

        public override double Pitch
        {
            // Merges the unhighlighted side-view paths drawn at End's X and Y and returns the top
            // edge of their bounding box. Every path is disposed in the finally block, even when
            // GetBounds throws.
            get
            {
                List<GraphicsPath> paths = BuildPaths(End.X, End.Y, false);
                try
                {
                    using (GraphicsPath combined = new GraphicsPath())
                    {
                        foreach (GraphicsPath path in paths)
                        {
                            combined.AddPath(path, false);
                        }

                        RectangleF bounds = combined.GetBounds();
                        return bounds.Top;
                    }
                }
                finally
                {
                    foreach (GraphicsPath path in paths)
                    {
                        path.Dispose();
                    }
                }
            }
        }

        /// <summary>
        /// Returns one entry per definition element, in element order. An entry is true when that
        /// element's filter bank holds at least one set.
        /// </summary>
        public List<bool> Flags
        {
            get
            {
                List<bool> flags = new List<bool>();
                for (int i = 0; i < source.Definition.ElementCount; i++)
                {
                    flags.Add(source.Definition.Elements[i].FilterBank.Sets.Count > 0);
                }

                return flags;
            }
        }

        /// <summary>
        /// For the Nearest direction this is the vertical angle minus the track length. For
        /// example, 0.20 rad vertical with a length of 0.05 gives 0.15 rad. Every other direction
        /// gives 0 degrees.
        /// </summary>
        public Angle2 Length
        {
            get
            {
                if (lengthAngle == null)
                {
                    lengthAngle = new Angle2();
                }

                if (Track.Direction == Direction.Nearest)
                {
                    lengthAngle.Radians = Start.Vertical.Radians - Track.GetLength();
                }
                else
                {
                    lengthAngle.Degrees = 0;
                }

                return lengthAngle;
            }
        }

        public override bool IsLooping
        {
            get { return track.Current.IsVisible; }
        }

        public override IAudioProject Parent
        {
            get { return processor; }
        }

        public override ISoundProject Session
        {
            get { return soundProject; }
        }

        /// <summary>
        /// Gives editors read access to the imported preset. It is empty once the preset has been
        /// dropped.
        /// </summary>
        Optional<Preset> IEditableSoundSource.Sequence
        {
            get { return importedConfiguration; }
        }

        public virtual LinearrayBlock Clock
        {
            get { return block; }
        }

        /// <summary>
        /// Looks the name up among the owner's library entries and loads the entry's value as an
        /// imported preset through Insert. If the owner is not a SystemView, or no entry has that
        /// name, nothing changes.
        /// </summary>
        public virtual void Rename(string name)
        {
            SystemView view = Owner as SystemView;
            if (view == null)
            {
                return;
            }

            KeyValueEntry entry = ((ReadOnlyItemList<KeyValueEntry>)view.SystemData.Library.Entries).Find(name);
            if (entry == null)
            {
                return;
            }

            Insert(entry.Value);
        }

        /// <summary>
        /// Writes the preset into the track: the frame by its type key, the element count, and for
        /// each element its output type, name, gain, inputs and imported filters. The flag keeps
        /// ValidateImport from dropping the preset while the track is only partly written.
        /// </summary>
        private void ApplyConfiguration(Preset configuration)
        {
            SystemView view = Owner as SystemView;
            if (view == null)
            {
                return;
            }

            isApplyingConfiguration = true;
            Track.Current = view.Inputs[configuration.GetTypeKey()];
            // Track.Index holds the element count. Every loop over elements in this class stops at
            // it.
            Track.Index = configuration.Elements.Count;
            string adjustedGains = string.Empty;
            for (int i = 0; i < configuration.Elements.Count; i++)
            {
                ArrayElement element = configuration.Elements[i];
                Track.Contains(i, view.Outputs[element.GetTypeName()]);
                Track.Items[i].Name = element.ConfigurationName;
                SpeakerElement speaker = Track.Items[i];
                // The preset gain is snapped to a level from GainTable. For example, a requested
                // 2.5 that comes back as 3.0 differs by 0.5, more than the tolerance, so a line
                // with element number i + 1 is added to the report.
                speaker.Level = GainTable.LookupGain(element.Gain);
                if (Math.Abs(speaker.Level - element.Gain) > GainTolerance)
                {
                    adjustedGains = adjustedGains + Environment.NewLine + string.Format(Strings.TextAdjustedGainsFormat, i + 1, element.Gain, speaker.Level);
                }

                ApplyElementInputs(view, speaker, element, i);
            }

            // Count goes back to 1 here. OnSettingsChanged sets it to the group size when grouping
            // is enabled.
            Track.Count = 1;
            // This runs while the flag is still set, so the Flush inside it skips ValidateImport
            // but still rebuilds the export model and the records.
            OnProjectChanged(this, Option.ConfigurationChanged, ProjectChangedStage.FromGUI);
            isApplyingConfiguration = false;
            // The warning dialog opens only after the flag is cleared and the change has been
            // raised.
            ShowAdjustedGains(adjustedGains);
        }

        /// <summary>
        /// Takes one input name from the element for each slot of the connection that the element's
        /// configuration name selects, within the type definition of the speaker's output. The
        /// result is stored as the speaker's path.
        /// </summary>
        private void ApplyElementInputs(SystemView view, SpeakerElement speaker, ArrayElement element, int index)
        {
            ArrayTypeDefinition definition = view.SystemData.Content.ArrayTypes.Find(speaker.Output.Name);
            NodeConnection connection = definition.Connections.Find(element.ConfigurationName);
            int slotCount = connection.Slots.Count;
            List<string> inputs = new List<string>();
            for (int i = 0; i < slotCount; i++)
            {
                inputs.Add(element.GetInput(i));
            }

            speaker.Path = inputs;
            speaker.Name = element.ConfigurationName;
            ApplyImportedFilters(element, index, definition, connection);
        }

        /// <summary>
        /// Sets each filter parameter's ImportedKey for element index. It looks at the input names
        /// of the slot with the same position, maps each name to its place in the definition's
        /// inputs, and takes the first non-empty filter key the element holds for those inputs. If
        /// every key is empty, the result is null.
        /// </summary>
        private void ApplyImportedFilters(ArrayElement element, int index, ArrayTypeDefinition definition, NodeConnection connection)
        {
            // The playback state at the element's index is used, so States must follow the same
            // order as Items.
            IPlaybackState state = Track.Style.States.ToArray()[index];
            // ToDictionary throws ArgumentException if two definition inputs share a name.
            Dictionary<string, int> inputIndices = LibraryLoader.GetItems(definition.Inputs)
                                                       .Select((input, position) => new { Index = position, Key = input.Name })
                                                       .ToDictionary((entry) => entry.Key, (entry) => entry.Index);
            for (int i = 0; i < state.Clock.Parameters.Count; i++)
            {
                IFilterParameter filter = state.Clock.Parameters[i];
                string imported = connection.Slots[i].GetInputNames()
                                      .Select((name) => inputIndices[name])
                                      .Select((input) => element.GetFilter(input))
                                      .FirstOrDefault((key) => key != "");
                filter.ImportedKey = imported;
            }
        }

        /// <summary>
        /// No dialog opens when there is nothing to report. Each detail line starts with a newline,
        /// so the details follow the formatted header on their own lines.
        /// </summary>
        private void ShowAdjustedGains(string details)
        {
            if (string.IsNullOrEmpty(details))
            {
                return;
            }

            MessageDialog dialog = dialogService.CreateMessageBox();
            dialog.Caption = Strings.TextLoadLoudspeakerConfiguration;
            dialog.Icon = MessageIcon.Warning;
            dialog.Text = string.Format(Strings.TextGainWasAdjustedToAvailableValueFromPresetFormat, Label, projectSettings.ProductName) + Environment.NewLine + details;
            dialog.Buttons = MessageButtons.Ok;
            dialog.Show();
        }

        /// <summary>
        /// Builds a separate source of the same kind from the parsed definition and copies the
        /// track, clones of End and Start, the label, the layer and the imported preset into it.
        /// Network state is copied through a temporary PropertyStore. The copy is refreshed and
        /// flushed before it is returned; this instance is not changed.
        /// </summary>
        public override object SaveState()
        {
            eaba.License definition = SystemDefinitionService.GetOrParseDefinition(Kind.Source.Data);
            IEditableSoundSource copy = builder.Build(Kind, new SourceBuilder().CreateLinearray(definition), metrics, settings, displaySettings, network, selection);
            copy.Track = Track.CreateItem(copy);
            copy.End = End.Clone();
            copy.Start = Start.Clone();
            copy.Label = Label;
            Layer.CopyTo(copy.Layer);
            if (importedConfiguration.HasValue)
            {
                copy.Insert(importedConfiguration.Value);
            }

            PropertyStore bag = new PropertyStore();
            // The "C" prefix is used only inside this temporary bag, so it cannot clash with keys
            // in a real store.
            SaveNetworkState(bag, "C");
            copy.LoadFrom(bag, "C");
            copy.Refresh();
            copy.Flush();
            return copy;
        }

        /// <summary>
        /// Accepts only an editable source whose Kind.Source compares equal to this one's. Its
        /// project is written into this source as one batch, then SourceCopied is raised and the
        /// source refreshed. Any other item returns false and changes nothing.
        /// </summary>
        public override bool Contains(ISoundSourceItem item)
        {
            IEditableSoundSource other = item as IEditableSoundSource;
            if (other == null || other.Kind.Source.CompareTo(Kind.Source) != 0)
            {
                return false;
            }

            batchWriter.WriteBatch(new ProjectViewModel(other), new[] { new ProjectEditor(this) }, snapshotFactory.CreateDefault(), true);
            OnProjectChanged(this, Option.SourceCopied, ProjectChangedStage.None);
            Refresh();
            return true;
        }

        /// <summary>
        /// Restores state in a fixed order: the base state, the track if it is missing, then the
        /// rigging (which also flushes), the preset bytes, a new gain synchronizer on the loaded
        /// track's style, and the imported filter keys. A configuration change with a null sender
        /// comes last.
        /// </summary>
        public override void ReadState(Persistence2.IValueStore store, string prefix)
        {
            LoadBase(store, prefix);
            if (Track == null)
            {
                track = itemResolver.ResolveItem(systemView, this);
            }

            LoadRigging(store, prefix);
            // A missing key gives an empty array. In that case no preset is parsed and
            // importedConfiguration keeps whatever it already held.
            byte[] data = store.GetValue(prefix + "." + ImportedXglcKey, Array.Empty<byte>());
            if (data.Length != 0)
            {
                importedConfiguration = new Preset();
                S3.SystemDocument loader = new S3.SystemDocument();
                loader.Load(data);
                importedConfiguration.Value.Read(loader);
            }

            // The old synchronizer is disposed before it is replaced, because the track and its
            // style may have changed above.
            gainSynchronizer.Dispose();
            gainSynchronizer = new GainSynchronizer(Session, Project, track.Style, playbackHandleFactory);
            if (!importedConfiguration.IsEmpty)
            {
                // This assumes the preset has at least Track.Index elements. Imported filter keys
                // are applied again only to elements whose name still equals the preset's
                // configuration name.
                for (int i = 0; i < Track.Index; i++)
                {
                    ArrayElement element = importedConfiguration.Value.Elements[i];
                    SpeakerElement speaker = Track.Items[i];
                    ArrayTypeDefinition definition = Kind.SystemData.Content.ArrayTypes.Find(speaker.Output.Name);
                    NodeConnection connection = definition.Connections.Find(element.ConfigurationName);
                    if (!(speaker.Name != element.ConfigurationName))
                    {
                        ApplyImportedFilters(element, i, definition, connection);
                    }
                }
            }

            OnProjectChanged(null, Option.ConfigurationChanged, ProjectChangedStage.FromGUI);
        }

        /// <summary>
        /// Writes the base state, the "Linearray" type tag, the rigging under ".Rigging" (the key
        /// LoadRigging reads), the preset bytes when a preset is held, and the network state.
        /// </summary>
        public override void WriteState(Persistence2.IValueStore store, string prefix)
        {
            base.WriteState(store, prefix);
            store.SetValue(prefix + ".Type", "Linearray");
            Track.Save(store, prefix + ".Rigging");
            if (importedConfiguration.HasValue)
            {
                S3.SystemDocument writer = new S3.SystemDocument();
                importedConfiguration.Value.Write(writer);
                store.SetValue(prefix + "." + ImportedXglcKey, writer.ToArray());
            }

            SaveNetworkState(store, prefix);
        }

        /// <summary>
        /// This source offers no snapshot, so callers always get null.
        /// </summary>
        public override object Snapshot()
        {
            return null;
        }

        /// <summary>
        /// Returns the cached list when x, y and the angle in degrees each differ from the cached
        /// values by no more than double.Epsilon, which in practice means exact equality. Otherwise
        /// it returns the base paths plus one path that merges the frame anchors with each
        /// element's segments.
        /// </summary>
        public override List<GraphicsPath> BuildPaths(double x, double y, Angle2 angle)
        {
            if (cachedPaths != null && !(Math.Abs(cachedX - x) > double.Epsilon) &&
                !(Math.Abs(cachedY - y) > double.Epsilon) && !(Math.Abs(cachedAngle.Degrees - angle.Degrees) > double.Epsilon))
            {
                return cachedPaths;
            }

            cachedPaths = base.BuildPaths(x, y, angle);
            // All anchor and segment paths are merged into this single path, which is appended
            // last to the cached list.
            GraphicsPath combined = new GraphicsPath();
            // A frame or box without outline points gives an empty path, which Mono's GDI+ cannot append.
            foreach (GraphicsPath path in MeshPathBuilder.BuildTranslatedPaths(track.Current.Anchors, End, Start.Horizontal, Start.Vertical, x, y, angle).Where(path => path.PointCount > 0))
            {
                combined.AddPath(path, false);
            }

            // Only the first Track.Index items are drawn; any items beyond that are left out.
            for (int i = 0; i < track.Index; i++)
            {
                foreach (GraphicsPath path in MeshPathBuilder.BuildTransformedSegments(track.Items[i].Output.Points, End, Start.Horizontal.Degrees, Start.Vertical.Degrees,
                                                                                       Start.Rotation.Degrees, x, y, angle).Where(path => path.PointCount > 0))
                {
                    combined.AddPath(path, false);
                }
            }

            cachedPaths.Add(combined);
            return cachedPaths;
        }

        /// <summary>
        /// Draws the side view: base paths, clones of the frame outlines, and each element's
        /// outline placed at its pivot and tilted by its own vertical angle. The pivot is passed as
        /// (Y, -X, Z), the same mapping UpdateRecords uses for positions. Cloning keeps the
        /// in-place Transform below from changing the track's stored outlines.
        /// </summary>
        public override List<GraphicsPath> BuildPaths(double x, double y, bool highlight)
        {
            List<GraphicsPath> paths = base.BuildPaths(x, y, highlight);
            IEnumerable<GraphicsPath> outline = track.Current.Outlines;
            paths.AddRange(outline.Select(path => (GraphicsPath)path.Clone()));
            for (int i = 0; i < track.Index; i++)
            {
                SpeakerElement speaker = track.Items[i];
                List<GraphicsPath> elementPaths = MeshPathBuilder.GetTransformedOutline(speaker.Output.Kind, new s3.Point3D(speaker.Pivot.Y, -speaker.Pivot.X, speaker.Pivot.Z), speaker.Start.Vertical);
                paths.AddRange(elementPaths.Select((path) => path.Clone() as GraphicsPath));
            }

            Matrix transform = new Matrix();
            // The offset is the distance from (x, y) to End, projected onto the horizontal
            // direction. For example, End at (3, 4) with x and y at 0 gives 3 at 0° and 4 at 90°.
            float offset = (float)((End.X - x) * Start.Horizontal.Cosine + (End.Y - y) * Start.Horizontal.Sine);
            transform.Translate(offset, (float)End.Z);
            // Matrix.Rotate prepends by default, so each point is rotated by the vertical angle
            // first and then shifted by the offset and End.Z.
            transform.Rotate((float)Start.Vertical.Degrees);
            foreach (GraphicsPath path in paths)
            {
                path.Transform(transform);
            }

            return paths;
        }

        /// <summary>
        /// Uses the same transform as the side view but leaves out the base paths and the selected
        /// element, so the selected element is not filled.
        /// </summary>
        public override List<GraphicsPath> BuildFill(double x, double y)
        {
            List<GraphicsPath> paths = track.Current.Outlines.Select((path) => (GraphicsPath)path.Clone()).ToList();
            for (int i = 0; i < track.Index; i++)
            {
                // This is a reference comparison against the selected object.
                if (SourceModel.Definition.Elements[i] != selection.Value)
                {
                    SpeakerElement speaker = track.Items[i];
                    List<GraphicsPath> elementPaths = MeshPathBuilder.GetTransformedOutline(speaker.Output.Kind, new s3.Point3D(speaker.Pivot.Y, -speaker.Pivot.X, speaker.Pivot.Z), speaker.Start.Vertical);
                    paths.AddRange(elementPaths.Select((path) => (GraphicsPath)path.Clone()));
                }
            }

            Matrix transform = new Matrix();
            float offset = (float)((End.X - x) * Start.Horizontal.Cosine + (End.Y - y) * Start.Horizontal.Sine);
            transform.Translate(offset, (float)End.Z);
            transform.Rotate((float)Start.Vertical.Degrees);
            foreach (GraphicsPath path in paths)
            {
                path.Transform(transform);
            }

            return paths;
        }

        /// <summary>
        /// Returns only the selected element's outline, placed as in the side view. The list is
        /// empty when nothing selected is an element or the index lies beyond the track's items.
        /// </summary>
        public override List<GraphicsPath> BuildOutline(double x, double y)
        {
            List<GraphicsPath> paths = new List<GraphicsPath>();
            int index = IndexOfElement(SourceModel.Definition.Elements, selection.Value);
            if (index >= 0 && index < track.Items.Count)
            {
                SpeakerElement speaker = track.Items[index];
                List<GraphicsPath> elementPaths = MeshPathBuilder.GetTransformedOutline(speaker.Output.Kind, new s3.Point3D(speaker.Pivot.Y, -speaker.Pivot.X, speaker.Pivot.Z), speaker.Start.Vertical);
                paths.AddRange(elementPaths.Select((path) => (GraphicsPath)path.Clone()));
            }

            Matrix transform = new Matrix();
            float offset = (float)((End.X - x) * Start.Horizontal.Cosine + (End.Y - y) * Start.Horizontal.Sine);
            transform.Translate(offset, (float)End.Z);
            transform.Rotate((float)Start.Vertical.Degrees);
            foreach (GraphicsPath path in paths)
            {
                path.Transform(transform);
            }

            return paths;
        }

        /// <summary>
        /// Returns the outline of the last element only. It is shifted by End.Z with no horizontal
        /// offset and rotated by the vertical angle. The list is empty when the track has no
        /// elements.
        /// </summary>
        public List<GraphicsPath> GetPaths()
        {
            List<GraphicsPath> paths = new List<GraphicsPath>();
            if (track.Index <= 0)
            {
                return paths;
            }

            SpeakerElement last = track.Items[track.Index - 1];
            foreach (GraphicsPath path in MeshPathBuilder.GetTransformedOutline(last.Output.Kind, new s3.Point3D(last.Pivot.Y, -last.Pivot.X, last.Pivot.Z), last.Start.Vertical))
            {
                paths.Add((GraphicsPath)path.Clone());
            }

            Matrix transform = new Matrix();
            transform.Translate(0, (float)End.Z);
            transform.Rotate((float)Start.Vertical.Degrees);
            foreach (GraphicsPath path in paths)
            {
                path.Transform(transform);
            }

            return paths;
        }

        /// <summary>
        /// UpdateDirection runs first because it can change the channel, the level or the vertical
        /// angle. Those changes must reach the model before Flush rebuilds the export model, and
        /// the resulting options are combined into what the base class receives.
        /// </summary>
        public override void OnProjectChanged(object sender, Option option, ProjectChangedStage stage)
        {
            Option directionChange = UpdateDirection();
            UpdateElements();
            Flush();
            base.OnProjectChanged(sender, option | directionChange, stage);
        }

        /// <summary>
        /// ValidateImport runs before the export model is rebuilt, so a preset that no longer fits
        /// the track is dropped before CreateExportModel reads it.
        /// </summary>
        public void Flush()
        {
            ValidateImport();
            lock (syncRoot)
            {
                exportModel = CreateExportModel();
            }

            UpdateRecords();
        }

        public override void Refresh()
        {
            Track.Clear();
            base.Refresh();
        }

        /// <summary>
        /// Hit-tests a side-view point against the element outlines. The point is moved back into
        /// array space by rotating by the negative vertical angle after removing End.Z, which
        /// undoes the draw transform's vertical part. The first item whose outline contains the
        /// point selects its definition element; if none does, the selection is cleared.
        /// </summary>
        public override void MoveTo(PointF point)
        {
            PointF local = point;
            Matrix transform = new Matrix();
            transform.Rotate(-(float)Start.Vertical.Degrees);
            transform.Translate(0, -(float)End.Z);
            PointF[] points = { local };
            transform.TransformPoints(points);
            local = points[0];
            int index = 0;
            while (index < track.Items.Count)
            {
                Func<GraphicsPath, bool> containsPoint = path => GeometryMath.IsPointInPolygon(local, path.PathPoints);
                SpeakerElement speaker = track.Items[index];
                // The Any predicate checks only that index is below the definition's element
                // count, so items past the definition's elements can never be selected.
                if (MeshPathBuilder.GetTransformedOutline(speaker.Output.Kind, new s3.Point3D(speaker.Pivot.Y, -speaker.Pivot.X, speaker.Pivot.Z), speaker.Start.Vertical).Where(containsPoint).Any(path => index < SourceModel.Definition.ElementCount))
                {
                    selection.Assign(SourceModel.Definition.Elements[index]);
                    return;
                }

                index++;
            }

            selection.Clear();
        }

        public bool CanUndo()
        {
            return Track.CanEdit();
        }

        /// <summary>
        /// Returns false as soon as any filter parameter holds a value other than its first
        /// filter's key, or carries an imported key. When there are no states or no parameters, it
        /// returns true.
        /// </summary>
        public bool CanRedo()
        {
            foreach (IPlaybackState state in Track.Style.States)
            {
                foreach (IFilterParameter filter in state.Clock.Parameters)
                {
                    if (filter.Filters.Any())
                    {
                        bool changed = filter.Value != filter.Filters.First().Key;
                        if (changed)
                        {
                            return false;
                        }
                    }

                    if (filter.ImportedKey.HasValue)
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        public override List<GraphicsPath> GetPathsAt(double time)
        {
            // The first item's output Volume is taken as an opening angle in degrees. For example,
            // 90 becomes π/2 rad.
            double openingAngle = track.Items[0].Output.Volume;
            // The negated comparison also sends NaN, not just zero and negative values, to the
            // empty list.
            if (!(openingAngle > 0))
            {
                return new List<GraphicsPath>();
            }

            return GetPathsAt(openingAngle * (Math.PI / 180), time);
        }

        /// <summary>
        /// Choosing the same channel and level means no range: the level becomes -1 and Dual falls
        /// back to Single. Any change raises a rigging change.
        /// </summary>
        public void ChangeRange(Direction direction, int channel, int level)
        {
            Option change = Option.None;
            if (level == channel)
            {
                level = -1;
                if (direction == Direction.Dual)
                {
                    direction = Direction.Single;
                }
            }

            if (direction != Track.Direction)
            {
                Track.Direction = direction;
                change = Option.Rigging;
            }

            if (Track.Channel != channel)
            {
                Track.Channel = channel;
                change = Option.Rigging;
            }

            if (Track.Level != level)
            {
                Track.Level = level;
                change = Option.Rigging;
            }

            // UpdateDirection can add TiltChanged or Rigging even when the range itself did not
            // change, so one change event carries both.
            change |= UpdateDirection();
            if (change != 0)
            {
                OnProjectChanged(this, change, ProjectChangedStage.FromGUI);
            }
        }

        /// <summary>
        /// Puts every element back on the configuration given by its cabinet, and the track's splay angles on those
        /// the elements were splayed at.
        /// </summary>
        public override void Reset()
        {
            // The loop bound comes from the definition, so the track must have at least that many
            // items and segments.
            for (int count = SourceModel.Definition.ElementCount, i = 0; i < count; i++)
            {
                Track.Items[i].Name = SourceModel.Definition.Elements[i].FilterBank.Configuration.Name;
                Track.Segments[i].Shift(SourceModel.Definition.Elements[i].SplayAngleRad);
            }
        }

        /// <summary>
        /// Hangs the source's elements as the track's boxes, each able to splay at its connector's angles and
        /// splayed at the one the connector stands at.
        /// </summary>
        internal void UpdateElements()
        {
            // The point list holds the frame's end followed by each item's end, one more entry
            // than there are items. The last argument passes the frame's IsVisible flag inverted.
            Project.Parameters.Apply(SourceModel.Definition.WithSplay(Track.Segments.Select(connector => (IList<Tuple<string, double>>)connector.Resolver.Routes.Select(route => Tuple.Create(route.Label, route.Value)).ToList()).ToList(),
                Track.Segments.Select(connector => connector.Position.Value).ToList(), new[] { Track.Current.End }.Concat(Track.Items.Select(box => box.Output.End)).Select(end => new s3.Point3D(end.X, end.Y, end.Z)).ToList(), !Track.Current.IsVisible));
        }

        public override void ApplyStyle(GlobalNetwork targetNetwork)
        {
            // One position per playback state is handed to the spectrum adjuster. The imported
            // preset, if any, goes to the exporter.
            List<double> positions = Track.Style.States.Select((state) => state.Position).ToList();
            ISoundProject project = soundProject;
            SourceSpectrumAdjuster adjuster = new SourceSpectrumAdjuster(positions, project, source);
            SoundMapExporter exporter = new SoundMapExporter(targetNetwork, project, block.Definition, importedConfiguration, metrics.Minimum, Label, adjuster, fileDialogFactory, dialogService);
            exporter.Export();
        }

        /// <summary>
        /// Asks the import dialog for a preset. If the user cancels or no preset comes back,
        /// nothing changes; otherwise the preset is loaded through Insert.
        /// </summary>
        public void Lock()
        {
            Optional<Preset> imported = new ModelImporter(importDialogService, dialogService).ImportModel(systemView.SystemData);
            if (imported.IsEmpty)
            {
                return;
            }

            Insert(imported.Value);
        }

        /// <summary>
        /// Stores the preset and applies it to the track. The preset is kept only if at least one
        /// filter parameter received an imported key; otherwise it is dropped again, while the
        /// track changes ApplyConfiguration made remain.
        /// </summary>
        public void Insert(Preset configuration)
        {
            importedConfiguration = configuration;
            ApplyConfiguration(importedConfiguration.Value);
            if (HasImportedFilters)
            {
                return;
            }

            importedConfiguration = Optional<Preset>.None();
        }

        private bool HasImportedFilters
        {
            get { return Track.Style.States.Any(state => state.Clock.Parameters.Any(filter => filter.ImportedKey.HasValue)); }
        }

        /// <summary>
        /// Drops the preset and gives each item the default input names of its connection. The loop
        /// runs once per playback state and indexes Items by the same position.
        /// </summary>
        private void ResetImport()
        {
            importedConfiguration = (Preset)null;
            IPlaybackState[] states = Track.Style.States.ToArray();
            for (int i = 0; i < states.Length; i++)
            {
                UpdateInputNames(Track.Items[i]);
            }
        }

        /// <summary>
        /// Does what ResetImport does, and also sets every filter parameter back to its first
        /// filter's key with no imported key.
        /// </summary>
        private void ResetImportedFilters()
        {
            importedConfiguration = (Preset)null;
            IPlaybackState[] states = Track.Style.States.ToArray();
            IPlaybackState[] resetStates = Track.Style.States.ToArray();
            for (int i = 0; i < states.Length; i++)
            {
                Track.Items[i].Name = Track.Items[i].Name;
                UpdateInputNames(Track.Items[i]);
                ResetFilters(resetStates[i]);
            }
        }

        /// <summary>
        /// Raising the change makes Flush rebuild the export model and records without the preset.
        /// </summary>
        public void Unlock()
        {
            ResetImport();
            OnProjectChanged(this, Option.ConfigurationChanged, ProjectChangedStage.FromGUI);
        }

        private static void ResetFilters(IPlaybackState state)
        {
            foreach (IFilterParameter filter in state.Clock.Parameters)
            {
                IFilterDef first = filter.Filters.FirstOrDefault();
                // A parameter with no filters is given an empty value.
                filter.Value = first == null ? "" : first.Key;
                filter.ImportedKey = (string)null;
            }
        }

        private void UpdateInputNames(SpeakerElement speaker)
        {
            SystemView view = Kind;
            ArrayTypeDefinition definition = view.SystemData.Content.ArrayTypes.Find(speaker.Output.Name);
            // The connection is found by the speaker's name, falling back to the connection whose
            // name is empty. If neither exists, there are no slots and the path is empty.
            NodeConnection connection = definition.Connections.Find(speaker.Name) ?? definition.Connections.Find("");
            int slotCount = connection == null ? 0 : connection.Slots.Count;
            speaker.Path = Enumerable.Range(0, slotCount).Select((slot) => GetDefaultInputName(slot, connection, view.SystemData)).ToList();
        }

        /// <summary>
        /// Takes the entry-name part of the slot and looks it up among the library entries. It
        /// returns the entry's first parameter name only when the entry exists, has no parameter
        /// with an empty name, and has at least one parameter. Every other case returns an empty
        /// string.
        /// </summary>
        private static string GetDefaultInputName(int slot, NodeConnection connection, eaba.License data)
        {
            connection.Slots[slot].GetParts(out _, out string entryName);
            LibraryEntry entry = data.Content.LibraryEntries.Find(entryName);
            if (entry != null)
            {
                if (entry.Parameters.Find("") == null)
                {
                    if (entry.Parameters.Count > 0)
                    {
                        return entry.Parameters[0].Name;
                    }

                    return "";
                }

                return "";
            }

            return "";
        }

        public override IEnumerable<s4co.Point3D> GetKeys()
        {
            return SystemGeometry.EnumerateOutlinePoints(this);
        }

        public override ObjectExtent Extent
        {
            get { return source.Parameters; }
        }

        /// <summary>
        /// Kept as a virtual hook so a derived class can replace base loading in ReadState.
        /// </summary>
        protected virtual void LoadBase(Persistence2.IValueStore store, string prefix)
        {
            base.ReadState(store, prefix);
        }

        /// <summary>
        /// Flush runs after the rigging loads so the records match it, and before LoadFrom reads
        /// the remaining state.
        /// </summary>
        protected virtual void LoadRigging(Persistence2.IValueStore store, string prefix)
        {
            Track.Load(store, prefix + ".Rigging");
            Flush();
            LoadFrom(store, prefix);
        }

        /// <summary>
        /// Because selected is typed object, == compares references here. The method returns -1
        /// when no element is that exact object.
        /// </summary>
        private static int IndexOfElement(IList<TimedSample> items, object selected)
        {
            for (int i = 0; i < items.Count; i++)
            {
                if (items[i] == selected)
                {
                    return i;
                }
            }

            return -1;
        }

        /// <summary>
        /// Reacts only to GroupCabinetGainsEnabled. Disabling it unlocks the track. Enabling it
        /// locks the track and sets Count to the group size, unless the track is already locked.
        /// </summary>
        private void OnSettingsChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName != "GroupCabinetGainsEnabled")
            {
                return;
            }

            if (!MainForm.Settings2.GroupCabinetGainsEnabled)
            {
                Track.IsLocked = false;
            }

            if (!MainForm.Settings2.GroupCabinetGainsEnabled || Track.IsLocked)
            {
                return;
            }

            Track.IsLocked = true;
            Track.Count = MainForm.Settings2.GroupCabinetGainsGroupSize;
        }

        /// <summary>
        /// Does nothing unless Track.CanMove allows it. Otherwise, under the source write lock, it
        /// serialises the export configuration to bytes and applies three records: the
        /// configuration, the position as (Y, -X, Z), and the orientation from the three start
        /// angles in radians.
        /// </summary>
        private void UpdateRecords()
        {
            if (!Track.CanMove())
            {
                return;
            }

            sourceLock.EnterWriteLock();
            try
            {
                MemoryStream stream = new MemoryStream();
                // Encoding.UTF8 carries a byte order mark, which StreamWriter writes at the start
                // of the empty stream.
                StreamWriter writer = new StreamWriter(stream, System.Text.Encoding.UTF8);
                lock (syncRoot)
                {
                    ConfigurationWriter.Write(writer, block.Definition, exportModel.Setup.Configuration);
                }

                // The writer is flushed before ToArray, so text still held in its buffer ends up
                // in the bytes.
                writer.Flush();
                byte[] data = stream.ToArray();
                stream.Flush();
                List<Record> records = new List<Record> {source.Definition.WithConfiguration(data),
                                                         source.Definition.WithPosition(new s3.Point3D(End.Y, -End.X, End.Z)),
                                                         source.Definition.WithOrientation(new s3.Vector3(Start.Horizontal.Radians, Start.Vertical.Radians, Start.Rotation.Radians)), };
                source.Parameters.Apply(records);
            }
            finally
            {
                sourceLock.ExitWriteLock();
            }
        }

        private void ResolvePropertyPaths(SystemContent library)
        {
            foreach (SpeakerElement speaker in Track.Items)
            {
                new PropertyPathResolver(library.ArrayTypes.Find(speaker.Output.Name), library.LibraryEntries, speaker).Resolve();
            }
        }

        /// <summary>
        /// Builds the export configuration between BeginUpdate and EndUpdate. The frame type comes
        /// from the current frame's name, and there is one element per track item. With an imported
        /// preset, each element takes the preset's configuration name, inputs, filters and filter
        /// settings. Otherwise it takes the speaker's name and path.
        /// </summary>
        private ExportModel CreateExportModel()
        {
            SystemView view = Kind;
            ExportModel model = new ExportModel();
            model.Setup.BeginUpdate(view.SystemData);
            Preset configuration = model.Setup.Configuration;
            SystemContent library = view.SystemData.Content;
            ResolvePropertyPaths(library);
            configuration.SetType(library, library.Frames.Find(Track.Current.Name));
            configuration.SetElementCount(library, Track.Index);
            for (int i = 0; i < Track.Index; i++)
            {
                SpeakerElement speaker = Track.Items[i];
                ArrayTypeDefinition definition = library.ArrayTypes.Find(speaker.Output.Name);
                int inputCount = definition.Inputs.Count;
                configuration.Elements[i].SetType(speaker.Output.Name, inputCount);
                configuration.Elements[i].ConfigurationName = Track.Items[i].Name;
                if (importedConfiguration.HasValue)
                {
                    ArrayElement imported = importedConfiguration.Value.Elements[i];
                    configuration.Elements[i].ConfigurationName = imported.ConfigurationName;
                    for (int count = configuration.Elements[i].GetInputCount(), input = 0; input < count; input++)
                    {
                        configuration.Elements[i].SetInput(input, imported.GetInput(input));
                        configuration.Elements[i].SetInput(input, imported.GetInput(input));
                        FilterSettings filterSettings = imported.GetFilterSettings(input);
                        for (int band = 0; band < filterSettings.Bands.Count; band++)
                        {
                            // Band gains and delays are folded into the overall values and the
                            // bands zeroed. For example, gain 0 with bands of 1.5 and -0.5 becomes
                            // 1.0, and both bands become 0.
                            filterSettings.Gain = filterSettings.Gain + filterSettings.Bands[band].Gain;
                            filterSettings.Bands[band].Gain = 0;
                            filterSettings.Delay += filterSettings.Bands[band].Delay;
                            filterSettings.Bands[band].Delay = 0;
                        }

                        configuration.Elements[i].SetFilterSettings(input, filterSettings);
                        configuration.Elements[i].SetInput(input, imported.GetInput(input));
                        configuration.Elements[i].SetFilter(input, imported.GetFilter(input));
                    }
                }
                else
                {
                    configuration.Elements[i].ConfigurationName = speaker.Name;
                    if (speaker.Path.Count > 0)
                    {
                        for (int slot = 0; slot < speaker.Path.Count; slot++)
                        {
                            string inputName;
                            string entryName;
                            // The slot's input part is turned into its index among the
                            // definition's inputs, so each path entry lands on the matching input.
                            // This lookup uses the speaker's name without the empty-name fallback
                            // UpdateInputNames has.
                            definition.Connections.Find(speaker.Name).Slots[slot].GetParts(out inputName, out entryName);
                            int inputIndex = definition.Inputs.IndexOf(inputName);
                            configuration.Elements[i].SetInput(inputIndex, speaker.Path[slot]);
                        }
                    }
                }

                configuration.Elements[i].Update();
            }

            // The position uses the same (Y, -X, Z) mapping as UpdateRecords and is then rotated
            // by the horizontal and vertical angles in radians.
            model.Setup.Position = new s3.Point3D(End.Y, -End.X, End.Z);
            model.Setup.Position.Rotate(Start.Horizontal.Radians, Start.Vertical.Radians, 0);
            model.Setup.EndUpdate(view.SystemData);
            model.Finish();
            return model;
        }

        /// <summary>
        /// Nothing is checked while a preset is being applied or when none is held. A different
        /// frame type, element count or element output type drops the preset through ResetImport. A
        /// different configuration name on an element also resets the filters through
        /// ResetImportedFilters. The first mismatching element decides the outcome and stops the
        /// check.
        /// </summary>
        private void ValidateImport()
        {
            if (isApplyingConfiguration)
            {
                return;
            }

            if (importedConfiguration.IsEmpty)
            {
                return;
            }

            if (importedConfiguration.Value.GetTypeKey() != Track.Current.Name)
            {
                ResetImport();
                return;
            }

            if (importedConfiguration.Value.Elements.Count != Track.Index)
            {
                ResetImport();
                return;
            }

            for (int i = 0; i < Track.Index; i++)
            {
                ArrayElement element = importedConfiguration.Value.Elements[i];
                if (Track.Items[i].Output.Name != element.GetTypeName())
                {
                    ResetImport();
                    return;
                }

                if (Track.Items[i].Name != element.ConfigurationName)
                {
                    ResetImportedFilters();
                    return;
                }
            }
        }

        /// <summary>
        /// Clears the track first. A frame with no points forces the direction to None, so neither
        /// branch below runs. Single aligns the vertical angle to the track length and reports
        /// TiltChanged; Nearest picks the closest position and reports Rigging.
        /// </summary>
        private Option UpdateDirection()
        {
            Track.Clear();
            if (Track.Current.Points.Count == 0)
            {
                Track.Direction = Direction.None;
            }

            if (Track.Direction == Direction.Single)
            {
                if (AlignToLength())
                {
                    return Option.TiltChanged;
                }
            }
            else if (Track.Direction == Direction.Nearest && SelectNearestPosition())
            {
                return Option.Rigging;
            }

            return Option.None;
        }

        /// <summary>
        /// Picks the point whose start lies closest to the vertical angle, and clears the level.
        /// For example, starts of 0.0, 0.1 and 0.2 rad with a vertical angle of 0.12 give distances
        /// of 0.12, 0.02 and 0.08, so index 1 is chosen. The strict comparison keeps the earlier
        /// point on a tie.
        /// </summary>
        private bool SelectNearestPosition()
        {
            double smallestDistance = double.MaxValue;
            int nearest = -1;
            for (int i = 0; i < Track.Current.Points.Count; i++)
            {
                double distance = Math.Abs(Track.GetStart(i) - Start.Vertical.Radians);
                if (distance < smallestDistance)
                {
                    smallestDistance = distance;
                    nearest = i;
                }
            }

            if (Track.Level != -1 || Track.Channel != nearest)
            {
                Track.Level = -1;
                Track.Channel = nearest;
                return true;
            }

            return false;
        }

        private bool AlignToLength()
        {
            double length = Track.GetLength();
            // Differences of up to 1E-05 rad are ignored, so tiny rounding drift does not raise
            // TiltChanged.
            if (Math.Abs(Start.Vertical.Radians - length) > 1E-05)
            {
                Start.Vertical.Radians = length;
                return true;
            }

            return false;
        }

        private bool MatchesCondition(FilterCondition condition)
        {
            return condition.Matches(this);
        }
    }
}
