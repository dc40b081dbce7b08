using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Text.RegularExpressions;
using System.Threading;
using BRASATRA.Focus.Model;

namespace Licensing
{
    /// <summary>
    /// Base of the sound sources placed on the canvas (loudspeaker, line array, box array, external
    /// plug-in source): the system it was made from (Owner), its place, name, project, network and
    /// events, on top of the canvas shape (ShapeBase).
    /// </summary>
    internal abstract class SoundSourceBase : ShapeBase, ISoundSourceItem
    {
        /// <summary>The source's signal network (its filter sets, gains and delays).</summary>
        protected ISoundProject soundProject;

        /// <summary>The calculation metrics (frequency grid, resolution) the source was made for.</summary>
        protected IMetrics metrics;

        /// <summary>The calculation and result settings of the source's inputs.</summary>
        protected s4sin.SignalBuffer settings;

        protected s4sin.SignalBuffer displaySettings;

        /// <summary>The loudspeaker project the source computes with.</summary>
        protected s4sogll.Channel soundSource;

        /// <summary>The processor that feeds the project into the network.</summary>
        protected IAudioProject processor;

        /// <summary>The project-wide network the source belongs to.</summary>
        protected GlobalNetwork network;

        /// <summary>The calculation session of the source (its result sizes).</summary>
        protected ISession editor;

        /// <summary>The source's scope in the project network (its delays, Route).</summary>
        protected IScope viewer;

        /// <summary>The source's settings as its network shapes them (Canvas), followed while the source is shown.</summary>
        protected SourceRenderer renderer;

        /// <summary>Guards the cached paths and the network against the calculation threads.</summary>
        protected readonly ReaderWriterLockSlim sourceLock = new ReaderWriterLockSlim(LockRecursionPolicy.SupportsRecursion);

        /// <summary>Guards the creation of the network (SetOrigin).</summary>
        protected readonly object networkSyncRoot = new object();

        /// <summary>Guards the drawing of the coverage boundary against a configuration change.</summary>
        protected readonly object syncRoot = new object();

        /// <summary>The paths of the last BuildPaths call and the offset and angle they were built for.</summary>
        protected List<GraphicsPath> cachedPaths;

        protected double cachedX;

        protected double cachedY;

        protected global::Geometry.Angle2 cachedAngle;

        /// <summary>Makes the transactions that copy settings between sources.</summary>
        protected readonly ITransactionFactory transactions;
        private readonly List<FilterCondition> segments = new List<FilterCondition>();
        private readonly ScaleLimits heightLimits = new ScaleLimits();
        private readonly ArrayLayoutState autoSplaySettings = new ArrayLayoutState();
        private IStyleInfo owner;
        private PolygonHandle envelope;
        private string label;
        private int changeCount;

        protected SoundSourceBase()
        {
        }

        protected SoundSourceBase(IStyleInfo owner, GlobalNetwork network, ITransactionFactory transactions)
        {
            this.owner = owner;
            this.network = network;
            this.transactions = transactions;
            label = owner?.Caption;
        }

        public event Action<object, ProjectChangeNotice> Changed3;
        public event DragHandler Moved;
        public event EventHandler Updated;
        public event PropertyChangedEventHandler PropertyChanged;
        public event ClickHandler Clicked;
        public event Action Disposed;
        public event Action Changed;

        /// <summary>The system (library entry, line array view ...) the source was made from.</summary>
        public virtual IStyleInfo Owner
        {
            get { return owner; }
            set { owner = value; OnPropertyChanged(nameof(Owner)); }
        }

        public virtual global::Geometry.HorVerRotation Start { get; set; } = new global::Geometry.HorVerRotation();

        public virtual global::Geometry.Point3D End { get; set; } = new global::Geometry.Point3D();

        /// <summary>The source's name; it starts as its system's caption (set without the override, which a plug-in source reads from its plug-in).</summary>
        public override string Label
        {
            get { return label; }
            set { label = value; }
        }

        /// <summary>The source's place in the top view: End's X and Y.</summary>
        public override double OriginX
        {
            get { return End.X; }
            set { End.X = value; }
        }

