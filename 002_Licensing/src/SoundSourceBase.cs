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

        protected SoundSourceBase()
        {
        }

        protected SoundSourceBase(IStyleInfo owner, GlobalNetwork network, ITransactionFactory transactions)
        {
            this.owner = owner;
            this.network = network;
            this.transactions = transactions;
            Label = owner?.Caption;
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

        public virtual global::Geometry.HorVerRotation Start { get; set; }

        public virtual global::Geometry.Point3D End { get; set; }

        public override string Label { get; set; }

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
                GraphicsPath all = new GraphicsPath();
                foreach (GraphicsPath path in BuildPaths(End.X, End.Y, false))
                {
                    all.AddPath(path, false);
                }
                return all.GetBounds().Top;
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

        public abstract PolygonHandle Envelope { get; }
        public abstract TransportState Mode { get; }
        public abstract double Volume { get; }
        public abstract double Pan { get; }
        public abstract bool IsLooping { get; }
        /// <summary>The source's auto-splay settings (boxes, strategy, tilt mode, target areas).</summary>
        public virtual ArrayLayoutState Effects => autoSplaySettings;

        /// <summary>The source's height limits, edited in the height-limits dialog and copied with the source.</summary>
        public virtual ScaleLimits Layer => heightLimits;

        public abstract double Duration { get; }
        public abstract string Label2 { get; }
        /// <summary>The calculation and result settings of the source's inputs (settings).</summary>
        public virtual s4sin.SignalBuffer Bounds => settings;

        public abstract ThreadSafeDoubleList Route { get; }
        public abstract IEnumerable<s4sin.ConnectionRequest> Sources { get; }
        public abstract int Count { get; }

        public abstract void Reset();
        public abstract List<GraphicsPath> BuildPaths(double scale, double offset, bool outline);
        public abstract List<GraphicsPath> BuildOutline(double scale, double offset);
        public abstract List<GraphicsPath> BuildFill(double scale, double offset);
        public abstract object Snapshot();
        public abstract void Activate();
        public abstract void Deactivate();
        public abstract bool Contains(ISoundSourceItem item);
        public abstract void MoveTo(PointF location);
        public abstract void ApplyStyle(GlobalNetwork network);
        public abstract bool HitTest(PointF point);
        public abstract IEnumerable<GraphicsPath> GetOutlines(RectangleF area);
        public abstract List<GraphicsPath> GetPathsAt(double position);
        public abstract void Refresh();
        public abstract void Validate();
        public abstract void Commit();
        public abstract IEnumerable<EventRunner.Point3D> GetKeys();
        public abstract double GetLength();

        /// <summary>A handle of the source (its anchor or a rotation handle) was dragged to posX, posY.</summary>
        protected abstract void OnDragged(object change, double posX, double posY, bool rotFixX, PointConstraint mode, ProjectChangedStage stage);
        public abstract GeometryBatch AddSource(s4sin.ConnectionRequest request, IEnumerable<EventRunner.Point3D> points, s4si.SignalContext template, s3.AirMedium interval);

        /// <summary>
        /// Tells the listeners that the source changed: the project (Changed3), the canvas
        /// (Changed2, Updated) and the source's group (Changed).
        /// </summary>
        public virtual void OnProjectChanged(object sender, Option option, ProjectChangedStage stage)
        {
            Changed3?.Invoke(sender, new ProjectChangeNotice(sender, option, stage));
            RaiseChanged(sender, (int)option, stage);
            Updated?.Invoke(this, EventArgs.Empty);
            Changed?.Invoke();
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

        protected void OnClicked(SourcePartition e)
        {
            Clicked?.Invoke(this, e);
        }
    }
}
