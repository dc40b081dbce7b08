/*
 * Declares the data contracts that the Focus GUI code shares: small enums for display and state
 * choices, two concrete data classes (Track and ResultEntry), and many view, control and factory
 * interfaces. Factories hand out view interfaces, so consumers depend on contracts rather than on
 * concrete controls. Views take data mostly through setters or Set methods and report user actions
 * through Action events. Most of those events carry no payload, so a handler has to read the
 * view's properties to learn what happened. The only state held here is in the fields of Track and
 * ResultEntry; everything else is a contract.
 */
using System;
using System.Collections.Generic;
using BRASATRA.Focus.GUI.Interfaces;
using s3g;
using S4.Core;
using s4dtg;
using s4dti;
using s4si;
using s4syui;

namespace BRASATRA.Focus.Data
{
    /// <summary>
    /// Compact has the value 0, so a ViewMode field that was never assigned reads as Compact;
    /// inserting a member before it would shift the stored numbers of every later member.
    /// </summary>
    public enum ViewMode
    {
        Compact,
        Detailed,
        Expanded
    }

    public interface IRecordKey
    {
        System.String Name { get; }

        System.UInt64 Key { get; }
    }

    /// <summary>
    /// Tags, Groups, IsLocked and IsReadOnly have setters only, so a caller that needs to know the
    /// current tags or groups has to keep its own copy. Page and PageCount are independent settable
    /// integers, and the contract does not tie one to the other.
    /// </summary>
    public interface IFilterPanel
    {
        List<System.String> Tags { set; }

        System.Int32 Page { get; set; }

        System.Int32 PageCount { get; set; }

        IList<IGroupItem> Groups { set; }

        IList<System.UInt64> SelectedKeys { get; set; }

        System.Boolean IsBusy { get; set; }

        System.Boolean IsLocked { set; }

        ViewMode Mode { get; set; }

        System.Boolean IsReadOnly { set; }

        System.Boolean IsExpanded { get; set; }

        System.Boolean IsVisible { get; set; }

        /// <summary>
        /// Neither CancelRequested nor ApplyRequested passes arguments, so an apply handler reads
        /// SelectedKeys, Page and Mode back from the panel to find out what the user chose.
        /// </summary>
        event Action CancelRequested;

        event Action ApplyRequested;

        void Start();

        void Stop();
    }

    public interface IMeasurement
    {
        Int32 Index { get; }

        tldp Position { get; }

        Double Width { get; }

        Double Height { get; }
    }

    public interface IToolbarState
    {
        /// <summary>
        /// GetState returns a plain object while ApplyState takes a specific parameter type, so a
        /// caller that saves state and restores it later has to cast the saved value before passing
        /// it back.
        /// </summary>
        object GetState();

        void ApplyState(mjco state);

        System.Boolean IsEnabledA { get; set; }

        System.Boolean IsEnabledB { get; set; }

        System.Boolean IsEnabledC { get; set; }

        event Action Opened;

        event Action Closed;
    }

    public interface IDispatcher
    {
        /// <summary>
        /// Post and the void PostAction return nothing to the caller, while the generic PostAction
        /// returns a value of the function's result type, so that overload is the one to use when
        /// the caller needs an answer back.
        /// </summary>
        void Post(Action action);

        void PostAction(Action action);

        T PostAction<T>(Func<T> func);

        object Dispatch(object message);
    }

    public interface IStatusReporter
    {
        event Action<System.String> StatusChanged;

        event Action Refreshed;

        event Action Failed;

        void Report();

        object Status { get; }
    }

    public interface IViewFactory
    {
        /// <summary>
        /// The tracks are passed as an IEnumerable, so a lazily built sequence is evaluated
        /// whenever the implementation enumerates it, not at the moment of the call.
        /// </summary>
        IStatusReporter CreateView(IEnumerable<Track> tracks);
    }

    public interface ISelectionPanel
    {
        event Action SelectionChanged;

        void SelectAll();

        void ClearSelection();

        IEnumerable<object> GetSelection();
    }

    public interface ISearchPanel
    {
        System.Boolean IsSearching { get; set; }

        event Action SearchRequested;

        void SetQuery(string query);

        IEnumerable<object> GetResults();
    }

    public interface IMessageSink
    {
        void ShowMessage(System.String message);

        void ShowValue(object value);

        void ShowEmpty();

        void ShowError();
    }