        public override double OriginY
        {
            get { return End.Y; }
            set { End.Y = value; }
        }

        /// <summary>The canvas reference point of the source is its place: Width and Height are End's X and Y, as OriginX and OriginY.</summary>
        public override double Width
        {
            get { return OriginX; }
            set { OriginX = value; }
        }

        public override double Height
        {
            get { return OriginY; }
            set { OriginY = value; }
        }

        /// <summary>The source's aim in the top view, so turning or mirroring the shape turns the source.</summary>
        public override global::Geometry.Angle2 Angle => Start.Horizontal;

        public EditorBase Target { get; set; }

        public object Tag => this;

        /// <summary>
        /// True while the label is the system's caption, alone or followed by a space and 1 to 5
        /// digits ("Array" or "Array 12", not "Array 123456" or "Array12"): such a label is replaced
        /// by a fresh unique one where the source is copied.
        /// </summary>
        public virtual bool IsSelected
        {
            get
            {
                string caption = Owner?.Caption ?? string.Empty;
                return Label == caption || (Label != null && Regex.IsMatch(Label, "^" + Regex.Escape(caption) + " [0-9]{1,5}$"));
            }
        }

        /// <summary>The loudspeaker project the source computes with.</summary>
        public virtual s4sogll.Channel Project => soundSource;

        /// <summary>The objects of the source's project (its elements, placements and definitions).</summary>
        public virtual s4ob.ObjectExtent Extent => Project?.Parameters;

        /// <summary>The first element of the source's project.</summary>
        public virtual s4sogll.TimedSample Origin => Extent?.GetCollection<s4sogll.TimedSample>().GetItems().FirstOrDefault();

        /// <summary>The source's signal network.</summary>
        public virtual ISoundProject Session => soundProject;

        /// <summary>The processor that feeds the source's project into its network.</summary>
        public virtual IAudioProject Parent => processor;

        /// <summary>
        /// The top edge of the source's side view outline at its current position: the top of the
        /// bounds of all paths that BuildPaths gives there.
        /// </summary>
        public virtual double Pitch
        {
            get
            {
                using (GraphicsPath all = new GraphicsPath())
                {
                    // The paths themselves stay: a box array gives its cached list here.
                    foreach (GraphicsPath path in BuildPaths(End.X, End.Y, false))
                    {
                        all.AddPath(path, false);
                    }
                    return all.GetBounds().Top;
                }
            }
        }

        /// <summary>The handles a plug-in source shows on the canvas; other sources have none.</summary>
        public virtual BRASATRA.SoundSources.DllInterfaceTypes.IMouseHandles MouseHandles => null;

        /// <summary>The rigging images (description, image) for the report; only a plug-in source has them.</summary>
        public virtual List<Tuple<string, Image>> Thumbnails => new List<Tuple<string, Image>>();

        /// <summary>Runs the action when the source is disposed (caches and registries let go of it then).</summary>
        public void Schedule(Action action)
        {
            Disposed += action;
        }

        /// <summary>The conditions (filter sets, patches) that hold for the source.</summary>
        public virtual List<FilterCondition> Segments => segments;

        public void SetSegments(List<FilterCondition> conditions)
        {
            segments.Clear();
            segments.AddRange(conditions);
        }

        /// <summary>Whether the source may be rolled; a rotation drag keeps roll only then (EditorViewModel).</summary>
        public virtual bool IsMuted => false;

        /// <summary>Whether the source may be tilted; otherwise pitch stays zero when it is rotated or copied.</summary>
        public virtual bool IsSolo => true;

        /// <summary>The rotation handle: it sits in the aim direction, GetLength away from the source (Anchor is the position handle).</summary>
        public virtual PolygonHandle Envelope
        {
            get
            {
                if (envelope == null)
                {
                    GetHandles();
                }
                return envelope;
            }
        }

        /// <summary>Playing while the system it was made from is active (its filters may be optimized and written), else Stopped.</summary>
        public virtual TransportState Mode => Owner != null && Owner.IsActive ? TransportState.Playing : TransportState.Stopped;

