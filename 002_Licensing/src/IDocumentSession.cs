/*
 * Declares the contracts that connect the program's chart visuals, layout behaviors, sound-source
 * analysis, block caching and project model, along with the enums these contracts pass around.
 * Most of the interfaces are single-method factories, each turning one input such as a panel, a
 * node, an item or a snapshot into a visual, behavior, scope, session or store. No interface here
 * has a method body, so all behavior lives in the implementers and callers depend only on these
 * member lists. Many observable interfaces pair settable or read-only values with parameterless
 * System.Action events, so a listener re-reads the property after the event fires. Factories that
 * return IDisposable results give the receiver something to dispose once it is done with it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading;

namespace Licensing
{
    /// <summary>
    /// A connector visual that is an IBackground and an s4dtg.IChartElement at once and must be
    /// disposed; Connector exposes an IFrameEntry and is read-only, so a session stays tied to one
    /// entry for its lifetime.
    /// </summary>
    interface IDocumentSession : IBackground, s4dtg.IChartElement, System.IDisposable
    {
        IFrameEntry Connector { get; }
    }

    interface ISessionFactory2
    {
        /// <summary>
        /// Returns a sequence rather than a list, so an implementation written with yield return
        /// may build new sessions on every enumeration; each one is disposable, so a caller that
        /// enumerates twice may get separate instances to dispose.
        /// </summary>
        System.Collections.Generic.IEnumerable<IDocumentSession> CreateConnectorVisuals(
            IPanelModel panel, Paths.LayoutEngine layout, int index);
    }

    interface IBoundsProvider
    {
        Paths.ViewBounds Bounds { get; }
    }

    /// <summary>
    /// Each scale axis has its own setter and its own change event, so a listener interested only
    /// in X is not woken by Y changes; the events carry no value, so the handler reads ScaleX or
    /// ScaleY itself.
    /// </summary>
    interface IMotionInput
    {
        // Events
        event System.Action ScaleXChanged;
        event System.Action ScaleYChanged;

        // Properties
        double ScaleX { get; set; }
        double ScaleY { get; set; }
    }

    /// <summary>
    /// The in modifier makes this contravariant, so an IResolver2&lt;object&gt; can be passed
    /// wherever an IResolver2&lt;SomeItem&gt; is expected.
    /// </summary>
    interface IResolver2<in T> { IBackground CreateVisu(T item); }
    interface IItemQuery
    {
        System.Collections.Generic.IEnumerable<IBackground> CreateItems(IFrameSource source, int first, int second);
    }

    interface IHandleProvider
    {
        s4dtg.IChartElement CreateItem(IExecutableNode node);
    }

    /// <summary>
    /// The three values are read-only and share one StepChanged event, so a consumer refreshes
    /// ScaleFactor, StepCandidates and WidthFraction together after any step change.
    /// </summary>
    interface ISampleSource
    {
        // Events
        event System.Action StepChanged;

        // Properties
        double ScaleFactor { get; }
        System.Collections.Generic.IEnumerable<double> StepCandidates { get; }
        double WidthFraction { get; }
    }

    /// <summary>
    /// Enable and Disable take no arguments, so the caller chooses the on or off state and the
    /// interface does not report which state is current.
    /// </summary>
    interface IStepControl
    {
        // Methods
        void Enable();
        void Disable();
    }

    /// <summary>
    /// Each of the six properties has its own event, named after it, so listeners can react to one
    /// spacing or one bound. Nothing in the contract ties a RequiredMin to its RequiredMax, so what
    /// happens when a minimum exceeds its maximum is left to the implementation.
    /// </summary>
    interface IMeterValues
    {
        // Events
        event System.Action HorizontalSpacingChanged;
        event System.Action VerticalSpacingChanged;
        event System.Action HorizontalRequiredMinChanged;
        event System.Action HorizontalRequiredMaxChanged;
        event System.Action VerticalRequiredMinChanged;
        event System.Action VerticalRequiredMaxChanged;

        // Properties
        double VerticalSpacing { get; set; }
        double HorizontalSpacing { get; set; }
        int VerticalRequiredMin { get; set; }
        int VerticalRequiredMax { get; set; }
        int HorizontalRequiredMin { get; set; }
        int HorizontalRequiredMax { get; set; }
    }

    /// <summary>
    /// HeightChanged goes with CellHeight and WidthChanged with CellWidth; the event names drop the
    /// Cell prefix.
    /// </summary>
    interface IPositionPair
    {
        // Events
        event System.Action HeightChanged;
        event System.Action WidthChanged;

        // Properties
        double CellWidth { get; set; }
        double CellHeight { get; set; }
    }

    /// <summary>
    /// Both offsets are read-only here, so their changes originate in the implementer and reach
    /// others only through OffsetXChanged and OffsetYChanged.
    /// </summary>
    interface IRangeReporter
    {
        // Events
        event System.Action OffsetXChanged;
        event System.Action OffsetYChanged;

        // Properties
        double OffsetX { get; }
        double OffsetY { get; }
    }

    interface IGroupProvider
    {
        GridItemLayout CreateLayout();
    }

    /// <summary>
    /// The direction of a tick sequence's lines; Horizontal is the default value (0).
    /// </summary>
    enum ToggleMode2
    {
        Horizontal,
        Vertical,
    }

    interface IModeProvider
    {
        AxesLayer CreateLayer();
    }

    /// <summary>
    /// Adds a settable AngleRadians to the handle, background and chart-element contracts; the name
    /// states that the unit is radians, not degrees.
    /// </summary>
    interface IScalarItem : IExtendedHandle, IBackground, s4dtg.IChartElement, System.IDisposable
    {
        double AngleRadians { get; set; }
    }

    interface IItemFactory
    {
        IScalarItem Create(int index, double angle);
    }

    interface IItemLookup2
    {
        IBackground Create(EventRunner.Point2D point);
    }

    /// <summary>
    /// The two ends are separate setters, so moving a whole item takes two assignments, and a
    /// listener may observe the state between them.
    /// </summary>
    interface IPairedItem : IExtendedHandle, IBackground, s4dtg.IChartElement, System.IDisposable
    {
        EventRunner.Point2D StartPoint { get; set; }
        EventRunner.Point2D EndPoint { get; set; }
    }

    /// <summary>
    /// IRecordBuilder has the same inputs as IRecordFactory plus a leading IDelayHandler; the two
    /// are separate types so that a consumer can depend on exactly the variant it needs.
    /// </summary>
    interface IRecordBuilder
    {
        IBackground Create(IDelayHandler handler, IEditableItem item, s4dti.ThemeManager themes, IIntMap map);
    }

    interface IRecordFactory
    {
        IBackground Create(IEditableItem item, s4dti.ThemeManager themes, IIntMap map);
    }

    interface IPairSource
    {
        IPairedItem Create(int index);
    }

    interface IItemFinder2
    {
        IExtendedHandle Create(IDelayHandler handler);
    }

    /// <summary>
    /// IFirstItemSelector, IPrimaryItemSelector and IAltItemSelector share an identical
    /// Create(IGroupNode2) signature; because they are distinct types, a dependency can request
    /// exactly one, and a single class can implement each differently through explicit interface
    /// implementation.
    /// </summary>
    interface IFirstItemSelector
    {
        IExtendedHandle Create(IGroupNode2 node);
    }

    interface IPrimaryItemSelector
    {
        IExtendedHandle Create(IGroupNode2 node);
    }

    interface IAltItemSelector
    {
        IExtendedHandle Create(IGroupNode2 node);
    }

    interface IItemPairFinder
    {
        IExtendedHandle Create(IDelayHandler handler, IEditableItem item);
    }

    interface IItemSearch
    {
        IExtendedHandle Create(IEditableItem item, Paths.PositionOrientation2 source);
    }

    interface IFlagHolder<T>
    {
        bool IsEnabled { get; set; }
    }

    /// <summary>
    /// Unlike IResolver2, the type parameter has no in modifier, so an IPageMapper&lt;object&gt;
    /// cannot stand in for an IPageMapper&lt;SomeItem&gt;.
    /// </summary>
    interface IPageMapper<T> { ISession2 CreateViewModel(T item); }

    /// <summary>
    /// Public, unlike most contracts here. WrapPoint returns a Point2D instead of changing its
    /// argument, so the caller must use the returned value.
    /// </summary>
    public interface IValueTransform
    {
        EventRunner.Point2D WrapPoint(EventRunner.Point2D point);
    }

    /// <summary>
    /// A render target that is also a session and a grid node; OnTargetAdded and OnTargetRemoved
    /// receive the same kind of behavior, which marks them as the attach and detach halves of one
    /// pairing.
    /// </summary>
    interface IRenderTarget : ISession2, s4dtd.IGridNode, System.IDisposable
    {
        void OnTargetAdded(s4dtd.ICellBehavior behavior);
        void OnTargetRemoved(s4dtd.ICellBehavior behavior);
    }

    interface IRenderTargetFactory
    {
        IRenderTarget CreateItem(Paths.IScene scene, int index);
    }

    interface ILayerBuilder
    {
        /// <summary>
        /// ILayerBuilder and ILayerFactory differ only in the first parameter, an IPlacement here
        /// and an IFrameEntry there; both return a DisposableResource that the receiver releases to
        /// undo the behavior.
        /// </summary>
        DisposableResource CreateBehavior(IPlacement placement, Paths.LayoutEngine layout, IPositionable target);
    }

    interface ILayerFactory
    {
        DisposableResource CreateBehavior(IFrameEntry entry, Paths.LayoutEngine layout, IPositionable target);
    }

    interface ISegmentFinder
    {
        IHoverSegment CreateView(IGroupNode2 node);
    }

    interface IRouteProvider2
    {
        ISession2 Create(IPanelModel panel);
    }

    /// <summary>
    /// IHoverSegment and ISelectSegment have the same shape, a cell behavior with a parameterless
    /// Committed event, but they are separate types, so a hover behavior cannot be passed where a
    /// select behavior is required.
    /// </summary>
    interface IHoverSegment : s4dtd.ICellBehavior
    {
        event System.Action Committed;
    }

    interface ISelectSegment : s4dtd.ICellBehavior
    {
        event System.Action Committed;
    }

    interface IEventSource2
    {
        ISelectSegment CreateMode(IExecutableNode node, s4dtd.IGridContext context);
    }

    interface IResourceProvider
    {
        s4dtg.PointerInfo AsState();
        s4dtd.IVisualCollection Source();
    }

    interface IPathFactory
    {
        s4dtd.IGridNode CreateCalculator(IExecutableNode node, s4dtd.IGridContext context);
    }

    interface IRouteFactory
    {
        ISession2 Create(IPanelModel panel);
    }

    /// <summary>
    /// The three tool creators take the same item, so one provider can supply the drag, resize and
    /// select behaviors for a single editable item.
    /// </summary>
    interface IStyleProvider
    {
        s4dtd.ICellBehavior CreateDragTool(IEditableItem item);
        s4dtd.ICellBehavior CreateResizeTool(IEditableItem item);
        s4dtd.ICellBehavior CreateSelectTool(IEditableItem item);
    }

    interface IPathSource
    {
        s4dtd.IGridNode Build(IConnectionEntry entry);
    }

    interface IPathEvents
    {
        s4dtd.ICellBehavior CreateNode(IConnectionEntry entry);
    }

    interface IPathLookup
    {
        s4dtd.IGridNode FindPath(IGroupNode2 node);
    }

    interface IRowMapper
    {
        ISession2 CreateTracker(IGroupNode2 node);
    }

    /// <summary>
    /// Holds five state objects, each replaceable through its setter; a consumer that cached one of
    /// them will not see a replacement unless it reads the property again.
    /// </summary>
    interface IPanelSettings
    {
        IdleVenueState IdleVenueState { get; set; }
        CoverageAreaHighlightState ConfirmState { get; set; }
        CoverageAreaEditState InsertReceiverState { get; set; }
        SelectVenueState SelectVenueState { get; set; }
        InsertItemState AudienceInsertState { get; set; }
    }

    interface IVisibilityFlag
    {
        bool IsEnabled { get; set; }
    }

    interface IEnabledFlag
    {
        bool IsVisible { get; set; }
    }

    interface ILayoutEngine
    {
        DisposableResource CreateHoverHandler(IVoiceHandle handle, IValueHolder3 holder);
    }

    interface IMeasureProvider
    {
        HighlightShapeBase CreateShape(IVoiceHandle handle);
    }

    /// <summary>
    /// IDataModel already derives from Agents.IWorkItem, so naming it again in this list adds no
    /// members; the interface contributes only a settable 3D Position.
    /// </summary>
    interface IConfigurable : IDataModel, Agents.IWorkItem
    {
        EventRunner.Point3D Position { get; set; }
    }

    interface IConfigFactory
    {
        /// <summary>
        /// Optional parameter defaults are compiled into each call site, so a change to
        /// ViewFlags2.OptionA's role reaches only callers that are recompiled. A call with no
        /// arguments binds to the second overload, because the first requires a position.
        /// </summary>
        IConfigurable CreateDataObject(EventRunner.Point3D position, ViewFlags2 flags = ViewFlags2.OptionA);
        IConfigurable CreateDataObject(ViewFlags2 flags = ViewFlags2.OptionA);
    }

    /// <summary>
    /// IStatusSource2 and IStatusReporter declare the same members, a Changed event and a Lines
    /// sequence, yet they are unrelated types, so neither can be passed where the other is
    /// expected.
    /// </summary>
    interface IStatusSource2
    {
        event System.Action Changed;

        System.Collections.Generic.IEnumerable<Sample> Lines { get; }
    }

    interface IStatusFactory
    {
        IStatusSource2 CreateLines(IEditableItem item);
    }

    interface IStatusReporter
    {
        event System.Action Changed;

        System.Collections.Generic.IEnumerable<Sample> Lines { get; }
    }

    interface IEventBinder
    {
        s4ob.IMappingSink CreateMappingSink(IStreamMapper mapper, IDataModel model);
    }

    interface IModelFactory
    {
        IDataModel CreateMappingPoints();
    }

    interface INamedSource : Agents.IWorkItem
    {
        IMeasurementSource SettingsSource { get; }
    }

    /// <summary>
    /// Lines is a settable IList, so a consumer may replace the whole list or change it in place;
    /// GridSize travels with the lines as a ViewBounds.
    /// </summary>
    interface IDataModel : Agents.IWorkItem
    {
        System.Collections.Generic.IList<Sample> Lines { get; set; }

        Paths.ViewBounds GridSize { get; set; }
    }

    /// <summary>
    /// TransformPoints maps an input sequence to a result sequence; if an implementation produces
    /// results lazily, the results must be enumerated before the mapper is disposed.
    /// </summary>
    interface IStreamMapper : Agents.IWorkItem, System.IDisposable
    {
        Paths.AnchorFrame Projection { get; }

        System.Collections.Generic.IEnumerable<PlacementResult> TransformPoints(System.Collections.Generic.IEnumerable<EventRunner.Point2D> points);
    }

    interface IPartFactory
    {
        IProjectionModel CreateProjection(IPositionable target, Paths.PositionOrientation2 source, EventRunner.Point3D position);
    }

    interface IPartBuilder
    {
        IProjectionModel CreateProjectionModel(Paths.PositionOrientation2 source);
    }

    /// <summary>
    /// A single Changed event covers Left, Top and Angle, so a handler re-reads all three instead
    /// of learning which one moved.
    /// </summary>
    interface IMetricsSource
    {
        // Events
        event System.Action Changed;

        // Properties
        double Left { get; }
        double Top { get; }
        double Angle { get; }
    }

    interface IScaleNotifier
    {
        // Events
        event System.Action WidthChanged;

        // Properties
        double Scale { get; set; }
    }

    /// <summary>
    /// SetSource takes another IScope2, the same kind of scope this one is, so part scopes can be
    /// chained to a source after construction.
    /// </summary>
    interface IPartScope : IScope2, System.IDisposable
    {
        void SetSource(IScope2 source);
    }

    interface IHandleSource
    {
        Paths.AnchorFrame FittedBounds { get; }
    }

    public interface IRefreshable2
    {
        void Show();
        void Hide();
    }

    /// <summary>
    /// The zoom methods come in two forms, with no argument or at a Point2D; DragBy receives an
    /// offset rather than an absolute point, and StartDrag takes no position at all.
    /// </summary>
    interface IPanelController
    {
        void ZoomIn();
        void ZoomOut();
        void Reset();
        void ZoomOutAt(EventRunner.Point2D point);
        void ZoomInAt(EventRunner.Point2D point);
        void StartDrag();
        void DragBy(EventRunner.Point2D offset);
    }

    /// <summary>
    /// Bounds is read as a Paths.AnchorFrame through IBoundsSource but written as four doubles,
    /// left, top, width and height, in that order.
    /// </summary>
    interface IRectSetter : IBoundsSource
    {
        void SetBounds(double left, double top, double width, double height);
    }

    interface IBoundsSource
    {
        Paths.AnchorFrame Bounds { get; }
    }

    interface IPartLookup<T> { IScope2 CreateProjection(T item); }

    interface IPartResolver
    {
        IScope2 Create(object item);
    }

    /// <summary>
    /// One Changed event covers both LineGeometry and Position.
    /// </summary>
    interface IScope2 : System.IDisposable
    {
        // Events
        event System.Action Changed;

        // Properties
        Paths.PlaneWithCoordinateSystem LineGeometry { get; }
        Paths.AnchorFrame Position { get; }
    }

    interface IKeyValue
    {
        object Value { get; }
        string Key { get; }
    }

    interface IQueryFactory2
    {
        /// <summary>
        /// Returns an EventRunner.Optional instead of a bare IKeyValue, so the type itself marks
        /// that an item may have no adapter.
        /// </summary>
        EventRunner.Optional<IKeyValue> GetAdapterFor(object item);
    }

    /// <summary>
    /// IQueryWriter is itself an IQueryFactory2 and registers other IQueryFactory2 instances, so
    /// one writer can be registered inside another and queried like a single factory.
    /// </summary>
    interface IQueryWriter : IQueryFactory2
    {
        void Register(IQueryFactory2 factory);
        void Unregister(IQueryFactory2 factory);
    }

    interface IValueHolder2
    {
        object Held { get; }
    }

    interface IValueProvider
    {
        IValueHolder2 Create(IValueHolder3 holder);
    }

    interface IRecordScope : System.IDisposable
    {
        s4fgi.IZoneAreasView View { get; }
    }

    interface IRecordOpener
    {
        IRecordScope Create(IGroupNode2 node);
    }

    public interface IRefresher
    {
        void Refresh();
    }

    interface IRefresherFactory
    {
        IRefresher Create(IGroupNode2 node);
    }

    /// <summary>
    /// Open and Close are separate from Dispose, so a scope can be opened and closed more than once
    /// before it is released; View and Area are read-only.
    /// </summary>
    interface IDrawingScope : System.IDisposable
    {
        void Open();
        void Close();

        s4fgi.IAudienceView View { get; }
        IEditableItem Area { get; }
    }

    interface IDrawingFactory
    {
        IDrawingScope CreateController(IEditableItem item);
    }

    interface IHandleScope : System.IDisposable
    {
        object SelectedValue { get; }
    }

    interface IHandleFactory
    {
        IHandleScope CreateController(ISelectionTracker tracker);
    }

    public interface IStringHandle : System.IDisposable
    {
        object Content { get; }
    }

    public interface IStringHandleFactory
    {
        IStringHandle Create(IGroupNode node);
    }

    interface IBatchWriter
    {
        /// <summary>
        /// Copies one snapshot to any number of writers; the IExtendedFlagSet chooses which groups
        /// of values are copied, and applyAll is passed alongside the flags rather than encoded in
        /// them.
        /// </summary>
        void WriteBatch(ISnapshot snapshot, System.Collections.Generic.IEnumerable<ISnapshotWriter> targets, IExtendedFlagSet flags, bool applyAll);
    }

    /// <summary>
    /// Six independent booleans, one visibility flag and five copy switches; IExtendedFlagSet adds
    /// eight more, for fourteen in all.
    /// </summary>
    interface IFlagSet
    {
        bool IsVisible { get; set; }
        bool CopyAttributeB { get; set; }
        bool CopyAttributeC { get; set; }
        bool CopyPositionX { get; set; }
        bool CopyPositionY { get; set; }
        bool CopyPositionZ { get; set; }
    }

    interface ISnapshotFactory
    {
        IExtendedFlagSet CreateDefault();
    }

    interface ISettingsSource2
    {
        Direction Settings { get; }
        int Rows { get; }
        int Columns { get; }
    }

    interface IExtendedFlagSet : IFlagSet
    {
        bool IsSelected { get; set; }
        bool TloEnabled { get; set; }
        bool TltpEnabled { get; set; }
        bool TltqEnabled { get; set; }
        bool TltrEnabled { get; set; }
        bool TlttEnabled { get; set; }
        bool TltsEnabled { get; set; }
        bool TltuEnabled { get; set; }
    }

    /// <summary>
    /// The read side that ISnapshotWriter mirrors: X and Y are written as OriginX and OriginY;
    /// Frame, BoxCount and Boxes go in together through AssignBoxes; Gains, GainGroupEnabled and
    /// GainGroupSize go in together through ApplyGains. Selection is optional here, while
    /// SetSelection takes a plain preset, so an empty selection has nothing to pass.
    /// </summary>
    interface ISnapshot
    {
        double X { get; }
        double Y { get; }
        double OriginZ { get; }
        double Horizontal { get; }
        double Tilt { get; }
        ScaleLimits HeightLimits { get; }
        IPatchSegment Frame { get; }
        int BoxCount { get; }
        System.Collections.Generic.IList<IPatchItem> Boxes { get; }
        System.Collections.Generic.IList<double> Gains { get; }
        bool GainGroupEnabled { get; }
        int GainGroupSize { get; }
        System.Collections.Generic.IList<double> SplayAngles { get; }
        System.Collections.Generic.IList<SpeakerElement> Filters { get; }
        EventRunner.Optional<eaba.Preset> Selection { get; }
        SoundSourceNetworkModel Settings { get; }
        ISettingsSource2 Layout { get; }
    }

    /// <summary>
    /// Write side of a snapshot copy: position, height limits, splay angles, filters and layout are
    /// plain setters, while boxes, gains, settings and selection go through methods.
    /// </summary>
    interface ISnapshotWriter
    {
        /// <summary>
        /// These properties are set-only, so a writer cannot be read back through this interface; a
        /// copy routine can only push values into it.
        /// </summary>
        double OriginX { set; }
        double OriginY { set; }
        double OriginZ { set; }
        double Horizontal { set; }
        double Tilt { set; }
        ScaleLimits HeightLimits { set; }
        System.Collections.Generic.IList<double> SplayAngles { set; }
        System.Collections.Generic.IList<SpeakerElement> Filters { set; }
        ISettingsSource2 Layout { set; }

        /// <summary>
        /// The frame, count and box list are passed together so the target gets them as one
        /// set.
        /// </summary>
        void AssignBoxes(IPatchSegment frame, int count, System.Collections.Generic.IList<IPatchItem> boxes);
        /// <summary>
        /// Gains, the gain-group flag and the group size are applied together because they
        /// describe a single gain choice.
        /// </summary>
        void ApplyGains(System.Collections.Generic.IList<double> gains, bool grouped, int groupSize);
        void ReplaceSettings(SoundSourceNetworkModel settings);
        void CopySettings(SoundSourceNetworkModel settings);
        void SetSelection(eaba.Preset selection);
    }

    interface IBoundsValues
    {
        double Width { get; }
        double Height { get; }
    }

    interface IBoundsFactory
    {
        IBoundsValues Create(LevelView view);
    }

    interface IRegionBuilder
    {
        s4dtd.IGridNode Create(IFadeController controller, IPositionable target, IBoundsValues bounds);
    }

    interface IImageInfo
    {
        bool IsBundleCompatible { get; }
        bool HasFocusCompatibilityV3 { get; }
        string BundleName { get; }
        string BundleId { get; }
        string Version { get; }
        string Vendor { get; }
        string Description { get; }
        System.Drawing.Image Thumbnail { get; }

        void Apply();
    }

    /// <summary>
    /// Apply and Revert are paired, so the same instance should be able to undo what it applied.
    /// </summary>
    interface IActionPair
    {
        void Apply();
        void Revert();
    }

    interface IObjectSource
    {
        System.Collections.Generic.IEnumerable<object> GetItems();
    }

    interface IObjectProvider
    {
        object GetValue();
    }

    interface IObjectScope : System.IDisposable
    {
        object Fetch();
    }

    interface IObjectGetter
    {
        object Get();
    }

    interface ITokenReader
    {
        s4siso.hezl CreateFilter(IBlockList blocks, s4si.SignalContext template);
    }

    interface IResultProvider2
    {
        s4siso.hezq CreateOptimizer();
    }

    interface IAcceptRule
    {
        bool Accept(ISoundSourceItem item);
    }

    interface IDeclineRule
    {
        bool Decline(ISoundSourceItem item);
    }

    interface IMatchRule
    {
        bool Match(ISoundSourceItem item);
    }

    interface IReleaser
    {
        void Release();
    }

    interface IReleaserFactory
    {
        IReleaser Create(ISoundSourceItem item, IAudioProject project, IStatusSource3 status);
    }

    interface IResultFactory
    {
        s4siso.hezo SelectOptimizer(ISoundSourceItem item);
    }

    interface IFlowScope : System.IDisposable
    {
        // Events
        event System.Action StateChanged;

        // Properties
        FlowKind State { get; }
    }

    interface IFlowFactory
    {
        IFlowScope CreateState(IEditableSoundSource source);
    }

    /// <summary>
    /// Idle is the first member and therefore 0, so an uninitialized FlowKind field or
    /// default(FlowKind) reads as Idle; Complete is 7.
    /// </summary>
    public enum FlowKind
    {
        Idle,
        Start,
        Pause,
        Resume,
        Stop,
        Reset,
        Error,
        Complete,
    }

    interface IFlowKindSource
    {
        FlowKind GetState();
    }

    interface IFinisher
    {
        void Finish();
    }

    interface IFinisherFactory
    {
        IFinisher CreatePresenter();
    }

    interface IDoneNotifier
    {
        event System.Action Completed;
    }

    interface IDoneFactory
    {
        IDoneNotifier CreateBinder(s4fgi.grcg view, s4siso.IOptimizationRun result, IFinishStep step);
    }

    /// <summary>
    /// Device and Optimizer are set-only, so the session is configured by assignment and its state
    /// can only be observed through Changed and the object Lock returns.
    /// </summary>
    interface ISession3 : System.IDisposable
    {
        event System.Action Changed;
        object Lock();

        SoundScene Device { set; }
        ISoundSourceItem Optimizer { set; }
    }

    interface ISessionOpener
    {
        ISession3 CreateAnalyzer(ISoundSourceItem item);
    }

    /// <summary>
    /// Start and Stop control the run, and Finished reports its end; the event carries no result,
    /// so a listener obtains the outcome elsewhere.
    /// </summary>
    interface ILifecycle
    {
        event System.Action Finished;
        void Stop();
        void Start();
    }

    interface ILifecycleFactory
    {
        ILifecycle CreateSession(ISoundSourceItem item);
    }

    interface IFinishStep
    {
        void Run();
    }

    interface IFinishStepFactory
    {
        IFinishStep CreateHandler(s4siso.hezq optimizer, IBlockList blocks);
    }

    public interface IMetricSet
    {
        long FirstId { get; }
        long SecondId { get; }
        long ThirdId { get; }
    }

    /// <summary>
    /// Get returns an Optional, so a missing key is distinct from a stored result; keys are long,
    /// the same type as the ids in IMetricSet.
    /// </summary>
    interface IBlockStore
    {
        EventRunner.Optional<SpectrumResult> Get(long key);
        void Set(long key, SpectrumResult value);
    }

    interface IBlockStoreProvider
    {
        IBlockStore CreateCache();
    }

    interface IBlockFactory
    {
        /// <summary>
        /// A reader is built over a shared MemoryMappedFile at a byte offset, so several readers
        /// can address different regions of one mapped file.
        /// </summary>
        IBlockReader Create(SpectrumResult result, System.IO.MemoryMappedFiles.MemoryMappedFile file, long offset);
    }

    /// <summary>
    /// Acquire and Release are paired: a reader taken from the pool is meant to be handed back to
    /// the same pool.
    /// </summary>
    interface IBlockPool
    {
        IBlockReader Acquire(SpectrumResult result);
        void Release(IBlockReader reader);
    }

    interface IBlockPoolProvider
    {
        IBlockPool CreatePool();
    }

    /// <summary>
    /// Declares the same CreateCache signature as IBlockStoreProvider, but as a separate type.
    /// </summary>
    interface IBlockStoreSource
    {
        IBlockStore CreateCache();
    }

    public interface IMappedFileSource : System.IDisposable
    {
        /// <summary>
        /// MemoryMappedFile capacity is a size in bytes; the source is itself disposable.
        /// </summary>
        System.IO.MemoryMappedFiles.MemoryMappedFile CreateMappedFile(long capacity);
    }

    interface IStoreSource
    {
        IBlockStore CreateNullCache();
    }

    /// <summary>
    /// Wrap takes one store and returns another, so store layers stack, for example
    /// Wrap(Wrap(CreateNullCache())), with CreateNullCache supplying the innermost store.
    /// </summary>
    interface IStoreChain
    {
        IBlockStore Wrap(IBlockStore inner);
    }

    interface IBlockReader
    {
        SpectrumResult ReadBlock();
    }

    /// <summary>
    /// The persistable owner of audience zones, area groups and edges, exposed as live List
    /// properties; GetBounds returns a single-precision RectangleF, while GetMaxMeasure and
    /// GetMinMeasure return doubles.
    /// </summary>
    interface IPageModel : Persistence2.IPersistable
    {
        // Events
        event ItemAddedHandler ZoneChanged;
        event System.Action<object, ProjectStageChangeArgs> PropertyChanged;
        event ValueChangedHandler MembershipChanged;
        event ItemRemovedHandler AreaListChanged;

        // Properties
        System.Collections.Generic.List<AudienceZone> Strokes { get; }
        System.Collections.Generic.List<AudienceAreaGroup> Shapes { get; }
        System.Collections.Generic.List<GraphEdge> Layers { get; }

        // Methods
        void RefreshZones();
        void SortZones();
        void Reset();
        System.Collections.Generic.List<IShapeModel> GetAreas();
        System.Drawing.RectangleF GetBounds();
        void RemoveZone(AudienceZone zone);
        void AddZone(AudienceZone zone);
        IShapeModel FindAreaById(System.Guid id);
        double GetMaxMeasure();
        double GetMinMeasure();
        void ApplyTransform(Anchor anchor, double value);
    }

    interface IShapeParser
    {
        eaba.License ParseShape(byte[] data);
    }

    public interface ITextSource
    {
        s4sy.IFileSet BuildText(System.Collections.Generic.IEnumerable<string> fileNames);
    }

    /// <summary>
    /// Geometry is held in doubles (Width, Height, OriginX, OriginY), but ApplyDrag takes
    /// single-precision PointF start and end points plus a constraint and a snap flag. ReadState
    /// and WriteState both address a value store by key, so a save and a later load must use the
    /// same key.
    /// </summary>
    interface ICanvasItem : IInteractiveItem
    {
        // Events
        event System.Action<object, ProjectStageChangeArgs> Changed2;

        // Properties
        DraggableHandle Anchor { get; set; }
        double Width { get; set; }
        double Height { get; set; }
        System.Guid Identifier { get; set; }
        global::Geometry.Angle2 Angle { get; }
        EventRunner.ObjectId Store { get; }
        string Label { get; set; }
        double OriginX { get; set; }
        double OriginY { get; set; }

        // Methods
        object SaveState();
        void FlipVertical();
        void Invert();
        System.Collections.Generic.List<DraggableHandle> GetHandles();
        System.Collections.Generic.List<System.Drawing.Drawing2D.GraphicsPath> BuildPaths(double scale, double offset, global::Geometry.Angle2 angle);
        System.Drawing.Drawing2D.GraphicsPath BuildPath();

        void ReadState(Persistence2.IValueStore store, string key);

        void ApplyDrag(System.Drawing.PointF start, System.Drawing.PointF end, PointConstraint constraint, bool snap);

        /// <summary>
        /// changeType is a plain int here, whereas IShapeModel.NotifyChanged takes a typed change
        /// enum.
        /// </summary>
        void RaiseChanged(object sender, int changeType, BRASATRA.Focus.Model.ProjectChangedStage stage);
        void RotateForward();
        void RotateBack();
        void WriteState(Persistence2.IValueStore store, string key);
    }

    /// <summary>
    /// Adds three builders to the style data, one each for a loudspeaker, a cluster and a
    /// line-array source.
    /// </summary>
    interface IGraphicItem : IStyleInfo
    {
        s4sogll.LoudspeakerSource BuildLoudspeaker();
        s4sogll.ClusterSource BuildCluster();
        s4sogll.LinearraySource BuildLinearray();
    }

    interface ISceneBuilder
    {
        IProjectController CreateView(IMetrics metrics, s4sin.SignalBuffer first, s4sin.SignalBuffer second, GlobalNetwork network, IValueHolder3 holder, IDocumentStore store);
    }

    interface IStyleInfo
    {
        // Properties
        System.Drawing.Color DisplayColor { get; }
        System.Drawing.Bitmap Picture { get; }
        string DisplayName { get; }
        string Caption { get; }
        System.Drawing.Bitmap Thumbnail { get; }
        bool IsActive { get; }
        BRASATRA.Focus.Model.SystemDefinitionType SystemType { get; }
        bool IsMultiChannel { get; }
        string NameText { get; }
        string ModelCode { get; }
        string VersionTag { get; }
        string GroupTag { get; }
        string CategoryTag { get; }
        IMediaInfo Source { get; }
        double Weight { get; }
        eaba.License SystemData { get; }
    }

    interface ISizeNotifier
    {
        // Events
        event System.Action RotationChanged;
        event System.Action MoveChanged;

        // Properties
        double Width { get; set; }
        double Height { get; set; }
    }

    interface IRepaintable
    {
        void Repaint();
    }

    /// <summary>
    /// The explicit values fix Left as 0, so a default Alignment2 is Left.
    /// </summary>
    public enum Alignment2
    {
        Left = 0,
        Right = 1,
        Top = 2,
        Bottom = 3
    }

    /// <summary>
    /// Positions is a list of 3D points with a setter, while SetPositions takes a
    /// List&lt;double&gt;, so the two set the positions from different representations.
    /// </summary>
    interface IDocumentView : ISoundSourceItem, System.IDisposable
    {
        // Events
        event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        event System.Action<object, ProjectChangeNotice> Changed3;

        // Properties
        global::Geometry.Point3D End { get; set; }
        System.Collections.Generic.List<EventRunner.Point3D> Positions { get; set; }
        IStyleInfo Owner { get; }
        double VirtualEqDelay { get; }
        double ProjectDelay { get; set; }
        global::Geometry.HorVerRotation Start { get; }
        double Height { get; }

        // Methods
        System.Collections.Generic.List<int> GetBoxCounts();

        void SetPositions(System.Collections.Generic.List<double> positions);

        // Property
        string SourceName { get; }
    }

    /// <summary>
    /// An interface can inherit only interfaces, so EditorBase, despite its name, is an interface
    /// type here.
    /// </summary>
    interface IDocumentModel : EditorBase, IPanelModel, ITaggable, IKeyHolder, System.IDisposable
    {
        // Events
        event System.Action<string> StatusChanged;

        // Properties
        string OwnerId { get; }
        string DisplayName { get; }
        System.Collections.Generic.List<EventRunner.Point3D> Positions { get; }
        System.Collections.Generic.List<double> Angles { get; }
        double Angle { get; }
        EventRunner.Point3D Value2 { get; set; }
        double Weight { get; set; }
        int Rank { get; set; }
        int StackCount { get; set; }
        double Gain { get; set; }
        bool Enabled { get; set; }
        double Offset { get; set; }
    }

    interface IModelBuilder
    {
        IProjectSession CreateSession(BoxArrayModel model);
    }

    /// <summary>
    /// Start is 0 and therefore the default value; IPageModel.ApplyTransform and
    /// IShapeModel.EarAnchor and ApplyAdjustment take this type.
    /// </summary>
    public enum Anchor
    {
        Start = 0,
        Middle = 1,
        End = 2
    }

    /// <summary>
    /// CompareTo takes object, in the shape of non-generic IComparable, although IMediaInfo does
    /// not derive from IComparable. Data, Preview and Thumbnail are settable, while the identifying
    /// fields are read-only.
    /// </summary>
    interface IMediaInfo
    {
        // Properties
        string Name { get; }
        System.DateTime Created { get; }
        byte[] Data { get; set; }
        string Author2 { get; }
        string FilePath { get; }
        System.Drawing.Bitmap Thumbnail { get; set; }
        BRASATRA.Focus.Model.SystemDefinitionType DefinitionType { get; }
        string Author { get; }
        double Version { get; }
        string Label { get; }
        System.Collections.Generic.Dictionary<string, byte[]> Attributes { get; }
        string VersionText { get; }
        byte[] Preview { get; set; }
        string Checksum { get; }

        // Methods
        int CompareTo(object other);
        bool Matches(string text);
        string ToString();
    }

    interface IResettable2
    {
        void Reset();
    }
    interface IShapeModel : Persistence2.IPersistable, IInteractiveItem
    {
        // Properties
        EventRunner.ObjectId Store { get; }
        System.Guid Identifier { get; set; }
        string Label { get; set; }
        /// <summary>
        /// The profile, along the zone's depth: the floor height at the start and end distance.
        /// </summary>
        double StartDistance { get; set; }
        double EndDistance { get; set; }
        double StartHeight { get; set; }
        double EndHeight { get; set; }
        /// <summary>
        /// The middle of the profile; setting it moves the whole profile.
        /// </summary>
        double ControlX { get; set; }
        double ControlY { get; set; }
        double Length { get; }
        global::Geometry.Angle2 Metrics { get; set; }
        /// <summary>
        /// The ear height above the floor that EarAnchor chooses (sitting, standing or custom).
        /// </summary>
        double Area { get; }
        Anchor EarAnchor { get; set; }
        bool FollowsZoneScale { get; }
        bool IsValid { get; set; }
        bool CanDelete { get; set; }
        /// <summary>
        /// The corners in the plan, as the zone places them: front left (Angle2, Opacity), front right
        /// (Margin, Padding), back left (Stroke, Tilt), back right (Depth, Weight).
        /// </summary>
        double Angle2 { get; }
        double Opacity { get; }
        double Margin { get; }
        double Padding { get; }
        double Stroke { get; }
        double Tilt { get; }
        double Depth { get; }
        double Weight { get; }
        System.Drawing.PointF LineStart { get; }
        System.Drawing.PointF LineEnd { get; }
        System.Collections.Generic.List<NumberedPoint> Receivers { get; }

        // Events
        event ItemSelectedHandler Changed;
        event ItemFilterHandler Removing;
        event System.Action<AreaComparer.ChangeFlags> FlagsChanged;

        // Methods
        void NotifyChanged(object sender, BRASATRA.Focus.Model.AudienceAreaChangedTypes changeType, BRASATRA.Focus.Model.ProjectChangedStage stage);

        /// <summary>
        /// Returns a bool, so a caller can tell whether the change applied; the stage argument
        /// matches the one NotifyChanged takes.
        /// </summary>
        bool ApplyChange(AudienceZone zone, BRASATRA.Focus.Model.ProjectChangedStage stage);
        void ApplyAdjustment(Anchor anchor, double value);
        bool Remove(IDocumentState document);

        System.Collections.Generic.IEnumerable<System.Drawing.Drawing2D.GraphicsPath> BuildPaths(double x, double y, global::Geometry.Angle2 direction, AudienceZone zone, bool earHeight);

        /// <summary>
        /// Contains tests a point against the area itself, while IsHit adds a tolerance around it
        /// for picking.
        /// </summary>
        bool Contains(double x, double y);
        bool IsHit(double x, double y, double tolerance);

        /// <summary>
        /// The height of the profile at a point of the plan, with or without the ear height.
        /// </summary>
        double GetHeight(double x, double y, bool earHeight);
        double GetMaxEdge();
        double GetMinEdge();
        /// <summary>
        /// Clone takes the AudienceZone that will hold the copy, so a copied shape can belong to a
        /// different zone than the original.
        /// </summary>
        IShapeModel Clone(AudienceZone zone);

        /// <summary>
        /// Yields the sample frames along the line from (x1, y1) to (x2, y2) inside the area at the given resolution.
        /// </summary>
        System.Collections.Generic.IEnumerable<Sample> BuildItemsFor(double x1, double y1, double x2, double y2, ViewFlags2 flags, double resolution);

        /// <summary>
        /// The BackgroundWorker gives a long run access to CancellationPending and progress
        /// reporting; includeEdges and resolution control which sample frames are produced.
        /// </summary>
        System.Collections.Generic.IEnumerable<Sample> BuildItems(
            ViewFlags2 flags, double resolution, bool includeEdges, System.ComponentModel.BackgroundWorker worker);

        void Update();
        void Reset();
        void Invalidate();
        void AddReceiver(NumberedPoint receiver);
        void RemoveReceiver(NumberedPoint receiver);
    }

    interface IShapeFactory
    {
        /// <summary>
        /// One overload builds a shape from explicit values; the other rebuilds one from a
        /// persisted value store under a key, the same store-and-key form used by ReadState and
        /// WriteState.
        /// </summary>
        IShapeModel Create(AudienceZone zone, string label, double x, double y, double width, double height, Anchor anchor, bool enabled); IShapeModel Create(Persistence2.IValueStore store, string key, AudienceZone zone);
    }

    /// <summary>
    /// IPageLayer and ILayerModel follow the same managed-list pattern, with Count, a live list,
    /// Add, Remove, Sort, Clear and GetBounds; only IPageLayer also reports a maximum and minimum.
    /// </summary>
    interface IPageLayer : Persistence2.IPersistable
    {
        // Events
        event System.Action<object, ProjectChangeRecord> ItemChanged;
        event System.Action<object, ProjectStageChangeArgs> ItemPropertyChanged;
        event System.Action<object, ChangeStatus> ListChanged;

        // Properties
        int Count { get; }
        System.Collections.Generic.List<NumberedPoint> Receivers { get; }

        // Methods
        void Clear();
        System.Drawing.RectangleF GetBounds();
        void Remove(NumberedPoint receiver);
        void Add(NumberedPoint receiver);
        void Sort();
        double GetMaximum();
        double GetMinimum();
    }

    interface ILayerModel : Persistence2.IPersistable
    {
        // Events
        event ItemChangedHandler PlaneChanged;
        event System.Action<object, ProjectStageChangeArgs> ItemPropertyChanged;
        event System.Action<object, ChangeState> ListChanged;

        // Properties
        int Count { get; }
        System.Collections.Generic.List<LineElement> Planes { get; }

        // Methods
        void Sort();
        void Clear();
        System.Drawing.RectangleF GetBounds();
        void Remove(LineElement plane);
        void Add(LineElement plane);
    }

    interface IEditable : IExecutableNode, ITaggable
    {
        void SetHovered(bool hovered);
    }

    /// <summary>
    /// Unlike most change events here, TextChanged carries the new string, so a handler need not
    /// read Text again.
    /// </summary>
    public interface IKeyedBinding : System.IDisposable
    {
        // Events
        event System.Action<string> TextChanged;

        // Properties
        string Text { get; }
    }

    /// <summary>
    /// LabeledType tells which item type this provider can label; IBinderFactory declares the same
    /// Label method without that type.
    /// </summary>
    public interface IBindingProvider
    {
        System.Type LabeledType { get; }

        IKeyedBinding Label(object item);
    }

    /// <summary>
    /// Contravariant like IResolver2, so a binder for a base type serves a derived one.
    /// </summary>
    interface IBinder<in T> { IKeyedBinding Create(T item); }

    interface IBinderFactory
    {
        IKeyedBinding Label(object item);
    }

    /// <summary>
    /// The project-level state: the lists of sources, areas, zones, section planes and receivers,
    /// the managers that own them, the current selection, the acoustic conditions and the ear
    /// heights, each with its own update event.
    /// </summary>
    interface IDocumentState : Persistence2.IPersistable, System.IDisposable
    {
        // Events
        event System.Action SoundSourcesUpdated;
        event System.Action AreasUpdated;
        event System.Action<object, ProjectChangedEventArgs2> PropertyChanged;
        event System.Action EarHeightUpdated;
        event System.EventHandler Saved;
        event System.EventHandler OwnerChanged;
        event ItemEventHandler SelectionChanged;
        event System.Action<object, ChangeStatus> ZoneChanged;
        event System.Action<object, ProjectStageChangeArgs> ObjectChangedEvent;
        event System.Action<object, ProjectStageChangeArgs> ProjectChanged;

        // Properties
        System.Collections.Generic.IList<ISoundSourceItem> SoundSources { get; set; }
        System.Collections.Generic.IList<IShapeModel> AudienceAreas { get; set; }
        System.Collections.Generic.List<object> SoundSourceObjects { get; }
        NoiseSpectrum NoiseLevelModel { get; }
        AudienceZone SelectedZone { get; }
        ISoundSourceItem SelectedSoundSource { get; }
        LineElement SelectedSectionPlane { get; }
        NumberedPoint SelectedReceiver { get; }
        ICanvasItem Selected { get; }
        System.Collections.Generic.List<AudienceZone> AudienceZones { get; }
        System.Collections.Generic.List<LineElement> SectionPlanes { get; }
        System.Collections.Generic.List<NumberedPoint> Receivers { get; }
        IPageLayer ReceiverManager { get; }
        IPageModel AudienceZoneManager { get; }
        IProjectController SoundSourcesManager { get; }
        ILayerModel SectionPlaneManager { get; }
        IHost SceneHost { get; }
        System.Collections.Generic.List<ISoundSourceItem> SoundSourceItems { get; }
        string Author { get; }
        string Company { get; }
        double Humidity { get; }
        string Notes { get; }
        double Pressure { get; }
        double Temperature { get; }
        string Title { get; }
        s3.AirMedium OriginContext { get; }
        eaba.SpectrumContext RenderContext { get; }
        s3.SampledScale ContextA { get; }
        s3.SampledScale ContextB { get; }
        /// <summary>
        /// The three ear heights are settable and are the values that IShapeModel.EarAnchor chooses
        /// between; EarHeightUpdated is the event that goes with them.
        /// </summary>
        double EarHeightSitting { get; set; }
        double EarHeightStanding { get; set; }
        double EarHeightCustom { get; set; }
        ValueFunc ValueFunction { get; }
        GlobalNetwork soundGroupManager { get; }

        // Methods
        System.Drawing.RectangleF GetBounds();
        double GetMaxRadius();

        void RaiseProperty(ProjectChangedEventArgs2 args);

        void RaiseOwnerChanged(object sender);
        bool HasSoundSources();
        void ResolveNoiseLevels(NumberedPoint receiver);
        void RemoveReceiver(NumberedPoint receiver);
        void SetSelected(object sender, ICanvasItem item);
        /// <summary>
        /// The region is given as left, top, right and bottom edges rather than as a start and end
        /// point like IShapeModel.BuildItemsFor, and the result is a materialized List.
        /// </summary>
        System.Collections.Generic.List<Sample> GetSoundSourceFrames(double left, double top, double right, double bottom, ViewFlags2 flags, double resolution);
        System.Collections.Generic.List<ICanvasItem> GetAllObjects();
    }

    [System.FlagsAttribute()]
    public enum DisplayMode
    {
        /// <summary>
        /// None is 0, and Enum.HasFlag(None) returns true for any value, so testing for None
        /// requires comparing with == DisplayMode.None. All sets the sixteen low bits.
        /// </summary>
        None = 0,
        All = 0xFF_FF,
    }

    /// <summary>
    /// The kind of a FilterCondition: a limit a sound source breaks or a warning about it (FocusNote words each).
    /// The slot numbers are explicit and run contiguously from 0 to 11. Slot0 to Slot2 read like BelowLowerLimit.
    /// </summary>
    public enum Slot
    {
        /// <summary>
        /// Because every value is written out, reordering the members or inserting new ones does
        /// not change any existing number.
        /// </summary>
        Slot0 = 0,
        Slot1 = 1,
        Slot2 = 2,
        MaxBoxCountByType = 3,
        MaxWeight = 4,
        MaxTiltAngle = 5,
        MinTiltAngle = 6,
        AboveUpperLimit = 7,
        BelowLowerLimit = 8,
        FilterInStandardMode = 9,
        PositiveHeadroom = 10,
        NewerVersionRecommended = 11,
    }

    /// <summary>
    /// How finely a noise spectrum is given (NoiseSpectrum.LevelType), ordered so that a higher
    /// number means a finer resolution: one broadband level, one per octave, one per third-octave band.
    /// </summary>
    public enum Level
    {
        Broadband = 0,
        PerOctave = 1,
        PerBand = 2,
    }

    /// <summary>
    /// What a project property change touched (ProjectChangedEventArgs2); an acoustics change
    /// also touches the spectrum, since the air medium is built from it.
    /// </summary>
    [System.FlagsAttribute()]
    public enum Access
    {
        /// <summary>
        /// Acoustics is 4 | 2 = 6, so Acoustics.HasFlag(Spectrum) is true, but a value holding only
        /// Spectrum does not pass HasFlag(Acoustics). All is 1 | 6 | 8 | 0x10 | 0x20 | 0x40 = 0x7F.
        /// </summary>
        Description = 1,
        Spectrum = 2,
        Acoustics = 4 | Spectrum,
        Loaded = 8,
        ResultsCleared = 0x10,
        Highlight = 0x20,
        GlobalFilter = 0x40,
        All = Description | Acoustics | Loaded | ResultsCleared | Highlight | GlobalFilter,
    }

    [System.FlagsAttribute()]
    public enum Scope
    {
        None = 0,
        Primary = 1,
        Secondary = 2,
        Tertiary = 4,
        /// <summary>
        /// Everything is 0xFFFF, which includes Primary | Secondary | Tertiary = 7 and every other
        /// bit up to 0x8000.
        /// </summary>
        Everything = 0xFF_FF,
    }

    /// <summary>
    /// Flags enum of single-bit change kinds plus two predefined combinations.
    /// </summary>
    [System.FlagsAttribute()]
    public enum Option
    {
        None = 0,
        /// <summary>
        /// The eleven named change kinds each hold one bit, from 0x1 up to 0x400. Example:
        /// PositionChanged | TiltChanged = 0x101; 0x101 &amp; MaskB = 0x100 and 0x101 &amp; MaskA =
        /// 0x100, so both masks keep only the tilt bit.
        /// </summary>
        PositionChanged = 1,
        HeightChanged = 2,
        HeightLimitChanged = 0x04,
        ConfigurationChanged = 0x08,
        LabelChanged = 0x10,
        Rigging = 0x20,
        Intermediate = 0x40,
        AzimuthChanged = 0x80,
        TiltChanged = 0x100,
        SourceCopied = 0x200,
        PinPointsChanged = 0x400,
        /// <summary>
        /// MaskA is 0xFF7E, which leaves out PositionChanged (0x1) and AzimuthChanged (0x80) but sets every other bit
        /// up to 0x8000, including bits that have no named flag.
        /// </summary>
        MaskA = 0xFF_7E,
        /// <summary>
        /// MaskB is 0x31E, which is HeightChanged | HeightLimitChanged | ConfigurationChanged | LabelChanged | TiltChanged | SourceCopied
        /// (0x2+0x4+0x8+0x10+0x100+0x200).
        /// </summary>
        MaskB = 0x0000_031E,
    }

    interface IDocumentStore
    {
        /// <summary>
        /// Loading takes the raw bytes together with a file name.
        /// </summary>
        IMediaInfo LoadDocument(byte[] data, string fileName);
        IPluginScope CreateState(IGraphicItem item);

        System.Collections.Generic.IEnumerable<string> GetDistinctFileNames(
            System.Collections.Generic.IEnumerable<ProjectFile> files);
        /// <summary>
        /// The create flag lets the caller choose whether a missing document is built on demand or
        /// the lookup only finds an existing one.
        /// </summary>
        SystemItemBase FindDocument(IMediaInfo info, bool create);

        SystemItemBase CreateModelFromName(string name);

        /// <summary>
        /// ListDocuments and TryLoadRawDefinition return an Optional, so a missing name or file is
        /// expressed as an empty result rather than through a separate check.
        /// </summary>
        EventRunner.Optional<IMediaInfo> ListDocuments(string name);

        /// <summary>
        /// The int version passed with the value store lets the reader handle a stored definition
        /// according to the version it was saved with.
        /// </summary>
        IMediaInfo ReadSystemDefinition(Persistence2.IValueStore store, int version);

        void Reset();

        EventRunner.Optional<s4sy.IQueryResult> TryLoadRawDefinition(string fileName);
    }
}