    public interface IReportPanel
    {
        object Model { get; }

        event Action Loaded;

        event Action Exported;

        event Action Printed;

        void SetModel(object model);

        void SetHeader(object header);

        void SetFooter(object footer);

        void Export();

        void Print();

        void Refresh();

        void Clear();
    }

    public interface IListSource
    {
        IEnumerable<ResultEntry> Items { get; set; }

        object Source { get; }
    }

    public interface IDetailPanel
    {
        object Detail { get; }

        event Action DetailChanged;

        void SetWidth(int width);

        void SetHeight(int height);

        void SetDepth(int depth);

        void SetOffset(int offset);
    }

    /// <summary>
    /// Because this interface extends IDisposable, its owner has to dispose it. All eleven events
    /// are parameterless, so handlers query GetPosition, Volume or Speed for the current details.
    /// </summary>
    public interface IPlaybackControl : IDisposable
    {
        object GetPosition();

        Double Volume { get; set; }

        Double Speed { get; set; }

        event Action Played;

        event Action Paused;

        event Action Stopped;

        event Action Seeked;

        event Action Buffering;

        event Action Buffered;

        event Action Ended;

        event Action Looped;

        event Action Muted;

        event Action Unmuted;

        event Action Error;
    }

    public interface IStateProvider
    {
        IAssetView GetState();
    }

    public interface IContextProvider
    {
        ITextEditor GetContext();
    }

    public enum Alignment
    {
        Left,
        Center,
        Right
    }

    /// <summary>
    /// Members run from 0 to 3 in ascending order, so numeric comparison orders them Lowest &lt;
    /// Low &lt; Normal &lt; High, and an unassigned Priority is Lowest.
    /// </summary>
    public enum Priority
    {
        Lowest,
        Low,
        Normal,
        High
    }

    /// <summary>
    /// Every property here is write-only. Both IEditorPanel and ITextEditor extend this interface,
    /// so any text editor also exposes Caption, Opacity, Bind and the four window events.
    /// </summary>
    public interface IPropertyPanel
    {
        System.String Caption { set; }

        Priority PanelPriority { set; }

        Double Opacity { set; }

        Alignment PanelAlignment { set; }

        event Action Showing;

        event Action Hiding;

        event Action Resized;

        event Action Moved;

        void Bind(object source);
    }

    public interface IEditorPanel : IPropertyPanel
    {
        object GetEditor();
    }

    public interface ITextEditor : IPropertyPanel
    {
        /// <summary>
        /// Text can be set either through SetText with an object or through the Text setter with a
        /// string; TextChanged reports the new string to handlers.
        /// </summary>
        void SetText(object value);

        System.String Text { get; set; }

        event Action<System.String> TextChanged;
    }

    public interface IEditorProvider
    {
        ITextEditor CreateEditor();
    }

    public interface IRenderer
    {
        void BeginRender();

        void EndRender();

        void Render(Double x, Double y, TimeSpan start, TimeSpan duration);
    }

    public interface IRendererProvider
    {
        IRenderer CreateRenderer();
    }

    public interface IPager
    {
        Int32 CurrentPage { get; set; }

        Int32 TotalPages { get; set; }

        void NextPage();

        void PreviousPage();
    }

    public interface IPagerProvider
    {
        IPager CreatePager();
    }

    public interface IGridControl
    {
        void SetRowData(object rows);

        void SetColumnData(object columns);

        void SetGridVisible(bool visible);
    }

    public interface IListControl
    {
        void AddItem(object item);

        void RemoveItem(object item);

        void UpdateItem(object item);

        void SetItems(object items);

        object GetItems();
    }

    public interface IChartControl
    {
        void SetValue(double value);

        event Action<double> ValueChanged;

        event Action<bool> VisibilityChanged;

        void SetVisible(bool visible);

        void SetValues(IEnumerable<Double> values);
    }

    public interface IPanelProvider
    {
        ITreeView CreatePanel();
    }

    public interface IGroupItem
    {
        System.String GroupName { get; }

        IEnumerable<IRecordKey> Members { get; }
    }

    public enum Visibility
    {
        /// <summary>
        /// Visible has the value 0, so a Visibility that was never assigned means Visible.
        /// </summary>
        Visible,
        Hidden
    }