        /// <summary>The global filter as a project file keeps it: its binary block in base64.</summary>
        public static string FormatFilter(s3.FilterSpec filter)
        {
            var writer = new s3.BufferWriter();
            filter.Write(writer);
            return Convert.ToBase64String(writer.ToBytes());
        }

        /// <summary>
        /// The global filter that FormatFilter wrote; a project without one (empty text) gets a filter of no samples.
        /// </summary>
        public static s3.FilterSpec ParseFilter(string text)
        {
            var format = new s3.Waveform.SampleFormat(s3.Waveform.SampleType.Double);
            var filter = new s3.FilterSpec(s3.FilterSpec.PhaseMode.None, format, format, 0);
            if (text.Length > 0)
            {
                var reader = new s3.BufferWriter();
                reader.SetBuffer(Convert.FromBase64String(text));
                filter.Read(reader);
            }
            return filter;
        }

        /// <summary>Orders sound sources by their labels.</summary>
        public static int Compare(ISoundSourceItem first, ISoundSourceItem second)
        {
            return string.Compare(first.Label, second.Label, StringComparison.CurrentCulture);
        }

        /// <summary>
        /// The input voltage the source's settings need, from its calculation session's result
        /// (width); NaN while the source has no session (the status bar hides it then).
        /// </summary>
        public virtual double Volume => editor != null ? editor.Result.Width : double.NaN;

        /// <summary>The input voltage the source allows, from the session's result (height); NaN without a session.</summary>
        public virtual double Pan => editor != null ? editor.Result.Height : double.NaN;

        /// <summary>Whether the source's tilt is locked (a line array on a fixed rigging); a source's tilt is free unless its subclass locks it.</summary>
        public virtual bool IsLooping => false;

        /// <summary>The source's auto-splay settings (boxes, strategy, tilt mode, target areas).</summary>
        public virtual ArrayLayoutState Effects => autoSplaySettings;

        /// <summary>The source's height limits, edited in the height-limits dialog and copied with the source.</summary>
        public virtual ScaleLimits Layer => heightLimits;

        /// <summary>The weight of the source: its system's weight (shown in the rigging overlay).</summary>
        public virtual double Duration => Owner.Weight;

        /// <summary>The model code of the system, the token the permission check matches against the licence features.</summary>
        public virtual string Label2 => Owner?.ModelCode;

        /// <summary>The spectra at the source's inputs: its settings as its own network shapes them (the renderer's Canvas).</summary>
        public virtual s4sin.SignalBuffer Bounds => renderer.Canvas;

        /// <summary>The source's delays in the project network (its scope's values).</summary>
        public virtual ThreadSafeDoubleList Route => viewer?.Values;

        /// <summary>The inputs (drivers) of the source's processor.</summary>
        public virtual IEnumerable<s4sin.Input> Sources => Parent.InputPorts;

        /// <summary>
        /// How often the source has told its group of a change (OnProjectChanged): the calculation cache keys a
        /// source's results on it, as the group's geometry (its place, aim, splay) is no other input of the key.
        /// </summary>
        public virtual int Count => changeCount;

        /// <summary>Puts the source's elements back on their own configuration; a source without selectable configurations has none to put back.</summary>
        public virtual void Reset()
        {
        }

        /// <summary>
        /// The side view paths of the source's own, before a subclass adds its elements and turns
        /// them into place: the base draws nothing there, so the list starts empty.
        /// </summary>
        public virtual List<GraphicsPath> BuildPaths(double scale, double offset, bool outline)
        {
            return new List<GraphicsPath>();
        }

        /// <summary>The top view paths of the source's own: its marker (BuildPath) where it has one.</summary>
        public override List<GraphicsPath> BuildPaths(double x, double y, global::Geometry.Angle2 rotation)
        {
            List<GraphicsPath> paths = new List<GraphicsPath>();
            GraphicsPath marker = BuildPath();
            if (marker.PointCount > 0)
            {
                paths.Add(marker);
            }
            cachedX = x;
            cachedY = y;
            cachedAngle = rotation.Copy();
            return paths;
        }

