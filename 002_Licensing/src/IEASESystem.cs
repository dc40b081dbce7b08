/*
 * Declares the contracts for editing sound sources, patch tracks, voices, meters and projects:
 * interfaces, delegates and enums with no method bodies, plus one static class of key strings.
 * Factory interfaces create handles, collections and sessions. Collection-style interfaces pair a
 * current snapshot property with batched added and removed events. Many change notifications are
 * parameterless Action events, so a subscriber reads the new state back from the matching
 * properties. Persistence goes through an IValueStore plus a string key, with SystemDefinitionKeys
 * supplying key templates. Nothing here holds state or runs code, so call order and behaviour come
 * from the implementing classes.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Licensing
{
    /// <summary>
    /// Configure takes one spectrum and, separately, the two arrays spectra and weights; the
    /// signature does not tie the lengths of those two arrays together. GetStartIndex and
    /// GetEndIndex each take the same Input, so a caller asks for the two bounds of one request in
    /// two calls.
    /// </summary>
    public interface IAudioProject : s4sin.IProcessor, s4lo.IPersistable, s4lo.IColorDescribable, s4lo.IColorPersistable, s4lo.IColorWriter { event System.Action ProjectChanged; void Attach(s4sogll.Channel channel); void Configure(s4sin.Input request, EventRunner.Point3D[] points, s4si.TransferFunction spectrum, s3.AirMedium interval, bool enabled, s4si.TransferFunction[] spectra, double[] weights); int GetStartIndex(s4sin.Input request); int GetEndIndex(s4sin.Input request); }

    /// <summary>
    /// All five delegates use the sender-plus-argument shape. ItemFilterHandler is the only one
    /// returning bool, so a subscriber can accept or reject an item. If several handlers are
    /// combined into one multicast delegate, invoking it returns only the last handler's result.
    /// </summary>
    internal delegate void ValueChangedHandler(object sender, FlagAndTarget e); internal delegate void ItemSelectedHandler(object sender, AudienceAreaChangedEventArgs2 e); internal delegate bool ItemFilterHandler(object sender, ItemWrapper item); internal delegate void ItemAddedHandler(object sender, AudienceZoneChangedEventArgs2 e); internal delegate void ItemRemovedHandler(object sender, EdgeList e);

    /// <summary>
    /// Grid appearance of a view, as stored in ShowGridTop/ShowGridSide (0, 1 or 4): Center shows
    /// no grid, Left2 both line sets, Top only horizontal and Bottom only vertical lines, Right2
    /// the lines and the grid points. Values run from 0 to 4.
    /// </summary>
    public enum ChannelMode : int { Center = 0, Left2 = 1, Top = 2, Bottom = 3, Right2 = 4, }

    /// <summary>
    /// The argument type is ProjectChangedEventArgs, not the FlagAndTarget or other argument types
    /// used by the delegates above.
    /// </summary>
    internal delegate void ItemChangedHandler(object sender, ProjectChangedEventArgs e);

    /// <summary>
    /// Values are fixed at 0 to 3. Casting any other int to this enum still compiles and yields a
    /// value with no name, so a switch over it needs a default branch.
    /// </summary>
    internal enum TextAlignment : int { Start = 0, Middle = 1, End = 2, Justify = 3, }

    /// <summary>
    /// The returned scope is IDisposable, so the code that calls CreateScope holds the scope and is
    /// the one to dispose it.
    /// </summary>
    internal interface ISessionSource
    {
        IConnectionScope CreateScope(IGroupNode2 node);
    }

    /// <summary>
    /// Each end of a connection has a typed identity (Source as an ObjectId, Target as a Point2D)
    /// and an untyped object payload. Readers of SourceData and TargetData must cast them.
    /// </summary>
    internal interface IConnectionEntry
    {
        EventRunner.ObjectId Source { get; }
        EventRunner.Point2D Target { get; }
        object SourceData { get; }
        object TargetData { get; }
        /// <summary>
        /// Carries no arguments, so a handler that needs to know which entry went away must have
        /// captured the entry when it subscribed.
        /// </summary>
        event Action Disconnected;
    }

    /// <summary>
    /// Connections gives the current set. The two events deliver changes in batches as IEnumerable,
    /// so entries present before a listener subscribed are seen only by reading Connections.
    /// </summary>
    internal interface IConnectionScope : IDisposable
    {
        IEnumerable<IConnectionEntry> Connections { get; }
        event Action<IEnumerable<IConnectionEntry>> ConnectionsAdded;
        event Action<IEnumerable<IConnectionEntry>> ConnectionsRemoved;
    }

    internal interface IRenderableFactory
    {
        IRenderable CreateRenderable();
    }

    /// <summary>
    /// Takes two frame sources, where IVoiceFactory takes one. Both return the same IVoiceHandle
    /// type, so callers handle either result the same way.
    /// </summary>
    internal interface IRenderFactory
    {
        IVoiceHandle CreateRender(Paths.IScene scene, IFrameSource first, IFrameSource second);
    }

    /// <summary>
    /// Disposable, so the receiver of a handle from CreateRender or CreateVoice is responsible for
    /// disposing it. Stopped passes no arguments.
    /// </summary>
    internal interface IVoiceHandle : ITaggable, IDisposable
    {
        Paths.PathGeometry Origin { get; }
        double Pitch { get; }
        double Gain { get; }
        event Action Stopped;
    }

    internal interface ILayoutMetrics
    {
        double Width { get; }
        double Height { get; }
        Paths.PathGeometry Anchor { get; }
    }

    internal interface ILayoutProvider
    {
        /// <summary>
        /// Takes a horizontal and a vertical Interval plus the paths to fit, and returns width,
        /// height and an anchor geometry together in one ILayoutMetrics.
        /// </summary>
        ILayoutMetrics MeasureLayout(Paths.Interval horizontal, Paths.Interval vertical, ICollection<PointPath> paths);
    }

    internal interface IVoiceFactory
    {
        IVoiceHandle CreateVoice(Paths.IScene scene, IFrameSource frame);
    }

    /// <summary>
    /// Same snapshot-plus-batched-events shape as IConnectionScope: Voices holds what already
    /// exists, and VoicesAdded and VoicesRemoved report later changes as groups.
    /// </summary>
    internal interface IVoiceCollection : IDisposable
    {
        IEnumerable<IVoiceHandle> Voices { get; }
        event Action<IEnumerable<IVoiceHandle>> VoicesAdded;
        event Action<IEnumerable<IVoiceHandle>> VoicesRemoved;
    }

    internal interface IVoiceCollectionFactory
    {
        IVoiceCollection CreateVoiceCollection(IPanelModel panel);
    }

    /// <summary>
    /// MoveBy takes relative offsets on three axes, not an absolute position.
    /// </summary>
    internal interface IInteractiveItem
    {
        ICanvasItem Display { get; }
        DraggableHandle Style { get; }
        void MoveBy(double dx, double dy, double dz);
        /// <summary>
        /// GetCursor receives the pointer position and whether a button is pressed, so the cursor
        /// returned can differ between hovering and dragging at the same point.
        /// </summary>
        Cursor GetCursor(double x, double y, double z, bool pressed);
    }

    internal interface IPointerSource
    {
        event ClickHandler Clicked;
    }

    /// <summary>
    /// ClickHandler is the event type used by IPointerSource.Clicked and by
    /// ISoundSourceItem.Clicked.
    /// </summary>
    internal delegate void ClickHandler(object sender, SourcePartition e);

    /// <summary>
    /// DragHandler is used by ISoundSourceItem.Moved.
    /// </summary>
    internal delegate void DragHandler(object sender, ZoneChangeEventArgs e);

    /// <summary>
    /// Ten settable bool properties and ten parameterless events. Because the events pass no value,
    /// a handler reads the property it cares about after the event fires.
    /// </summary>
    internal interface IFeatureFlags
    {
        bool SnapToGrid { get; set; }
        bool ShowGrid { get; set; }
        bool LockPosition { get; set; }
        bool AutoPlay { get; set; }
        bool Looping { get; set; }
        bool Muted { get; set; }
        bool Soloed { get; set; }
        bool Visible { get; set; }
        bool Selectable { get; set; }
        bool Expanded { get; set; }
        event Action SnapChanged;
        event Action GridChanged;
        event Action PositionLocked;
        event Action PlaybackChanged;
        event Action LoopChanged;
        event Action MuteChanged;
        event Action SoloChanged;
        event Action VisibilityChanged;
        event Action SelectionChanged;
        event Action ExpandChanged;
    }

    internal interface IFeatureFactory
    {
        IFeatureFlags CreateFeatures(IEditableItem item);
    }

    /// <summary>
    /// Disposable, with a Released event. A holder can learn the resource is gone without having
    /// disposed it itself.
    /// </summary>
    internal interface INamedResource : IDisposable
    {
        string Name { get; }
        string Path { get; }
        event Action Released;
    }

    internal interface INamedResourceFactory
    {
        INamedResource OpenResource(IEditableItem item);
    }

    internal interface ILookupService
    {
        IStreamMapper Lookup(IEditableItem item, IGroupNode2 node);
    }

    internal interface IUiProvider
    {
        s4synui.IFlagFilter GetUi();
    }

    internal interface IConfigProvider
    {
        ISelectionTracker GetConfig(IDocumentModel model);
    }

    internal interface IConfigLoader
    {
        ISelectionTracker LoadConfig(IEditableDocument document);
    }

    internal interface IModelSource
    {
        IEditable GetModel();
    }

    public interface IRefreshable3
    {
        void Refresh();
    }

    public interface IRefreshFactory
    {
        /// <summary>
        /// Takes the value store plus a key and a name, so the refreshable object knows where in
        /// the store its data sits.
        /// </summary>
        IRefreshable3 CreateRefreshable(Persistence2.IValueStore store, string key, string name);
    }

    internal interface IValueBinder
    {
        void BindValue(ISoundSourceItem target, ISoundSourceItem source, object value);
    }

    /// <summary>
    /// Key templates for entries in a value store. {0} is the index of a system definition and {1}
    /// the index of an additional file within it. For example,
    /// string.Format(SystemDefinitionAdditionalFilenameKeyFormat, 2, 0) gives
    /// "Enclosures.SystemDefinition[2].AdditionalFile[0].Filename".
    /// </summary>
    internal static class SystemDefinitionKeys
    {
        /// <summary>
        /// Unlike the templates below it takes no index; it names a single count entry for all
        /// definitions.
        /// </summary>
        public const string SystemDefinitionCountKey = "Enclosures.SystemDefinitionCount";
        public const string SystemDefinitionKeyFormat = "Enclosures.SystemDefinition[{0}]";
        public const string SystemDefinitionDataKeyFormat = "Enclosures.SystemDefinition[{0}].Data";
        public const string SystemDefinitionMd5KeyFormat = "Enclosures.SystemDefinition[{0}].MD5";
        public const string SystemDefinitionFilenameKeyFormat = "Enclosures.SystemDefinition[{0}].Filename";
        public const string SystemDefinitionFilesizeKeyFormat = "Enclosures.SystemDefinition[{0}].Filesize";
        public const string SystemDefinitionDatabaseIdKeyFormat = "Enclosures.SystemDefinition[{0}].DatabaseId";
        public const string SystemDefinitionInstallationDataKeyFormat = "Enclosures.SystemDefinition[{0}].InstallationData";
        /// <summary>
        /// A per-definition count that needs only {0}. The two templates after it use {1} as well,
        /// and string.Format throws FormatException if given only one argument for them.
        /// </summary>
        public const string SystemDefinitionAdditionalFileCountKeyFormat = "Enclosures.SystemDefinition[{0}].AdditionalFileCount";
        public const string SystemDefinitionAdditionalFilenameKeyFormat = "Enclosures.SystemDefinition[{0}].AdditionalFile[{1}].Filename";
        public const string SystemDefinitionAdditionalFileDataKeyFormat = "Enclosures.SystemDefinition[{0}].AdditionalFile[{1}].Data";
        /// <summary>
        /// Indexed by sound source under the Project.SoundSourcesManager path, not by system
        /// definition. The count of those sources is under SoundSourceCountKey.
        /// </summary>
        public const string SoundSourceDatabaseIdKeyFormat = "Project.SoundSourcesManager.SoundSource[{0}].SystemDefinitionDatabaseId";
        public const string DatabaseIdKey = "SystemDefinitionDatabaseId";
        /// <summary>
        /// Contains no {0} placeholder, so passing it to string.Format returns it unchanged.
        /// </summary>
        public const string AssemblyNameFormat = "__BASENAME__.dll";
        public const string SoundSourceCountKey = "Project.SoundSourcesManager.Count";
    }

    internal interface IShutdownable
    {
        void Shutdown();
    }

    internal interface IShutdownFactory
    {
        /// <summary>
        /// Takes two panels and a flag set together.
        /// </summary>
        IShutdownable CreateShutdown(IPanelModel first, IPanelModel second, IFlagSet flags);
    }

    public interface IMessageSink2
    {
        void Post(EventRunner.Point3D point);
    }

    internal interface IMessageSinkFactory
    {
        /// <summary>
        /// The sink is built for one panel and one constraint. IMessageSink2 itself exposes only
        /// Post, which takes a single Point3D.
        /// </summary>
        IMessageSink2 CreateMessageSink(IPanelModel panel, CompositeConstraint constraint);
    }

    internal interface IMessageRouter
    {
        /// <summary>
        /// The router receives the factories for display info and delta appliers as arguments, so
        /// it can build both per panel while choosing which sink to return.
        /// </summary>
        IMessageSink2 Route(IPanelModel panel, IObservableSeries<IPanelModel> series, IDisplayInfoFactory displayInfoFactory, IDeltaApplierFactory deltaApplierFactory);
    }

    internal interface IPlaybackControl2
    {
        void Play();
        void Stop();
    }

    internal interface IStateQuery
    {
        /// <summary>
        /// Both queries are asked per panel, so one IStateQuery can answer for several panels.
        /// </summary>
        bool IsActive(IPanelModel panel);
        bool CanStart(IPanelModel panel);
    }

    /// <summary>
    /// Two separate methods carry the direction, each taking a double delta. IDeltaApplierFactory
    /// creates one applier per panel.
    /// </summary>
    internal interface IDeltaApplier
    {
        void ApplyIncrease(double delta);
        void ApplyDecrease(double delta);
    }

    internal interface IDeltaApplierFactory
    {
        IDeltaApplier CreateDeltaApplier(IPanelModel panel);
    }

    internal interface ISessionController
    {
        void OpenSession(IGroupNode2 node);
        void CloseSession(IEditableItem item);
    }

    internal interface IFilterResolver
    {
        /// <summary>
        /// Resolves a Preset in two ways: from a license and a name, or from a patch track and a
        /// license. The argument order differs between the two.
        /// </summary>
        eaba.Preset ResolveFilter(eaba.License license, string name);
        eaba.Preset ResolveTarget(IPatchTrack track, eaba.License license);
    }

    /// <summary>
    /// Tag is untyped and read-only here. Entries is an IList, so the interface does not prevent
    /// callers from changing the routing list.
    /// </summary>
    internal interface IPlaybackHandle
    {
        object Tag { get; }
        event Action Finished;
        IList<IRoutingEntry> Entries { get; }
    }

    internal interface IPlaybackHandleFactory
    {
        IPlaybackHandle CreatePlaybackHandle(s4sogll.Channel channel);
    }

    /// <summary>
    /// Each entry links one Input to one OutputSlot, with separate int Index and Channel values.
    /// </summary>
    internal interface IRoutingEntry
    {
        int Index { get; }
        int Channel { get; }
        s4sin.Input Source { get; }
        s4sogll.OutputSlot Destination { get; }
    }

    /// <summary>
    /// Repeats several bases that ISoundSourceItem already brings, such as IDisposable and
    /// ICanvasItem. C# allows this and it adds no members. Tags can be replaced whole through its
    /// setter or changed one entry at a time through SetTag.
    /// </summary>
    internal interface IEditableDocument : ISoundSourceItem, IDisposable, ICanvasItem, IInteractiveItem, ISourceGroup, ITaggable, IPersistable
    {
        string Title { get; set; }
        string Description { get; set; }
        List<string> Tags { get; set; }
        void SetTag(int index, string value);
        void LoadFrom(Persistence2.IValueStore store, string key);
    }

    /// <summary>
    /// TItem must implement ISoundSourceItem and TSystem must derive from SystemItemBase, so Build
    /// only accepts such types. Parent has the same generic type, so builders can be linked into a
    /// chain.
    /// </summary>
    internal interface IBuilder<TItem, TSystem, TContext> where TItem : ISoundSourceItem where TSystem : SystemItemBase
    {
        TItem Build(TSystem system, TContext context, IMetrics metrics, s4sin.SignalBuffer settings, s4sin.SignalBuffer defaults, GlobalNetwork network, IValueHolder3 value);
        IBuilder<TItem, TSystem, TContext> Parent { get; set; }
    }

    /// <summary>
    /// Values start at 1. default(LoopMode), such as an uninitialised field, is 0, which has no
    /// name here.
    /// </summary>
    public enum LoopMode : int { Once = 1, Repeat = 2, PingPong = 3, Hold = 4, }

    internal interface ISoundProjectFactory
    {
        IAudioProject CreateProject(s4sogll.Channel channel);
    }

    /// <summary>
    /// A single item exposes geometry, playback state, selection, persistence hooks and lifecycle
    /// calls. Many events report changes: Changed3, Moved, Updated, PropertyChanged, Clicked and
    /// Disposed, plus Changed inherited from ISourceGroup.
    /// </summary>
    internal interface ISoundSourceItem : IDisposable, ICanvasItem, IInteractiveItem, ISourceGroup, ITaggable
    {
        s4sogll.TimedSample Origin { get; }
        bool IsMuted { get; }
        bool IsSolo { get; }
        PolygonHandle Envelope { get; }
        TransportState Mode { get; }
        double Volume { get; }
        double Pan { get; }
        bool IsLooping { get; }
        double Pitch { get; }
        ArrayLayoutState Effects { get; }
        s4sogll.Channel Project { get; }
        BRASATRA.SoundSources.DllInterfaceTypes.IMouseHandles MouseHandles { get; }
        ScaleLimits Layer { get; }
        List<FilterCondition> Segments { get; }
        List<Tuple<string, Image>> Thumbnails { get; }
        bool IsSelected { get; }
        global::Geometry.HorVerRotation Start { get; set; }
        global::Geometry.Point3D End { get; set; }
        IStyleInfo Owner { get; set; }
        double Duration { get; }
        string Label2 { get; }
        s4sin.SignalBuffer Bounds { get; }
        ThreadSafeDoubleList Route { get; }
        s4ob.ObjectExtent Extent { get; }
        /// <summary>
        /// EditorBase appears in the base list of IProjectSession, which is an interface, so
        /// EditorBase must itself be an interface.
        /// </summary>
        EditorBase Target { get; set; }
        ISoundProject Session { get; }
        event Action<object, ProjectChangeNotice> Changed3;
        event DragHandler Moved;
        event EventHandler Updated;
        event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        event ClickHandler Clicked;
        void Reset();
        /// <summary>
        /// BuildPaths, BuildOutline and BuildFill all take the same scale and offset; only
        /// BuildPaths takes the outline flag. Each returns a new List of GraphicsPath.
        /// </summary>
        List<GraphicsPath> BuildPaths(double scale, double offset, bool outline);
        List<GraphicsPath> BuildOutline(double scale, double offset);
        List<GraphicsPath> BuildFill(double scale, double offset);
        void SetSegments(List<FilterCondition> segments);
        object Snapshot();
        void Activate();
        void Deactivate();
        IAudioProject Parent { get; }
        event Action Disposed;
        bool Contains(ISoundSourceItem item);
        void MoveTo(PointF location);
        void ApplyStyle(GlobalNetwork network);
        bool HitTest(PointF point);
        IEnumerable<GraphicsPath> GetOutlines(RectangleF area);
        List<GraphicsPath> GetPathsAt(double position);
        void OnProjectChanged(object sender, Option option, BRASATRA.Focus.Model.ProjectChangedStage stage);
        string ToString();
        void Refresh();
        void Validate();
        void Commit();
        IEnumerable<EventRunner.Point3D> GetKeys();
        double GetLength();
        /// <summary>
        /// Schedule accepts an Action rather than running it at once. When and on which thread it
        /// runs is up to the implementing class.
        /// </summary>
        void Schedule(Action action);
    }

    /// <summary>
    /// Adds editing operations to ISoundSourceItem: locking, renaming, undo and redo queries, and
    /// Insert of a Preset.
    /// </summary>
    internal interface IEditableSoundSource : ISoundSourceItem, IDisposable, ICanvasItem, IInteractiveItem, ISourceGroup, ITaggable
    {
        bool IsReadOnly { get; }
        IPatchTrack Track { get; set; }
        SystemView Kind { get; }
        IPatchTable Table { get; }
        List<bool> Flags { get; }
        global::Geometry.Angle2 Length { get; }
        s4sogll.LinearraySource SourceModel { get; }
        EventRunner.Optional<eaba.Preset> Sequence { get; }
        s4sogll.LinearrayBlock Clock { get; }
        void Rename(string name);
        void Lock();
        void Insert(eaba.Preset preset);
        void Unlock();
        List<GraphicsPath> GetPaths();
        bool CanUndo();
        bool CanRedo();
        /// <summary>
        /// The Direction enum defined below sets the pinpoint mode. The start and end ints give the
        /// range the change applies to.
        /// </summary>
        void ChangeRange(Direction direction, int start, int end);
        void LoadFrom(Persistence2.IValueStore store, string key);
        void Flush();
    }

    internal interface IItemResolver2
    {
        LinearArrayModel ResolveItem(SystemView view, IEditableSoundSource source);
    }

    internal delegate void ItemEventHandler(object sender, TargetState e);

    internal delegate void ItemDataHandler(object sender, IndexHolder e);

    /// <summary>
    /// Combines document model, editor, panel, key holder, string store and disposal contracts, and
    /// adds Load and Save, which use the same store-plus-key pair as the other persistence methods
    /// here.
    /// </summary>
    internal interface IProjectSession : IDocumentModel, EditorBase, IPanelModel, ITaggable, IKeyHolder, IDisposable, IStringStore
    {
        void Load(Persistence2.IValueStore store, string key);
        void Save(Persistence2.IValueStore store, string key);
    }

    public interface IDisplayInfo
    {
        Paths.BoundingBox3D Info { get; }
    }

    internal interface IDisplayInfoFactory
    {
        IDisplayInfo CreateDisplayInfo(IPanelModel panel);
    }

    /// <summary>
    /// Names are addressed by one index and labels by row and column. GetIndex turns a row and
    /// column into a single int, and GetCount takes an index.
    /// </summary>
    internal interface IIndexedStore
    {
        void SetName(int index, string name);
        string GetName(int index);
        int GetIndex(int row, int column);
        void SetLabel(int row, int column, string label);
        string GetLabel(int row, int column);
        int GetCount(int index);
    }

    internal interface IIndexedStoreFactory
    {
        IIndexedStore CreateStore(BoxArrayModel model);
    }

    internal interface IReferenceResolver
    {
        eaba.License ResolveReference(IMediaInfo info);
    }

    internal interface ISoundSourceFactory
    {
        /// <summary>
        /// The two methods take the same arguments, except that CreateSoundSourceWithoutStyle has
        /// no IValueHolder3 parameter.
        /// </summary>
        ISoundSourceItem CreateSoundSource(IMediaInfo info, IMetrics metrics, s4sin.SignalBuffer settings, s4sin.SignalBuffer defaults, GlobalNetwork network, IValueHolder3 value);
        ISoundSourceItem CreateSoundSourceWithoutStyle(IMediaInfo info, IMetrics metrics, s4sin.SignalBuffer settings, s4sin.SignalBuffer defaults, GlobalNetwork network);
    }

    internal interface ISoundSourceCreator
    {
        /// <summary>
        /// Returns the item and, through the out flag, reports separately whether creation
        /// happened. A caller must read both.
        /// </summary>
        ISoundSourceItem TryCreateSoundSource(IMediaInfo info, IMetrics metrics, s4sin.SignalBuffer settings, s4sin.SignalBuffer defaults, GlobalNetwork network, IValueHolder3 value, out bool created);
        ISoundSourceItem TryCreateSource(IMediaInfo info, IMetrics metrics, s4sin.SignalBuffer settings, s4sin.SignalBuffer defaults, GlobalNetwork network, out bool created);
    }

    public interface ISourceGroup : ITaggable
    {
        event Action Changed;
        IEnumerable<s4sin.Input> Sources { get; }
        /// <summary>
        /// AddSource returns a GeometryBatch. Sources lists the Inputs, and Count is a separate
        /// member.
        /// </summary>
        GeometryBatch AddSource(s4sin.Input request, IEnumerable<EventRunner.Point3D> points, s4si.SignalContext template, s3.AirMedium interval);
        int Count { get; }
    }

    internal interface ISourceGroupFactory
    {
        ISourceGroup CreateGroup(IPanelModel panel);
    }

    /// <summary>
    /// Nine Configure overloads each take a different service type, and C# picks one from the
    /// static type of the argument. A bare null argument therefore matches several of them and does
    /// not compile without a cast.
    /// </summary>
    internal interface IProjectController : Persistence2.IPersistable
    {
        bool IsDirty { get; set; }
        List<ISoundSourceItem> Items { get; }
        int Count { get; }
        List<GuidGroup> Layers { get; }
        bool IsLoaded { get; }
        ScaleLimits Mode { get; }
        bool IsEditing { get; }
        bool WasUpgraded { get; }
        event ItemEventHandler ItemAdded;
        event EventHandler Refreshed;
        event ItemDataHandler ItemRemoved;
        event Action<object, ProjectChangeNotice> ItemChanged;
        event Action<object, ProjectStageChangeArgs> ItemDataChanged;
        event EventHandler Closed;
        RectangleF GetBounds();
        /// <summary>
        /// The default null for session is compiled into each calling site, so callers that leave
        /// it out pass null.
        /// </summary>
        bool Contains(ISoundSourceItem item, IProjectSession session = null);
        void Clear();
        ISoundSourceItem FindItem(Guid id);
        void Move(double dx, double dy, double dz);
        void Commit();
        void ApplyStyle(s4sin.SignalBuffer settings, s4sin.SignalBuffer defaults, GlobalNetwork network);
        /// <summary>
        /// Three FindItem overloads and FindItemOrCreate take different inputs: a Guid alone, a
        /// store with key, or media info with metrics. The last three report through an out bool as
        /// well as the returned item.
        /// </summary>
        ISoundSourceItem FindItem(Persistence2.IValueStore store, IMediaInfo info, string key, IMetrics metrics, out bool created);
        ISoundSourceItem FindItem(IMediaInfo info, IMetrics metrics, out bool created);
        ISoundSourceItem FindItemOrCreate(IMediaInfo info, IMetrics metrics, out bool created);
        void Remove(ISoundSourceItem item);
        ScaleLimits GetMode(ISoundSourceItem item);
        IScanner GetState(EventRunner.ObjectId id);
        void SetScope(IMetrics metrics);
        double GetZoom();
        void Configure(ISoundSourceCreator creator);
        void Configure(s4gi.MessageBoxFactoryBase dialogService);
        void Configure(IQueryFactory queryFactory);
        void Configure(IModelBuilder modelBuilder);
        void Configure(IRecordReader recordReader);
        void Configure(IHandleFactoryE handleFactory);
        void Configure(IObservableSeries<IPanelModel> series);
        void Configure(IWorkItemSource workItemSource);
        void Configure(IPluginRegistry pluginRegistry);
        EditorBase GetTarget(ISoundSourceItem item);
        void Link(ISoundSourceItem item, IProjectSession session);
        void Link(ISoundSourceItem item, ISoundSourceItem other);
        IProjectSession OpenSession(BoxArrayModel model);
    }

    public interface ILabelled
    {
        string Label { get; }
        string Description { get; }
    }

    internal interface INamedGroup
    {
        string Name { get; }
        string Path { get; }
        IEnumerable<IGroupNode> Nodes { get; }
    }

    /// <summary>
    /// SelectionChanged passes the newly selected INamedGroup, unlike the argument-less events
    /// elsewhere. Selected is settable, so callers can change the selection directly.
    /// </summary>
    internal interface ISelectionTracker
    {
        IEnumerable<INamedGroup> Items { get; }
        INamedGroup Selected { get; set; }
        event Action<INamedGroup> SelectionChanged;
    }

    /// <summary>
    /// Children and Parent are ILabelled, not IGroupNode. Modified carries no arguments.
    /// </summary>
    public interface IGroupNode
    {
        string Name { get; }
        IEnumerable<ILabelled> Children { get; }
        ILabelled Parent { get; set; }
        event Action Modified;
    }

    internal interface IStringStore
    {
        string Value { get; set; }
        void SetString(int index, string value);
        string GetString(int index);
    }

    /// <summary>
    /// T must be a reference type implementing IChangeNotifier, the same constraint as IItemHolder.
    /// </summary>
    public interface IItemFactory2<T> where T : class, s4sin.IChangeNotifier
    {
        T CreateItem();
    }

    public interface IItemHolder<T> : IIndexer where T : class, s4sin.IChangeNotifier
    {
        s4sin.IProcessorList<T> Items { get; set; }
    }

    /// <summary>
    /// Current takes no index, so the item it returns depends on state the indexer keeps, which
    /// Seek sets by index.
    /// </summary>
    public interface IIndexer
    {
        s4sin.IChangeNotifier Current { get; }
        void Seek(int index);
    }

    internal interface ISessionFactory3
    {
        ISoundProject CreateSession(IAudioProject project, s4si.SignalContext template);
    }

    /// <summary>
    /// Ids are ulong throughout: Import returns one, and Remove and SetMode take one, and Names
    /// pairs each ulong with a string. Values can be set as a whole list or one index at a time.
    /// </summary>
    internal interface ISoundProject : s4lo.IPersistable, s4lo.IColorDescribable, s4lo.IColorPersistable, s4lo.IColorWriter, IDisposable
    {
        IList<s4si.TransferFunction> Items { get; }
        s4sin.IProcessorList<s4sin.ChangeableDelay> Layers { get; }
        s4sin.IProcessorList<s4sin.ChangeableFilter> OutputFilterProcessors { get; }
        s4gvm.FilterBank Timeline { get; }
        SoundSourceNetwork.FilterMode Mode { get; set; }
        IList<s4sin.IChangeNotifier> Sources { get; }
        IList<s4sin.IChangeNotifier> Selected { get; }
        IList<s4sin.IChangeNotifier> Groups { get; }
        IList<EventRunner.ObjectId> Keys { get; }
        s4sin.ChangeableGain Metadata { get; }
        SoundSourceMatrix Settings { get; }
        IAudioProject Parent { get; }
        IEnumerable<Tuple<ulong, string>> Names { get; }
        ulong Version { get; set; }
        event Action<SoundSourceNetwork.ChangeKind> Changed;
        s4sin.IProcessor GetRoot();
        void SetValues(IList<double> values);
        IList<double> GetValues();
        OptimizerSettings GetSettings();
        void SetMode(ulong id, SoundSourceNetwork.FilterMode mode);
        ulong Import(string name, IDictionary<EventRunner.ObjectId, s4si.TransferFunction> data, OptimizerSettings settings);
        void Remove(ulong id);
        void Apply(SoundSourceNetworkModel model);
        void Attach(s4sogll.Channel channel);
        double GetValue(int index);
        void SetValue(int index, double value);
    }

    public interface IGridMover
    {
        void MoveUp(int row, int column);
        void MoveDown(int row, int column);
    }

    /// <summary>
    /// Hidden and Locked are separate bits, so combining them gives 3. Enum.HasFlag(ViewFlags.None)
    /// returns true for any value, so test for None by comparing with None.
    /// </summary>
    [Flags]
    public enum ViewFlags : int { None = 0, Hidden = 1, Locked = 2, }

    /// <summary>
    /// Pinpoint mode of a line array, passed to ChangeRange and stored on a patch track: no
    /// pinpoint, aimed at one pinpoint, aimed between two, or manual aiming that shows the nearest
    /// pinpoint. The numeric values 0 to 3 are what any int conversion depends on.
    /// </summary>
    public enum Direction : int { None = 0, Single = 1, Dual = 2, Nearest = 3, }

    internal interface IAsyncRunner
    {
        /// <summary>
        /// Returns an IPatchSession object, not a Task, so callers cannot await it; the Action
        /// passed in is the other way back to the caller.
        /// </summary>
        IPatchSession RunAsync(IPatchEditor editor, Action callback, s4sogll.LinearrayBlock block);
    }

    internal interface IAsyncRunnerFactory
    {
        ElementCollection2 CreateRunner(Action callback, bool immediate, s4sogll.LinearrayBlock block);
    }

    internal interface IPatchTable
    {
        Dictionary<string, IPatchItem> Outputs { get; }
        Dictionary<string, IPatchSegment> Inputs { get; }
        IEnumerable<FilterCondition> Patches { get; }
        /// <summary>
        /// Connect takes name, source and target strings. IPatchResolver exposes Name, Source and
        /// Target properties of the same names. Outputs and Inputs are dictionaries keyed by
        /// string.
        /// </summary>
        IPatchResolver Connect(string name, string source, string target);
    }

    internal interface IPatchEditor
    {
        IPatchItem Output { get; set; }
        List<string> Path { get; set; }
        string Name { get; set; }
        double Level { get; set; }
        Guid Id { get; set; }
        global::Geometry.HorVerRotation Start { get; }
        global::Geometry.Point3D End { get; }
        global::Geometry.Point3D Anchor { get; }
        global::Geometry.Point3D Pivot { get; }
        event Action Loaded;
        event Action Saved;
        event Action Cleared;
        event Action Changed;
        SpeakerElement Snapshot();
        void Commit();
        /// <summary>
        /// Move takes a Point3D offset and a separate double amount.
        /// </summary>
        void Move(global::Geometry.Point3D offset, double amount);
    }

    internal interface IPatchItem
    {
        eaba.Mesh Kind { get; }
        global::Geometry.Point3D Start { get; }
        double Volume { get; }
        string Name { get; }
        string Label { get; }
        global::Geometry.Point3D End { get; }
        bool IsEnabled { get; }
        List<GraphicsPath> Outlines { get; }
        List<global::Geometry.Point3D> Points { get; }
        double Duration { get; }
    }

    internal interface IPatchResolver
    {
        Persistence2.LabeledValue[] Routes { get; }
        string Name { get; }
        string Source { get; }
        string Target { get; }
        /// <summary>
        /// Maps a double position to an int index.
        /// </summary>
        int GetIndex(double position);
    }

    internal interface IPatchSegment
    {
        eaba.Mesh Kind { get; }
        int Index { get; set; }
        int Count { get; set; }
        global::Geometry.Point3D Start { get; }
        bool IsVisible { get; }
        string Name { get; }
        string Label { get; }
        List<global::Geometry.Point3D> Points { get; }
        global::Geometry.Point3D End { get; }
        IEnumerable<GraphicsPath> Outlines { get; }
        List<global::Geometry.Point3D> Anchors { get; }
        double Length { get; }
    }

    /// <summary>
    /// The track owns segments, items and current-segment state, and saves and loads itself through
    /// the same store-plus-key pair as other persistable types.
    /// </summary>
    internal interface IPatchTrack
    {
        int Index { get; set; }
        IList<SpeakerElement> Items { get; }
        global::Geometry.Point3D Start { get; }
        List<IPatchMarker> Segments { get; }
        IPatchSegment Current { get; set; }
        bool IsLocked { get; set; }
        int Count { get; set; }
        IStatusSource3 Style { get; }
        Direction Direction { get; set; }
        int Channel { get; set; }
        string Name { get; }
        /// <summary>
        /// Changed is a get-only Action property, not an event: holders can invoke the delegate
        /// they read, but cannot subscribe with += or replace it through this interface.
        /// </summary>
        Action Changed { get; }
        int Level { get; set; }
        string Label { get; }
        SystemView Mode { get; set; }
        double Duration { get; }
        LinearArrayModel CreateItem(IEditableSoundSource source);
        void Merge(IPatchTrack track);
        double GetStart(int index);
        int GetIndex(global::Geometry.Angle2 angle);
        int GetChannel(string name);
        List<BoxShape> GetSegments(int index, bool includeHidden);
        Persistence2.LabeledValue[] GetPoints(int index);
        double GetLength();
        string GetLabel();
        bool CanEdit();
        bool CanMove();
        void Load(Persistence2.IValueStore store, string key);
        void Save(Persistence2.IValueStore store, string key);
        bool Contains(int index, IPatchItem item);
        /// <summary>
        /// The first Insert accepts any IEnumerable of items. The second takes an explicit index
        /// and an IList.
        /// </summary>
        void Insert(IPatchSegment segment, IEnumerable<IPatchItem> items);
        void Insert(IPatchSegment segment, int index, IList<IPatchItem> items);
        void Clear();
    }

    internal interface IPatchSession : IPlaybackState, IDisposable
    {
        /// <summary>
        /// Join takes another IPatchSession, and Leave takes none. The session is also IDisposable
        /// through its base list.
        /// </summary>
        void Join(IPatchSession session);
        void Leave();
    }

    internal interface IPatchMarker
    {
        Persistence2.LabeledValue Position { get; }
        int Index { get; set; }
        IPatchResolver Resolver { get; set; }
        /// <summary>
        /// Clone returns a new IPatchMarker, and Shift moves a marker by an offset. Index and
        /// Resolver stay settable.
        /// </summary>
        IPatchMarker Clone();
        void Shift(double offset);
    }

    internal interface IPlaybackState
    {
        bool IsPlaying { get; }
        bool IsPaused { get; }
        double Position { get; set; }
        string Name { get; }
        s4fgi.ISpeakerViewModel Clock { get; }
        event Action<BRASATRA.Focus.Model.SoundSources.Linearray.ElementProperty> ElementChanged;
    }

    internal interface IStatusSource3
    {
        IEnumerable<IPlaybackState> States { get; }
        bool IsActive { get; }
        int Code { get; }
        /// <summary>
        /// The status change carries ViewFlags, so a handler can see Hidden and Locked together in
        /// one value.
        /// </summary>
        event Action<ViewFlags> StatusChanged;
    }

    internal interface IQueryResolver
    {
        s4siso.ILevelCalculator Resolve(IRouteSource source);
    }

    /// <summary>
    /// Each entry groups metrics, a level result, a channel-group model and optimizer settings
    /// under one read-only object.
    /// </summary>
    internal interface ICacheEntry
    {
        IMetrics Key { get; }
        s4siso.ILevelResult Value { get; }
        s4siso.IChannelGroupModel Metadata { get; }
        OptimizerSettings Timestamp { get; }
    }

    internal interface ICacheEntryProvider
    {
        ICacheEntry GetEntry();
    }

    internal interface IMeasureProvider2
    {
        s4siso.ILevelMeasure Measure(ISoundSourceItem item, IMetrics metrics);
    }

    internal interface IMeasureFactory
    {
        s4siso.ILevelMeasure CreateMeasure(s4sin.IProcessor view, ISoundSourceItem item, IMetrics metrics);
    }

    internal interface ITemplateSource
    {
        IRouteSource GetTemplate(IBlockList blocks);
    }

    internal interface ITemplateResolver
    {
        IRouteSource Resolve(IRouteSource source);
    }

    internal interface ITemplateMerger
    {
        /// <summary>
        /// Merge combines a route source with a transfer-function resampler and a signal context,
        /// returning another IRouteSource.
        /// </summary>
        IRouteSource Merge(IRouteSource source, s4si.ITransferFunctionResampler filterSet, s4si.SignalContext template);
    }

    internal interface ILookupProvider
    {
        s4siso.ILevelCalculator GetLookup();
    }

    internal interface ISpanSource
    {
        IMetrics GetSpan();
    }

    internal interface IBlockList
    {
        IList<IBlockGroup> Blocks { get; }
    }

    internal interface IFilterOption
    {
        string Name { get; }
        string Label { get; }
        IList<s4si.TransferFunction> Values { get; }
    }

    internal interface IFilterOptionFactory
    {
        IFilterOption CreateOption(BRASATRA.Focus.GUI.Interfaces.BoxInputConfigPanel.IFilterDef definition);
    }

    internal interface IBlockFactory2
    {
        IBlockGroup CreateBlock(s4fgi.IFilterParameter definition);
    }

    internal interface IBlockListProvider
    {
        IBlockList GetBlockList(IStatusSource3 status);
    }

    internal interface IKeyProvider2
    {
        s4si.ITransferFunctionResampler GetKey();
    }

    internal interface IBlockGroup
    {
        IList<IFilterOption> Options { get; }
        int Index { get; set; }
    }

    internal interface IRouteFactory2
    {
        s4siso.ILevelRoute CreateRoute(ISoundSourceItem item, IMetrics metrics, EventRunner.ObjectId id);
    }

    internal interface IRouteSource
    {
        IList<s4si.TransferFunction> Routes { get; }
    }

    /// <summary>
    /// A route set is both a channel-group model and a work item, and also exposes its sound
    /// projects and metrics scope.
    /// </summary>
    internal interface IRouteSet : s4siso.IChannelGroupModel, Agents.IWorkItem
    {
        IList<ISoundProject> Sessions { get; }
        IMetrics Scope { get; }
    }

    /// <summary>
    /// Stopped is 0, so a default or zeroed TransportState reads as Stopped.
    /// </summary>
    public enum TransportState : int { Stopped = 0, Playing = 1, Paused = 2, }

    internal interface IEnableable
    {
        bool IsEnabled { get; set; }
        event Action EnabledChanged;
    }

    internal interface IPermissionCheck
    {
        bool CanRead(ISoundSourceItem item);
        bool CanWrite(ISoundSourceItem item);
        bool CanDelete(ISoundSourceItem item);
    }

    internal interface IKeyHolder
    {
        EventRunner.ObjectId Key { get; }
    }

    public interface IRangeProvider
    {
        IValueHolder3 Minimum { get; }
        IValueHolder3 Maximum { get; }
    }

    /// <summary>
    /// Extends IMeterSource, as does IGainHandle, so a controller and the handles it attaches both
    /// expose peak levels and meter events.
    /// </summary>
    internal interface IGainController : IMeterSource
    {
        void Attach(IGainHandle handle);
        void Detach(IGainHandle handle);
    }

    internal interface IGainFactory
    {
        IGainHandle CreateGain();
    }

    internal interface IMeterSource
    {
        /// <summary>
        /// Peaks are float, not double, unlike most levels in these interfaces.
        /// </summary>
        float PeakLeft { get; }
        float PeakRight { get; }
        event Action Clipped;
        event Action Overloaded;
        event Action Reset;
        event Action Started;
        event Action Stopped;
    }

    internal interface IDelayHandler
    {
        bool IsEnabled { get; set; }
        double Amount { get; set; }
        event Action<double> AmountChanged;
        event Action Reset;
    }

    internal interface IBoundsProvider2
    {
        double X { get; }
        double Y { get; }
        double Z { get; }
        event Action Changed;
    }

    internal interface IGridData
    {
        event Action Changed;
        ICollection<ICollection<EventRunner.Point2D>> Cells { get; }
    }

    public interface IRenderable
    {
        EventRunner.ObjectId Key { get; }
        Bitmap Image { get; }
        double Width { get; }
        double Height { get; }
        EventRunner.Point2D Foreground { get; }
        EventRunner.Point2D Background { get; }
        EventRunner.Point2D Border { get; }
        /// <summary>
        /// Draw receives foreground, background and border explicitly, alongside properties of the
        /// same names, so the values used for one call can differ from those properties.
        /// </summary>
        void Draw(Bitmap target, double x, double y, EventRunner.Point2D foreground, EventRunner.Point2D background, EventRunner.Point2D border);
        event Action Invalidated;
    }

    internal interface IPlacement
    {
        Paths.IScene Origin { get; }
        EventRunner.Point3D Offset { get; }
        IFrameSource Region { get; }
        double Scale { get; set; }
        void Apply();
        event Action Moved;
        void Reset();
    }

    internal interface IHitTester2
    {
        /// <summary>
        /// Uses the Try pattern: the bool result says whether the out renderable is meaningful.
        /// Missed is a separate event.
        /// </summary>
        bool TryHit(object target, out IRenderable renderable);
        event Action Missed;
    }

    internal interface IGainHandle : IMeterSource
    {
        void Increase();
        void Decrease();
        void Reset2();
        void SetLevel(float level);
        void SetPan(float pan);
    }

    internal interface IVoiceStatus : IDisposable
    {
        bool IsPlaying { get; }
        event Action PlayingChanged;
        bool IsPaused { get; }
        event Action PausedChanged;
        bool IsStopped { get; }
        event Action StoppedChanged;
        double Position { get; }
        double Duration { get; }
        event Action Started;
        event Action Ended;
    }

    public enum Severity2 : int { Low = 0, Medium = 1, High = 2, }

    /// <summary>
    /// Adds a pause flag with its change event on top of IValueHolder3.
    /// </summary>
    internal interface IPauseable : IValueHolder3
    {
        bool IsPaused { get; set; }
        event Action PausedChanged;
    }

    internal interface ICounter
    {
        int Count { get; set; }
        event Action CountChanged;
    }

    internal interface IStateHolder
    {
        PlaybackState2 State { get; }
        event Action StateChanged;
    }

    /// <summary>
    /// Shape, Steps, Attack and Release each have a change event. Loop has none, so a change to it
    /// is not announced through this interface.
    /// </summary>
    internal interface IEnvelopeParams
    {
        s4si.SampleRate Shape { get; set; }
        int Steps { get; set; }
        double Attack { get; set; }
        bool Loop { get; set; }
        double Release { get; set; }
        event Action ShapeChanged;
        event Action StepsChanged;
        event Action AttackChanged;
        event Action ReleaseChanged;
    }

    /// <summary>
    /// Besides the steady states it has transitional Starting, Pausing and Stopping values and an
    /// Error value. Stopped is 0, so a default value reads as Stopped.
    /// </summary>
    internal enum PlaybackState2 : int { Stopped = 0, Starting = 1, Playing = 2, Pausing = 3, Paused = 4, Stopping = 5, Error = 6, }
}