    public enum ItemState
    {
        /// <summary>
        /// None has the value 0 and is the default. IAssetView exposes State and raises
        /// StateChanged with one of these values.
        /// </summary>
        None,
        Active,
        Inactive
    }

    public enum SortDirection
    {
        Ascending,
        Descending
    }

    /// <summary>
    /// Plain mutable holder of track data. A new Track has null strings, a null Cover and both
    /// flags false. Cover is a System.Drawing.Image, which is IDisposable, and Track has no
    /// disposal of its own, so whoever creates the image must dispose it.
    /// </summary>
    public class Track
    {
        private System.String title;
        private System.String artist;
        private System.String album;
        private System.String genre;
        private System.Drawing.Image cover;
        private System.Boolean isSelected;
        private System.Boolean isHighlighted;

        public System.String Title
        {
            get { return title; }
            set { title = value; }
        }

        public System.String Artist
        {
            get { return artist; }
            set { artist = value; }
        }

        public System.String Album
        {
            get { return album; }
            set { album = value; }
        }

        public System.String Genre
        {
            get { return genre; }
            set { genre = value; }
        }

        public System.Drawing.Image Cover
        {
            get { return cover; }
            set { cover = value; }
        }

        public System.Boolean IsSelected
        {
            get { return isSelected; }
            set { isSelected = value; }
        }

        public System.Boolean IsHighlighted
        {
            get { return isHighlighted; }
            set { isHighlighted = value; }
        }
    }

    /// <summary>
    /// Both setters are private and only the constructor calls them, so an entry cannot change
    /// after it is created. Neither argument is checked, so a null text is stored as given.
    /// </summary>
    public class ResultEntry
    {
        private Category category;
        private System.String text;

        public ResultEntry(Category category, System.String text)
        {
            Category = category;
            Text = text;
        }

        public Category Category
        {
            get { return category; }
            private set { category = value; }
        }

        public System.String Text
        {
            get { return text; }
            private set { text = value; }
        }
    }

    public enum Category
    {
        /// <summary>
        /// General has the value 0, so it is the Category of any default-initialized value.
        /// </summary>
        General,
        Audio,
        Video,
        Image,
        Document
    }

    public interface IInputField
    {
        void SetValue(object value);

        object GetValue();

        void SetPlaceholder(System.String placeholder);
    }

    public interface IFormFactory
    {
        ITextEditor CreateTextEditor();

        object CreateControl(Type type);

        IInputField CreateInputField(string name, string label);
    }

    public interface IToggleControl
    {
        void SetState(object state);

        void SetValue(object value);

        void Enable();

        void Disable();

        object GetValue();

        event Action Toggled;

        System.Boolean IsOn { get; set; }
    }

    /// <summary>
    /// Assets takes (id, name) pairs and has a setter only, while SelectedId and State can be read
    /// back. AssetAdded, AssetRemoved and AssetSelected carry the UInt64 id, matching the first
    /// item of each pair.
    /// </summary>
    public interface IAssetView
    {
        IList<Tuple<System.UInt64, System.String>> Assets { set; }

        UInt64 SelectedId { get; set; }

        ItemState State { get; set; }

        System.Boolean IsLoaded { get; set; }

        object GetAsset();

        event Action<System.UInt64> AssetAdded;

        event Action<System.UInt64> AssetRemoved;

        event Action<ItemState> StateChanged;

        event Action Reloaded;

        event Action<System.UInt64> AssetSelected;

        event Action Cleared;

        event Action<System.String> AssetRenamed;
    }

    /// <summary>
    /// Thirteen flags, A through M, are paired with six reset methods, A through F, and four change
    /// events, A through D; flags G through M have no reset method with a matching letter, and
    /// flags E through M have no change event with a matching letter.
    /// </summary>
    public interface IFlagPanel
    {
        System.Boolean FlagA { get; set; }

        System.Boolean FlagB { get; set; }

        System.Boolean FlagC { get; set; }

        System.Boolean FlagD { get; set; }

        System.Boolean FlagE { get; set; }

        System.Boolean FlagF { get; set; }

        System.Boolean FlagG { get; set; }

        System.Boolean FlagH { get; set; }

        System.Boolean FlagI { get; set; }

        System.Boolean FlagJ { get; set; }

        System.Boolean FlagK { get; set; }

        System.Boolean FlagL { get; set; }

        System.Boolean FlagM { get; set; }

        void ResetA();

        void ResetB();

        void ResetC();