        /// <summary>
        /// Unit square centred on the source position and turned by its aim, drawn only for
        /// multi-channel systems; otherwise the path is empty.
        /// </summary>
        public override GraphicsPath BuildPath()
        {
            GraphicsPath path = new GraphicsPath();
            if (Owner != null && Owner.IsMultiChannel)
            {
                path.AddRectangle(new RectangleF(-0.5f, -0.5f, 1, 1));
                Matrix transform = new Matrix();
                transform.Translate((float)End.X, (float)End.Y);
                transform.Rotate((float)Start.Horizontal.Degrees);
                path.Transform(transform);
            }
            return path;
        }
        public abstract List<GraphicsPath> BuildOutline(double scale, double offset);
        public abstract List<GraphicsPath> BuildFill(double scale, double offset);
        public abstract object Snapshot();

        /// <summary>Holds the source while its network is worked on (the filter optimizer's run): its renderer stops following, keeping its last values.</summary>
        public virtual void Activate()
        {
            renderer?.Hide();
        }

        /// <summary>Ends the hold: its renderer follows its settings and network again.</summary>
        public virtual void Deactivate()
        {
            renderer?.Show();
        }

        /// <summary>
        /// Takes over the settings every source shares from item (its height limits) and checks
        /// them again; subclasses copy their own settings around this call.
        /// </summary>
        public virtual bool Contains(ISoundSourceItem item)
        {
            if (item == null || item == this)
            {
                return false;
            }
            item.Layer.CopyTo(Layer);
            Validate();
            return true;
        }
        public abstract void MoveTo(PointF location);

        /// <summary>Exports the source's settings into network; only sources with a style to export override it.</summary>
        public virtual void ApplyStyle(GlobalNetwork network)
        {
            throw new NotSupportedException();
        }

        /// <summary>True where the point lies inside one of the source's top view outlines.</summary>
        public virtual bool HitTest(PointF point)
        {
            return BuildPaths(0, 0, new global::Geometry.Angle2(0)).Any(path => path.PointCount > 0 && path.IsVisible(point));
        }

        /// <summary>The source's top view outlines that reach into area.</summary>
        public virtual IEnumerable<GraphicsPath> GetOutlines(RectangleF area)
        {
            return BuildPaths(0, 0, new global::Geometry.Angle2(0)).Where(path => path.PointCount > 0 && path.GetBounds().IntersectsWith(area));
        }

        /// <summary>
        /// The two edges of the coverage angle (radians) in the side view, length long, from the
        /// source at its height, either side of its tilt.
        /// </summary>
        protected List<GraphicsPath> GetPathsAt(double angle, double length)
        {
            lock (syncRoot)
            {
                List<GraphicsPath> paths = new List<GraphicsPath>();
                double tilt = Start.Vertical.Radians;
                foreach (double edge in new[] { tilt - angle / 2, tilt + angle / 2 })
                {
                    GraphicsPath path = new GraphicsPath();
                    path.AddLine(0f, (float)End.Z, (float)(length * Math.Cos(edge)), (float)(End.Z + length * Math.Sin(edge)));
                    paths.Add(path);
                }
                return paths;
            }
        }
        public abstract List<GraphicsPath> GetPathsAt(double position);

