/*
 * Wraps an engine-side loudspeaker source as an editable, persistable sound-source document.
 * ValidateKeys checks three pieces of selection state against the system content: the box type
 * key, the input configuration key and one filter key per slot. CompileProject turns them into an
 * ExportModel, and SyncToEngine pushes that model to the engine as configuration text, position
 * and orientation records under a write lock. Setters and state loads that change these keys
 * recompile and resync at once, while the Compiled property compiles lazily on first read. The
 * drawing methods outline the box type's mesh, and MoveTo hit-tests a screen point against that
 * mesh to update hover state and the value holder.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Text;
using eaba;
using S4.Core;
using Geometry;
using Persistence2;
using s3;
using FileDialogs;
using S4.Core.Data.Objects;
using ProcessorArrays;
using s4sogll;
using BRASATRA.Plugin.Persistence;

namespace Licensing
{
    class LoudspeakerSource : SoundSourceBase, IEditableDocument, ISoundSourceItem, IDisposable, ICanvasItem, IInteractiveItem, ISourceGroup, ITaggable, IPersistable
    {
        /// <summary>
        /// Engine-side source created once in the constructor; it is also handed to the base as
        /// soundSource and wrapped by the processor as a Channel.
        /// </summary>
        readonly s4sogll.LoudspeakerSource source;
        readonly EngineHandle engine;
        readonly IValueHolder3 valueHolder;
        readonly IBuilder<IEditableDocument, SystemItemBase, EngineHandle> builder;
        /// <summary>
        /// Guards the path cache used by the BuildPaths overload that takes an angle.
        /// </summary>
        readonly object pathLock = new object();

        /// <summary>
        /// Filled through AddPluginData, loaded in ReadState and written key by key in WriteState.
        /// </summary>
        readonly PersistentDataDictionary pluginData = new PersistentDataDictionary();
        /// <summary>
        /// Name of the selected array type; it starts as the first type in the system content and
        /// is looked up by name everywhere else.
        /// </summary>
        string boxTypeKey;
        string inputConfigKey = "";
        /// <summary>
        /// Holds one entry per slot of the selected connection; ValidateKeys keeps it at that
        /// length.
        /// </summary>
        List<string> filterDefKeys = new List<string>();
        /// <summary>
        /// Cached compile result, null until the first compile and replaced whenever a key changes.
        /// </summary>
        ExportModel compiledProject;
        /// <summary>
        /// Is -1 when the last MoveTo point lay outside the mesh and 0 when inside; BuildOutline
        /// and BuildFill choose what to draw from it.
        /// </summary>
        int hoverIndex = -1;
        readonly FileDialogFactory fileDialogFactory;
        readonly DialogService dialogService;

        /// <summary>
        /// Order matters here: boxTypeKey must be set before ValidateKeys, because that looks the
        /// type up by key, and the engine source must exist before the processor, which wraps it.
        /// </summary>
        public LoudspeakerSource(SystemItemBase item,
                    EngineHandle engineHandle,
                    IMetrics metrics,
                    SignalBuffer inputSettings,
                    SignalBuffer outputSettings,
                    GlobalNetwork network,
                    IValueHolder3 holder,
                    ITransactionFactory transactions,
                    IBuilder<IEditableDocument, SystemItemBase, EngineHandle> documentBuilder,
                    FileDialogFactory fileDialogs,
                    DialogService dialogs) : base(item, network, transactions)
        {
            dialogService = dialogs;
            fileDialogFactory = fileDialogs;
            SystemContent root = SystemItem.SystemData.Content;
            // Defaults to the first array type, and ValidateKeys then fits the input and filter
            // keys to it.
            boxTypeKey = root.ArrayTypes[0].Name;
            ValidateKeys();
            this.engine = engineHandle;
            this.valueHolder = holder;
            this.builder = documentBuilder;
            this.source = engine.CreateSource();
            soundSource = source;
            this.metrics = metrics;
            processor = new SoundSourceProcessor((Channel)source);
            SetOrigin(metrics.MinimumPoint);
            settings = inputSettings;
            displaySettings = outputSettings;
            Initialize();
            editor = new SourceEditor(soundProject, displaySettings, renderer.Canvas, this);
            viewer = new SourceViewer(network, soundProject);
            // OnEditorChanged runs each time an edit in the editor ends.
            editor.Result.Ended += new EventHandler(OnEditorChanged);
        }

        /// <summary>
        /// The 'as' cast gives null when the owner is not a PlainSystemItem, and most members here
        /// dereference this property.
        /// </summary>
        public PlainSystemItem SystemItem { get { return Owner as PlainSystemItem; } }
        public s3.Point3D OpeningAngle { get { return SystemItem.SystemData.Content.ArrayTypes.Find(boxTypeKey).Coverage; } }
        /// <summary>
        /// Compiles and syncs only on the first read; later reads return the cached model until
        /// compiledProject is assigned again.
        /// </summary>
        private ExportModel Compiled

        {
            get
            {
                if (compiledProject == null)
                {
                    compiledProject = CompileProject();
                    SyncToEngine();
                }
                return compiledProject;
            }
        }

        /// <summary>
        /// Unlike Description, this setter neither revalidates the other keys nor recompiles.
        /// </summary>
        public string Title
        {
            get { return boxTypeKey; }
            set { boxTypeKey = value; }
        }

        /// <summary>
        /// Recompiles at once; CompileProject runs ValidateKeys, so an unknown key falls back to
        /// the box type's first connection name.
        /// </summary>
        public string Description
        {
            get { return inputConfigKey; }
            set
            {
                inputConfigKey = value;
                compiledProject = CompileProject();
                SyncToEngine();
            }
        }

        /// <summary>
        /// A null list is replaced with an empty one on read, so the getter never returns null.
        /// </summary>
        public List<string> Tags
        {
            get
            {
                if (filterDefKeys == null)
                {
                    filterDefKeys = new List<string>();
                }
                return filterDefKeys;
            }
            set { filterDefKeys = value; }
        }

        public override double Duration { get { return SystemItem.SystemData.Content.ArrayTypes.Find(boxTypeKey).Weight; } }
        public override bool IsMuted { get { return true; } }
        public override TimedSample Origin { get { return source.Definition.Elements[0]; } }
        public override bool IsLooping { get { return false; } }
        public override IAudioProject Parent { get { return processor; } }
        public override ISoundProject Session { get { return soundProject; } }

        /// <summary>
        /// The index must lie within the filter list, which ValidateKeys sizes to the slot count.
        /// After recompiling and syncing, the method reports a configuration change at the drag
        /// stage.
        /// </summary>
        public void SetTag(int index, string key)
        {
            filterDefKeys[index] = key;
            compiledProject = CompileProject();
            SyncToEngine();
            base.OnProjectChanged(null, Option.ConfigurationChanged, BRASATRA.Focus.Model.ProjectChangedStage.Drag);
        }

        /// <summary>
        /// Reads each key with a default, then validates, compiles and syncs before it loads the
        /// network state and plugin data.
        /// </summary>
        public override void ReadState(Persistence2.IValueStore store, string prefix)
        {
            base.ReadState(store, prefix);

            string defaultBoxType = SystemItem.SystemData.Content.ArrayTypes[0].Name;
            boxTypeKey = store.GetValue(string.Format("{0}.BoxTypeKey", prefix), defaultBoxType);
            inputConfigKey = store.GetValue(string.Format("{0}.InputConfigKey", prefix), "");
            // The loop runs over the current Tags count, so it reads only as many filter keys as
            // the list already holds, and missing keys read as "". ValidateKeys then resizes the
            // list to the loaded connection's slot count.
            for (int i = 0; i < Tags.Count; ++i)
            {
                filterDefKeys[i] = store.GetValue(string.Format("{0}.FilterDefKey_{1}", prefix, i), "");
            }
            ValidateKeys();
            compiledProject = CompileProject();
            SyncToEngine();

            LoadFrom(store, prefix);
            pluginData.LoadPersistentData(store, prefix, Label);
        }

        /// <summary>
        /// Writes under the same keys ReadState reads, plus a Type marker. For example, prefix S1
        /// gives S1.BoxTypeKey, S1.InputConfigKey and S1.FilterDefKey_0.
        /// </summary>
        public override void WriteState(Persistence2.IValueStore store, string prefix)
        {
            base.WriteState(store, prefix);

            store.SetValue(string.Format("{0}.BoxTypeKey", prefix), Title);
            store.SetValue(string.Format("{0}.InputConfigKey", prefix), Description);
            for (int i = 0; i < Tags.Count; ++i)
            {
                store.SetValue(string.Format("{0}.FilterDefKey_{1}", prefix, i), Tags[i]);
            }
            store.SetValue(string.Format("{0}.Type", prefix), "Loudspeaker");
            SaveNetworkState(store, prefix);

            // Each plugin value must be non-null; the first null one throws, after the values
            // before it have already been written.
            foreach (KeyValuePair<string, IPersistentData> pr in pluginData)
            {
                if (pr.Value.Data == null)
                {
                    throw new ArgumentNullException("Plugin " + pr.Key + " provides invalid data (null.)");
                }
                store.SetValue(prefix + ".PluginPersistentData." + pr.Key, pr.Value.Data);
            }
        }

        /// <summary>
        /// Reading Compiled compiles only when no model is cached; the change is then synced and
        /// passed on to the base.
        /// </summary>
        public override void OnProjectChanged(object sender, Option option, BRASATRA.Focus.Model.ProjectChangedStage stage)
        {
            compiledProject = Compiled;
            SyncToEngine();
            base.OnProjectChanged(sender, option, stage);
        }

        /// <summary>
        /// Builds a new document from a freshly parsed definition of the same source data. It
        /// copies placement, label, layer and keys, then moves the network state across through a
        /// temporary store under prefix C.
        /// </summary>
        public override object SaveState()
        {
            License nib = SystemDefinitionService.GetOrParseDefinition(SystemItem.Source.Data);

            IEditableDocument copy = builder.Build(SystemItem, new SourceBuilder().CreateLoudspeaker(nib),
                metrics, settings, displaySettings,
                network,
                valueHolder);

            copy.End = this.End.Clone();
            copy.Start = this.Start.Clone();
            copy.Label = this.Label;
            this.Layer.CopyTo(copy.Layer);

            copy.Title = this.Title;
            copy.Description = this.Description;
            copy.Tags = this.filterDefKeys;

            //clipboard for pasting
            PropertyStore clipboard = new PropertyStore();
            SaveNetworkState(clipboard, "C");
            copy.LoadFrom(clipboard, "C");

            copy.Refresh();
            return copy;
        }

        /// <summary>
        /// On a match, copies rotation, keys and network state from the other source into this one
        /// and returns true. It returns false with no changes when the other item is not a
        /// LoudspeakerSource or its source compares unequal.
        /// </summary>
        public override bool Contains(ISoundSourceItem other)
        {
            LoudspeakerSource original = other as LoudspeakerSource;

            if (original == null || original.SystemItem.Source.CompareTo(this.SystemItem.Source) != 0)
            {
                return false;
            }

            // The base result is discarded; only the source comparison above decides the return
            // value.
            base.Contains(other);

            this.Start.Rotation.Degrees = original.Start.Rotation.Degrees;
            this.Title = original.Title;
            this.Description = original.Description;
            this.Tags = original.Tags;

            //clipboard for copying filter defs
            PropertyStore clipboard = new PropertyStore();
            original.SaveNetworkState(clipboard, "C");
            LoadFrom(clipboard, "C");

            this.OnProjectChanged(null, Option.SourceCopied, BRASATRA.Focus.Model.ProjectChangedStage.None);
            this.Refresh();
            return true;
        }

        /// <summary>
        /// Returns a fresh compile on each call, leaving the cached model and the engine untouched.
        /// </summary>
        public override object Snapshot()
        {
            return CompileProject();
        }

        /// <summary>
        /// Rotates a clone of the mesh so the stored mesh is unchanged, outlines it, and shifts
        /// every path by the projected horizontal offset and the End.Z height.
        /// </summary>
        public override List<GraphicsPath> BuildPaths(
          double xscreen, double yscreen, bool highlight)
        {
            base.BuildPaths(xscreen, yscreen, highlight);

            Mesh bht = SystemItem.SystemData.Content.ArrayTypes.Find(Title).Mesh.Clone();
            // The first Euler angle is 0.0 here, and the horizontal angle enters through the
            // projection below instead.
            Paths.Rotation mat = Paths.OrientationMath.FromEulerAngles(0.0, Start.Vertical.Radians, Start.Rotation.Radians);
            for (int i = 0; i < bht.Points.Count; ++i)
            {
                EventRunner.Point3D tmp = mat.Offset(new EventRunner.Point3D(
                    bht.Points[i][0],
                    bht.Points[i][1],
                    bht.Points[i][2]
                ));
                bht.Points[i] = new ItemLayer("", tmp.X, tmp.Y, tmp.Z);
            }

            Matrix rotMat = new Matrix();
            // Projects the offset from the screen origin onto (Cosine, Sine). For example End (3,4),
            // screen (1,1) and factors (1,0) give x = 2, with height End.Z as y.
            float x = (float)((this.End.X - xscreen) * this.Start.Horizontal.Cosine +
                (this.End.Y - yscreen) * this.Start.Horizontal.Sine);
            rotMat.Translate(x, (float)this.End.Z);

            List<GraphicsPath> result = new List<GraphicsPath>();
            List<GraphicsPath> gps = MeshPathBuilder.BuildOutlinePaths(bht);
            foreach (GraphicsPath gp in gps)
            {
                GraphicsPath gpn = gp.Clone() as GraphicsPath;
                gpn.Transform(rotMat);
                result.Add(gpn);
            }
            return result;
        }

        /// <summary>
        /// Draws the outline only while the pointer hovers (hoverIndex 0).
        /// </summary>
        public override List<GraphicsPath> BuildOutline(double xscreen, double yscreen)
        {
            if (hoverIndex != 0)
            {
                return new List<GraphicsPath>();
            }
            return BuildPaths(xscreen, yscreen, false);
        }


        /// <summary>
        /// Fills only when not hovered (hoverIndex -1), so outline and fill swap with the hover
        /// state.
        /// </summary>
        public override List<GraphicsPath> BuildFill(double xscreen, double yscreen)
        {
            if (hoverIndex >= 0)
            {
                return new List<GraphicsPath>();
            }
            return BuildPaths(xscreen, yscreen, false);
        }

        public override List<GraphicsPath> BuildPaths(double xscreen,
        double yscreen, Angle2 spinfo)
        {
            // Serializes access to the shared cachedPaths cache.
            lock (pathLock) //prevents multiple access to this field from crashing Focus
            {
                // On a hit, the same list instance is returned, so callers share it.
                if (cachedPaths != null &&
                    cachedX == xscreen &&
                    cachedY == yscreen &&
                    cachedAngle.Degrees == spinfo.Degrees)
                {
                    return cachedPaths;
                }

                // The cached result is the base paths plus one combined path of all transformed
                // wall segments.
                cachedPaths = base.BuildPaths(xscreen, yscreen, spinfo);

                List<Paths.Point3D> planes = MeshPathBuilder.BuildWallNodes(SystemItem.SystemData.Content.ArrayTypes.Find(Title).Mesh);
                GraphicsPath resultGp = new GraphicsPath();

                List<GraphicsPath> gps = new List<GraphicsPath>(MeshPathBuilder.BuildTransformedSegments(planes, End, Start.Horizontal.Radians,
                    Start.Vertical.Radians, Start.Rotation.Radians,
                    xscreen, yscreen, spinfo));
                foreach (GraphicsPath gp in gps)
                {
                    // Adding with connect set to false keeps each segment as its own figure within
                    // the single path.
                    resultGp.AddPath(gp, false);
                }

                cachedPaths.Add(resultGp);
                return cachedPaths;
            }
        }

        /// <summary>
        /// Reads the first coverage component as an angle in degrees and converts it to radians, so
        /// 90 becomes π/2. Values outside (0, 360] give an empty list.
        /// </summary>
        public override List<GraphicsPath> GetPathsAt(double sphereSize)
        {
            double eopeningAngle = SystemItem.SystemData.Content.ArrayTypes.Find(Title).Coverage[0];
            if (eopeningAngle > 0 && eopeningAngle <= 360)
            {
                return GetPathsAt(eopeningAngle * (Math.PI / 180), sphereSize);
            }
            return new List<GraphicsPath>();
        }

        public override void MoveTo(PointF sp)
        {
            // Maps the screen point into the speaker's frame: first shift y by -Z, then rotate
            // by -dvvk, inverting the placement used for drawing.
            Matrix mat = new Matrix();
            mat.Rotate(-(float)Start.Vertical.Degrees);
            mat.Translate(0, -(float)End.Z);
            PointF[] pts = new[] { sp };
            mat.TransformPoints(pts);
            sp = pts[0];

            // Stays -1 unless some outline polygon contains the point, and every polygon is tested
            // even after a hit.
            int inside = -1;
            List<GraphicsPath> pnots = MeshPathBuilder.BuildOutlinePaths(
                this.SystemItem.SystemData.Content.ArrayTypes.Find(this.Title).Mesh);

            for (int i = 0; i < pnots.Count; i++)
            {
                if (GeometryMath.IsPointInPolygon(sp, pnots[i].PathPoints))
                {
                    inside = 0;
                }
            }
            // On any change, including leaving, the holder gets source.Definition.Sample. It is cleared
            // only on a further move that stays outside.
            if (inside != hoverIndex)
            {
                hoverIndex = inside;
                valueHolder.Assign((source.Definition.Sample));
            }
            else if (inside < 0)
            {
                hoverIndex = -1;
                valueHolder.Clear();
            }
        }

        /// <summary>
        /// Runs a sound-map export with no preset, using the minimum metric, this source's label
        /// and a spectrum adjuster over the engine source.
        /// </summary>
        public override void ApplyStyle(GlobalNetwork network)
        {
            SoundMapExporter exporter = new SoundMapExporter(
                network,
                soundProject,
                engine.Definition,
                Optional<Preset>.None(),
                metrics.Minimum,
                Label,
                new NullSpectrumAdjuster(this.source),
                fileDialogFactory,
                dialogService);
            exporter.Export();
        }

        /// <summary>
        /// Delegates to SystemGeometry for this item's component points.
        /// </summary>
        public override IEnumerable<EventRunner.Point3D> GetKeys()
        {
            return SystemGeometry.GetComponentPoints(this);
        }

        public override s4ob.ObjectExtent Extent { get { return source.Parameters; } }

        /// <summary>
        /// Set to true by AddPluginData; nothing in this class clears it.
        /// </summary>
        public bool Modified
        {
            get;
            private set;
        }


        public void AddPluginData(string key, IPersistentData data)
        {
            pluginData.Add(key, data);
            Modified = true;
        }

        /// <summary>
        /// This source offers no drag handle.
        /// </summary>
        public DraggableHandle GetEditor()
        {

            return null;

        }

        /// <summary>
        /// Does nothing until both the engine and a compiled model exist. It writes the
        /// configuration as UTF-8 bytes and then applies three records to the engine source in one
        /// Apply call: configuration, position and orientation.
        /// </summary>
        private void SyncToEngine()

        {
            if (engine == null || compiledProject == null) return;

            // This lock prevents other threads (e.g. Renderer) from reading an incomplete copy of the DEF data during async export
            sourceLock.EnterWriteLock();

            try
            {
                MemoryStream outStream = new MemoryStream();
                StreamWriter writer = new StreamWriter(outStream, Encoding.UTF8);
                ConfigurationWriter.Write(writer, engine.Definition, compiledProject.Setup.Configuration);
                writer.Flush();
                byte[] defFileCopy = outStream.ToArray();
                outStream.Flush();
                List<Record> pvals = new List<Record>();
                pvals.Add(source.Definition.WithConfiguration(defFileCopy));
                // Uses the same axis swap as CompileProject, (x, y, z) becoming (y, -x, z); End
                // (1, 2, 3) is sent as (2, -1, 3).
                pvals.Add(source.Definition.WithPosition(new s3.Point3D(End.Y, -End.X, End.Z)));
                pvals.Add(source.Definition.WithOrientation(new s3.Vector3(Start.Horizontal.Radians, Start.Vertical.Radians, Start.Rotation.Radians)));
                source.Parameters.Apply(pvals);
            }
            finally
            {
                sourceLock.ExitWriteLock();
            }
        }

        /// <summary>
        /// Makes the input key name an existing connection of the box type, falling back to the
        /// first connection or to "" when there is none. It then pads the filter keys with "" or
        /// trims them from the end to that connection's slot count. Any filter key that is not
        /// among its library entry's parameters falls back to the first parameter name or "".
        /// </summary>
        private void ValidateKeys()
        {
            ArrayTypeDefinition box = SystemItem.SystemData.Content.ArrayTypes.Find(boxTypeKey);
            bool keyFound = false;
            for (int i = 0; i < box.Connections.Count; i++)
            {
                if (inputConfigKey == box.Connections[i].Name)
                {
                    keyFound = true;
                }
            }
            if (!keyFound)
            {
                inputConfigKey = (box.Connections.Count == 0 ? "" : box.Connections[0].Name);
            }
            // Null when no connection matches, for example an empty key on a box with no
            // connections, which gives zero filters.
            NodeConnection BiF = box.Connections.Find(inputConfigKey);
            int filterCount = (BiF == null ? 0 : BiF.Slots.Count);

            while (filterDefKeys.Count > filterCount)
            {
                filterDefKeys.RemoveAt(filterDefKeys.Count - 1);
            }
            while (filterDefKeys.Count < filterCount)
            {
                filterDefKeys.Add("");
            }
            for (int i = 0; i < filterCount; i++)
            {
                string alt;
                string fdg;
                // Only the second part is used, to find the library entry; a slot whose entry is
                // not found keeps its key as it is.
                BiF.Slots[i].GetParts(out alt, out fdg);
                LibraryEntry fd = SystemItem.SystemData.Content.LibraryEntries.Find(fdg);
                if (fd != null)
                {
                    bool found = false;
                    for (int j = 0; j < fd.Parameters.Count; j++)
                    {
                        if (fd.Parameters[j].Name == filterDefKeys[i])
                        {
                            found = true;
                        }
                    }
                    if (!found)
                    {
                        filterDefKeys[i] = (fd.Parameters.Count > 0 ? fd.Parameters[0].Name : "");
                    }
                }
            }
        }

        /// <summary>
        /// Builds a new model between BeginUpdate and EndUpdate. It sets position and rotation, the
        /// element type with its input count, the validated input key, and a filter key for each
        /// named input of each slot.
        /// </summary>
        private ExportModel CompileProject()
        {
            ExportModel copy = new ExportModel();
            copy.Setup.BeginUpdate(this.SystemItem.SystemData);
            copy.Setup.Position = new s3.Point3D(End.Y, -End.X, End.Z);
            copy.Setup.Position.Rotate(Start.Horizontal.Radians, Start.Vertical.Radians, Start.Rotation.Radians);

            //store noinput numfilters
            int noinputNumFilters = this.SystemItem.SystemData.Content.ArrayTypes.Find(boxTypeKey).Inputs.Count;
            copy.Setup.Configuration.Elements[0].SetType(boxTypeKey, noinputNumFilters);

            ValidateKeys();
            copy.Setup.Configuration.Elements[0].ConfigurationName = inputConfigKey;

            ArrayTypeDefinition box = SystemItem.SystemData.Content.ArrayTypes.Find(boxTypeKey);
            NodeConnection BiF = box.Connections.Find(inputConfigKey);
            int filterCount = (BiF == null ? 0 : BiF.Slots.Count);
            for (int i = 0; i < filterCount; i++)
            {
                foreach (string fdid in BiF.Slots[i].GetInputNames())
                {
                    int fdIndex = -1;
                    // When several inputs share the name, the last one wins; with no match, -1 is
                    // passed to SetFilter as it stands.
                    for (int j = 0; j < box.Inputs.Count; j++)
                    {
                        if (box.Inputs[j].Name == fdid) fdIndex = j;
                    }
                    // Every input name listed by slot i receives that slot's filter key.
                    copy.Setup.Configuration.Elements[0].SetFilter(fdIndex, filterDefKeys[i]);
                }

            }

            //read current env data
            copy.Setup.EndUpdate(this.SystemItem.SystemData);
            copy.Finish();
            return copy;
        }
    }
}