        void ResetD();

        void ResetE();

        void ResetF();

        event Action FlagChangedA;

        event Action FlagChangedB;

        event Action FlagChangedC;

        event Action FlagChangedD;
    }

    public interface IMapView
    {
        System.Boolean IsZoomEnabled { set; }

        /// <summary>
        /// AddLayer takes a whole CellKey, while RemoveLayer and SetLayers take only UInt64 ids, so
        /// the key's Id is what names a layer once it has been added.
        /// </summary>
        void AddLayer(CellKey key, System.Boolean visible);

        void RemoveLayer(System.UInt64 id);

        void ClearLayers();

        void SetLayers(IEnumerable<System.UInt64> ids);

        System.Boolean IsPanEnabled { set; }

        System.UInt64 CenterId { set; }


        /// <summary>
        /// Select takes the id together with an explicit selected flag, so the same call both sets
        /// and clears the selection of one id.
        /// </summary>
        void Select(UInt64 id, Boolean selected);


        Tuple<int, int> Viewport { set; }

        wvst NorthTile { set; }

        wvst SouthTile { set; }

        wvst EastTile { set; }

        wvst WestTile { set; }

        wvst NorthEastTile { set; }

        wvst SouthWestTile { set; }

        event tldv<System.UInt64> RegionEntered;

        event tldv<System.UInt64> RegionLeft;
    }

    public interface IStatusPanel
    {
        System.Collections.Generic.IEnumerable<object> GetStatusItems();

        System.Boolean IsOnline { get; set; }

        System.Boolean IsSyncing { get; set; }

        System.Boolean IsAlerting { get; set; }

        event System.Action Connected;

        event System.Action Disconnected;
    }

    public interface ITagInput
    {
        void AddTag(object tag);

        object GetTags();

        System.Boolean IsReadOnly { set; }
    }

    public interface ITreeView
    {
        IEnumerable<System.String> Nodes { set; }

        System.Int32 Depth { get; set; }

        event System.Action<System.Int32> NodeExpanded;

        event System.Action NodeCollapsed;

        obnw Root { get; }

        object GetSelected();
    }

    /// <summary>
    /// Most settings are plain get/set properties that sit beside Apply. Scale can be changed
    /// either through its setter or through SetScale.
    /// </summary>
    public interface IConfigPanel
    {
        event System.Action<System.String> SettingChanged;

        void Load(System.String source);

        System.String Name { get; set; }

        System.Int32 Version { get; set; }

        tldp Origin { get; set; }

        System.Double Scale { get; set; }

        SortDirection Direction { get; set; }

        System.Int32 Retries { get; set; }


        System.Double Timeout { get; set; }


        System.Double Delay { get; set; }

        System.Double Threshold { get; set; }

        void SetScale(System.Double scale);

        void SetItems(IEnumerable<IMeasurement> items);

        void Apply();

        void SetEnabled(Boolean enabled);

        void SetContext(object context);
    }

    public interface IProgressControl
    {
        void Start();

        void Stop();

        void SetProgress(Double progress);

        Int32 Steps { get; }


        /// <summary>
        /// The bounds are given as left, top, width and height, not as two corner points, so a
        /// right edge of 300 at left 100 is passed as width 200.
        /// </summary>
        void SetBounds(Double left, Double top, Double width, Double height);

        void SetLabel(object label);

        object GetLabel();
    }

    public interface IListBinder
    {
        void BindObjects(IEnumerable<object> items);

        void BindIndices(IEnumerable<Int32> indices);

        object GetBinding();
    }

    public interface ISourceList
    {
        IEnumerable<object> GetSources();

        event Action SourceAdded;

        event Action SourceRemoved;

        event Action SourceChanged;
    }

    public interface IImageView
    {
        tldz Origin { get; }

        tldz Target { get; }

        System.Boolean IsSmooth { get; }


        System.Drawing.Bitmap Image { get; }

        System.Double Zoom { get; }

        System.Double Rotation { get; }

        tldz Anchor { get; }


        void Draw(System.Drawing.Bitmap bitmap, Double zoom, Double rotation, System.Double scale, tldz origin, tldz target, tldz anchor);

        event Action Drawn;

        event Action Cleared;

        void Reset();

        void Fit();
    }

    public enum ZoomLevel
    {
        Near,
        Medium,
        Far
    }

    public interface IAudioPlayer : IDisposable
    {
        void Open(System.String path);