        /// <summary>Drops the cached paths so the next drawing builds them anew, and tells the canvas.</summary>
        public virtual void Refresh()
        {
            cachedPaths = null;
            Updated?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Checks the source again (height limits, focus areas, client version): the Moved
        /// listeners add the conditions that hold, which become the source's Segments.
        /// </summary>
        public virtual void Validate()
        {
            ZoneChangeEventArgs args = new ZoneChangeEventArgs(this);
            OnMoved(args);
            SetSegments(args.position);
        }

        /// <summary>Records an undo checkpoint of the source's project; a source that keeps none of its own has nothing to commit.</summary>
        public virtual void Commit()
        {
        }
        public abstract IEnumerable<EventRunner.Point3D> GetKeys();

        /// <summary>
        /// The reach of the source in the top view: the largest distance from its position to a
        /// point of its outlines. The rotation handle sits that far out in the aim direction.
        /// </summary>
        public virtual double GetLength()
        {
            double length = 0;
            foreach (GraphicsPath path in BuildPaths(0, 0, new global::Geometry.Angle2(0)).Where(path => path.PointCount > 0))
            {
                foreach (PointF point in path.PathPoints)
                {
                    length = Math.Max(length, Math.Sqrt((point.X - End.X) * (point.X - End.X) + (point.Y - End.Y) * (point.Y - End.Y)));
                }
            }
            return length;
        }

        /// <summary>
        /// The position handle (Anchor) and the rotation handle (Envelope), made on first call
        /// and placed at the source and at GetLength out along its aim.
        /// </summary>
        public override List<DraggableHandle> GetHandles()
        {
            if (Anchor == null)
            {
                Anchor = new DraggableHandle(this, false);
                Anchor.Moved += OnDragged;
                Anchor.DragEnded += ApplyResize;
                envelope = new PolygonHandle(this, false);
                envelope.Moved += OnDragged;
                envelope.DragEnded += ApplyResize;
            }
            UpdateDirection();
            return new List<DraggableHandle> { Anchor, envelope };
        }

        /// <summary>Puts the handles back on the source: the anchor at its position, the rotation handle on its aim.</summary>
        protected void UpdateDirection()
        {
            if (Anchor == null)
            {
                return;
            }
            Anchor.X = End.X;
            Anchor.Y = End.Y;
            envelope.CenterX = End.X;
            envelope.CenterY = End.Y;
            double length = GetLength();
            envelope.X = End.X + length * Start.Horizontal.Cosine;
            envelope.Y = End.Y + length * Start.Horizontal.Sine;
        }

        /// <summary>The calculation session has new results (the input voltages): the canvas and the status bar read them again.</summary>
        protected void OnEditorChanged(object sender, EventArgs e)
        {
            Updated?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>A drag on the canvas from start to end moves the source (its anchor) to end.</summary>
        public override void ApplyDrag(PointF start, PointF end, PointConstraint constraint, bool snap)
        {
            GetHandles();
            OnDragged(Anchor, end.X, end.Y, snap, constraint, ProjectChangedStage.FinishedDragging);
        }

        /// <summary>A handle was let go at x, y: the last step of its drag.</summary>
        protected override void ApplyResize(object handle, double x, double y, bool snap, PointConstraint constraint)
        {
            OnDragged(handle, x, y, snap, constraint, ProjectChangedStage.FinishedDragging);
        }

        /// <summary>
        /// A handle of the source was dragged to posX, posY: the anchor moves the source there,
        /// the rotation handle aims it from its position at the handle (with the constraint's
        /// correction). Every step but the last is marked intermediate.
        /// </summary>
        protected virtual void OnDragged(object change, double posX, double posY, bool rotFixX, PointConstraint mode, ProjectChangedStage stage)
        {
            Option changeType = stage == ProjectChangedStage.FinishedDragging ? Option.None : Option.Intermediate;
            if (change == (object)Anchor)
            {
                End.X = posX;
                End.Y = posY;
                UpdateDirection();
                OnProjectChanged(Anchor.ResolveTag(), Option.PositionChanged | changeType, stage);
            }
            else if (change == (object)Envelope)
            {
                Start.Horizontal.Radians = Math.Atan2(posY - End.Y, posX - End.X);
                UpdateDirection();
                Start.Horizontal.Degrees += PointConstraint.MeasureVector(mode, new Persistence2.Segment[] {
                    new Persistence2.Segment(new PointF((float)End.X, (float)End.Y), new PointF((float)envelope.X, (float)envelope.Y))
                }, Alignment2.Right).Degrees;
                OnProjectChanged(Envelope.ResolveTag(), Option.AzimuthChanged | changeType, stage);
            }
        }

        /// <summary>
        /// The spectra the driver request gives at points (on the template's frequencies, through
        /// the air of interval) and their delays, from the source's processor, for a flat input spectrum.
        /// </summary>
        public virtual GeometryBatch AddSource(s4sin.Input request, IEnumerable<EventRunner.Point3D> points, s4si.SignalContext template, s3.AirMedium interval)
        {
            EventRunner.Point3D[] targets = points.ToArray();
            s4si.TransferFunction[] spectra = new s4si.TransferFunction[targets.Length];
            double[] delays = new double[targets.Length];
            Parent.Configure(request, targets, new s4si.TransferFunction(template, Enumerable.Repeat(System.Numerics.Complex.One, template.Count)), interval, false, spectra, delays);
            return new GeometryBatch(spectra, delays, true);
        }

        /// <summary>
        /// Builds the renderer from the source's network and settings; both must be set before. A change of the
        /// network's filters, filter sets or their mode is a change of the source (calculated again); the action
        /// that makes it (an optimizer run, a plugin's restore point) takes its one undo step.
        /// </summary>
        protected void Initialize()
        {
            renderer = new SourceRenderer(soundProject, settings);
            soundProject.Changed += kind => OnProjectChanged(this, Option.ConfigurationChanged, ProjectChangedStage.None);
        }

        /// <summary>
        /// Makes the source's network on the frequency grid template, once (under the lock), and
        /// tells the listeners of the new network.
        /// </summary>
        protected void SetOrigin(s4si.SignalContext template)
        {
            lock (networkSyncRoot)
            {
                if (soundProject == null)
                {
                    soundProject = new SoundSourceNetworkModel(processor, template);
                }
            }
            OnPropertyChanged("Network");
        }

        /// <summary>
        /// Tells the listeners that the source changed: the project (Changed3), the canvas
        /// (Changed2, Updated) and the source's group (Changed).
        /// </summary>
        public virtual void OnProjectChanged(object sender, Option option, ProjectChangedStage stage)
        {
            // The outlines are cached for the view's offset and angle only: they are built again where the source now stands.
            cachedPaths = null;
            Changed3?.Invoke(sender, new ProjectChangeNotice(sender, option, stage));
            RaiseChanged(sender, (int)option, stage);
            Updated?.Invoke(this, EventArgs.Empty);
            System.Threading.Interlocked.Increment(ref changeCount);
            Changed?.Invoke();
            // Which of its conditions hold may change with any change (a box more is more weight): its messages read them again.
            Clicked?.Invoke(this, new SourcePartition(Segments));
        }

        /// <summary>Reads what WriteState wrote: the source's name, place and aim; missing keys keep the current values.</summary>
        public override void ReadState(Persistence2.IValueStore store, string prefix)
        {
            base.ReadState(store, prefix);
            Label = store.GetValue(prefix + ".Label", Label);
            End.Load(store, prefix + ".Position");
            Start.Load(store, prefix + ".Orientation");
        }

        /// <summary>Writes the state every source has, its name, place and aim, under prefix; subclasses add their own.</summary>
        public override void WriteState(Persistence2.IValueStore store, string prefix)
        {
            base.WriteState(store, prefix);
            store.SetValue(prefix + ".Label", Label);
            End.Save(store, prefix + ".Position");
            Start.Save(store, prefix + ".Orientation");
        }

        /// <summary>
        /// Writes the source's network (filter sets, gains, delays, the active set) under
        /// prefix + ".Network"; LoadFrom reads it back.
        /// </summary>
        public void SaveNetworkState(Persistence2.IValueStore store, string prefix)
        {
            var packed = new s4lo.BinaryStore();
            Session.Save(packed, "Network", new s4lo.SaveState());
            store.SetValue(prefix + ".Network", packed.S4FileSaveToByteArray(true));
        }

        /// <summary>
        /// Reads into the source's network what SaveNetworkState wrote under key; a store without
        /// it leaves the network as it is.
        /// </summary>
        public void LoadFrom(Persistence2.IValueStore store, string key)
        {
            byte[] data = store.GetValue(key + ".Network", (byte[])null);
            if (data == null)
            {
                return;
            }
            var packed = new s4lo.BinaryStore();
            packed.S4FileLoadFromByteArray(data, true);
            Session.Load(packed, "Network", new s4lo.LoadState());
        }

        public virtual void Dispose()
        {
            Disposed?.Invoke();
            renderer?.Hide();
            editor?.Dispose();
            viewer?.Dispose();
        }

        public override string ToString()
        {
            return Label;
        }

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        protected void OnMoved(ZoneChangeEventArgs e)
        {
            Moved?.Invoke(this, e);
        }
    }
}