        void SetVolume(Double volume);

        void SetPan(Double pan);

        void SetSpeed(Double speed);

        void SetPitch(Double pitch);

        void SetQuality(ZoomLevel quality);

        void Load(System.String path);

        void Unload(System.String path);

        void Play();

        void Pause();

        void Resume();

        void Stop();

        System.IObservable<System.Boolean> Playing { get; }

        System.IObservable<System.Boolean> Paused { get; }

        System.IObservable<System.Boolean> Looping { get; }

        System.IObservable<System.Boolean> Muted { get; }

        System.IObservable<System.Boolean> Ready { get; }

        System.IObservable<System.Boolean> Failed { get; }


        event Action<ZoomLevel> QualityChanged;

        event Action<System.String> SourceChanged;

        event Action Ended;

        event Action<System.Double> VolumeChanged;

        event Action<System.Double> PanChanged;

        event Action<System.Double> SpeedChanged;

        event Action<System.Double> PitchChanged;
    }

    /// <summary>
    /// Extends IAudioPlayer, so a stereo player also carries the general volume, pan, speed and
    /// pitch controls, their events, and a single Dispose. The per-channel, balance and crossfade
    /// setters and events are added on top of those.
    /// </summary>
    public interface IStereoPlayer : IDisposable, IAudioPlayer
    {
        System.IObservable<System.Boolean> LeftActive { get; }

        System.IObservable<System.Boolean> RightActive { get; }

        System.IObservable<System.Boolean> Balanced { get; }

        System.IObservable<System.Boolean> Crossfading { get; }


        void SetLeftVolume(System.Double volume);

        void SetRightVolume(System.Double volume);

        void SetBalance(System.Double balance);

        void SetCrossfade(System.Double crossfade);

        event Action<System.Double> LeftLevelChanged;

        event Action<System.Double> RightLevelChanged;

        event Action<System.Double> BalanceChanged;

        event Action<System.Double> CrossfadeChanged;
    }

    /// <summary>
    /// Mono counterpart of the stereo player: it inherits every IAudioPlayer member and adds only a
    /// mono volume, a mono pan and their change events.
    /// </summary>
    public interface IMonoPlayer : IDisposable, IAudioPlayer
    {
        void SetMonoVolume(System.Double volume);

        void SetMonoPan(System.Double pan);

        event Action<System.Double> MonoLevelChanged;

        event Action<System.Double> MonoPanChanged;
    }

    public interface IStereoFactory
    {
        IStereoPlayer CreateStereoPlayer();
    }

    public interface IMonoFactory
    {
        IMonoPlayer CreateMonoPlayer();
    }

    /// <summary>
    /// Holds IAudioPlayer instances added singly or through AddRange and is itself IDisposable.
    /// PositionChanged is the only event with a payload, and its double matches the parameter that
    /// Seek takes.
    /// </summary>
    public interface IPlaylist : IDisposable
    {
        event Action TrackAdded;

        event Action TrackRemoved;

        event Action Shuffled;

        event Action Finished;

        event Action<System.Double> PositionChanged;

        void Next();

        void Previous();

        void Add(IAudioPlayer player);

        void Remove(IAudioPlayer player);

        void AddRange(System.Collections.Generic.IEnumerable<IAudioPlayer> players);

        void Shuffle();

        void ClearTracks();

        void Seek(System.Double position);
    }

    public interface IPlaylistFactory
    {
        IPlaylist CreatePlaylist();
    }

    public interface IMessageLog
    {
        event Action<System.String> MessageLogged;

        void AppendLines(IEnumerable<System.String> lines);

        void AppendLine(string line);

        void AppendObject(object value);

        void Flush();

        void Rotate();

        object GetLog();
    }

    public interface ILogFactory
    {
        IMessageLog CreateLog();
    }

    public interface ITimeline
    {
        System.Double StartTime { get; set; }

        System.Double EndTime { get; set; }

        System.Boolean IsLooping { get; set; }


        event Action Started;

        event Action Ended;

        event Action Changed;

        void Play();

        void Stop();
    }

    public interface ITimelineFactory
    {
        ITimeline CreateTimeline();
    }

    public interface ITagView
    {
        System.String Label { get; set; }

        int Count { get; set; }

        event Action TagChanged;

        void SetTags(IEnumerable<System.String> tags);

        object GetTags();
    }

    public interface ITagViewFactory
    {
        ITagView CreateTagView();
    }

    public interface IMetaFactory
    {
        IMeta CreateMeta();
    }

    public interface IMeta
    {
        object GetMeta();
    }

    public interface IRouteFactory
    {
        IFooterPanel CreateRoute();
    }

    public interface IVolumeControl
    {
        Double Level { get; set; }

        event Action LevelChanged;
    }

    public interface ISliderPanel
    {
        /// <summary>
        /// Minimum is a Double but Maximum is an int, so a range that ends at a fraction, such as 0
        /// to 0.5, cannot be expressed through Maximum.
        /// </summary>
        Double Minimum { get; set; }

        int Maximum { get; set; }

        event Action ValueChanged;

        event Action DragStarted;

        event Action DragEnded;

        event Action Reset;

        void Increase();

        void SetValue(object value);

        void SetRange(object range);

        void Decrease();
    }

    public interface IFooterPanel
    {
        void Show();

        void SetMessage(object message);

        void SetStatus(object status);

        void Hide();

        event Action Shown;

        event Action Hidden;
    }

    public interface IToggleItem
    {
        System.Boolean IsChecked { get; set; }

        event Action CheckedChanged;
    }

    public interface IDialogFactory
    {
        IEditorPanel CreateDialog();
    }

    public interface IRetrieverFactory
    {
        jqsx CreateRetriever();
    }

    public interface IAttributeFactory
    {
        IToggleControl CreateAttribute();
    }

    public interface IFeedFactory
    {
        IListSource CreateFeed();
    }

    public interface IOverlayFactory
    {
        IDetailPanel CreateOverlay();
    }

    public interface ISystemDefinitionFactory
    {
        ISelectSystemDefinitionView CreateSelectionView();
    }

    public interface IPanelFactory
    {
        IFilterPanel CreatePanel();
    }

    public interface ISearchFactory
    {
        ISearchPanel CreateSearch();
    }

    public interface IReportFactory
    {
        IReportPanel CreateReport();
    }

    public interface IPlaybackFactory
    {
        IPlaybackControl CreatePlayback();
    }

    public interface IFlagFactory
    {
        IFlagPanel CreateFlagPanel();
    }

    public interface IChangeFactory
    {
        IChangeSystemView CreateChangeView();
    }

    public interface IConfigFactory
    {
        IConfigPanel CreateConfig();
    }

    /// <summary>
    /// Open takes a group definition, the root of the structure that runs from IGroupDef through
    /// ISectionDef and IColumnDef down to the cells.
    /// </summary>
    public interface IShell
    {
        void Open(IGroupDef group);

        void Navigate(int index, System.String target);

        object GetContent();
    }

    public interface IColumnDef
    {
        System.String Header { get; }

        System.String Key { get; }

        /// <summary>
        /// Cells, Columns, Sections and Labels are get-only IList properties, so the list reference
        /// cannot be replaced, yet callers can still add or remove elements through the IList
        /// itself.
        /// </summary>
        System.Collections.Generic.IList<aact> Cells { get; }

    }

    public interface ISectionDef
    {
        System.String Title { get; }

        System.Collections.Generic.IList<IColumnDef> Columns { get; }

        /// <summary>
        /// Selected is a settable string, not an index, so the section identifies the chosen item
        /// by its text; SelectionChanged carries no value, so handlers read Selected again.
        /// </summary>
        System.String Selected { get; set; }

        event System.Action SelectionChanged;
    }

    public interface IGroupDef
    {
        System.Collections.Generic.IList<ILabelDef> Labels { get; }

        System.String Caption { get; set; }

        System.Collections.Generic.IList<ISectionDef> Sections { get; }

        /// <summary>
        /// FlagsChanged passes the new ResultFlags value, which can be a combination of bits, not
        /// just one member.
        /// </summary>
        event System.Action<ResultFlags> FlagsChanged;
    }

    public interface ILabelDef
    {
        System.String Value { get; }

        System.String Label { get; }

    }

    /// <summary>
    /// Matched is 1 and Partial is 2, so both together give 3. Test with a bitwise AND or HasFlag
    /// rather than with equality, because 3 == Matched is false even though the Matched bit is set.
    /// </summary>
    [Flags]

    public enum ResultFlags
    {
        None = 0,
        Matched = 1,
        Partial = 2,
    }
}
