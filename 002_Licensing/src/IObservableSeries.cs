/*
 * Declares the contracts, enums and delegates for series, panels, frames, jobs and solvers, and
 * implements a store for modal window positions. ModalPositionStore holds positions in a
 * dictionary keyed by a letters-and-digits id. The constructor fills the dictionary from the XML
 * string in MainForm.Settings2.ModalWindowPositions. SetPosition and GetPosition work only in
 * memory, and Repaint writes the whole dictionary back as XML. Each id becomes an XML element
 * name, so ids are validated before they are stored or looked up. If reading the stored text
 * fails, the setting is reset to an empty string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using S4.Core;
using Point3D = S4.Core.Point3D;
using Geometry;

namespace Licensing
{
    /// <summary>
    /// The out modifier makes T covariant, so a series of a more derived ITaggable type can be used
    /// where a series of a base ITaggable type is expected.
    /// </summary>
    internal interface IObservableSeries<out T> where T : ITaggable
    {
        System.Collections.Generic.IEnumerable<T> Items { get; }
        event System.Action<System.Collections.Generic.IEnumerable<T>> ItemsAdded;
        event System.Action<System.Collections.Generic.IEnumerable<T>> ItemsRemoved;
        PlaybackState2 Summary { get; }
        void Refresh();
    }

    internal interface IPresetSource : ITaggable
    {
        Point2D Primary { get; }
        Point2D Secondary { get; }
        string Label { get; }
        event System.Action Opened;
        event System.Action Saved;
        event System.Action Closed;
    }

    internal interface IExecutableNode : ITaggable
    {
        ObjectId Header { get; }
        PositionOrientation2 Body { get; }
        Point3D Footer { get; }
        bool IsReady { get; }
        int Priority { get; }
        event System.Action Completed;
        void Execute();
    }

    /// <summary>
    /// Many interfaces in this namespace extend this one, so any of them can carry an untyped Tag
    /// object.
    /// </summary>
    public interface ITaggable
    {
        object Tag { get; }
    }

    public enum ItemState2
    {
        /// <summary>
        /// Unset is 0, so a field or array element of this enum that was never assigned reads as
        /// Unset.
        /// </summary>
        Unset = 0,
        Pending = 1,
        Active = 2,
        Paused = 3,
        Closed = 4
    }

    public interface IEditableItem : ITaggable
    {
        ObjectId Header { get; }
        Point2D StartPoint { get; set; }
        Point2D EndPoint { get; set; }
        Point2D ControlPoint { get; set; }
        double Length { get; }
        Anchor Style { get; set; }
        System.Collections.Generic.ICollection<CurveSegment> Children { get; }
        string Name { get; set; }
        event System.Action<string> NameChanged;
        event System.Action<ItemState2> StateChanged;
        void Apply();
    }

    internal interface IGroupNode2 : ITaggable
    {
        ObjectId Header { get; }
        PositionOrientation2 Body { get; }
        System.Collections.Generic.ICollection<IEditableItem> Members { get; }
        double Weight { get; }
        Point3D Anchor { get; }
        PlaneWithCoordinateSystem Bounds { get; }
        System.Collections.Generic.ICollection<CurveSegment> Children { get; }
        string Name { get; set; }
        IDelayHandler Options { get; }
        event System.Action<System.Collections.Generic.IEnumerable<IEditableItem>> ItemsAdded;
        event System.Action<System.Collections.Generic.IEnumerable<IEditableItem>> ItemsRemoved;
        event System.Action Started;
        event System.Action Finished;
        event System.Action<string> NameChanged;
        void Apply();
        double ComputeWeight(IEditableItem item, double first, double second);
    }

    internal interface IFrameSource : ITaggable
    {
        IScene Body { get; }
        System.Collections.Generic.ICollection<Body> Cells { get; }
        Point3D Origin { get; }
        Point3D Extent { get; }
        bool IsVisible { get; }
        event System.Action<Severity2> StateChanged;
        IFrameEntry Owner { get; }
        string Name { get; }
        string Description { get; }
        event System.Action Refreshed;
    }

    /// <summary>
    /// IFrameEntry.Parent returns an IFrameSource, and IFrameSource.Owner returns an IFrameEntry,
    /// so the two types refer to each other.
    /// </summary>
    internal interface IFrameEntry
    {
        IScene Center { get; }
        Point3D Size { get; }
        System.Collections.Generic.IEnumerable<System.Tuple<string, double>> Samples { get; }
        int Index { get; set; }
        double Scale { get; }
        string Caption { get; }
        event System.Action Changed;
        IFrameSource Parent { get; }
        void Reset();
    }

    internal interface IPanelModel : ITaggable, IKeyHolder
    {
        PositionOrientation2 Layout { get; }
        System.Collections.Generic.IEnumerable<IFrameSource> Frames { get; }
        System.Collections.Generic.IEnumerable<IFrameEntry> Entries { get; }
        System.Collections.Generic.IEnumerable<IPlacement> Groups { get; }
        Point3D Left { get; }
        Point3D Right { get; }
        string Name { get; set; }
        string Title { get; }
        IFrameSource Focus { get; }
        event System.Action<System.Collections.Generic.IEnumerable<IFrameSource>> FramesAdded;
        event System.Action<System.Collections.Generic.IEnumerable<IFrameSource>> FramesRemoved;
        event System.Action<System.Collections.Generic.IEnumerable<IFrameEntry>> EntriesAdded;
        event System.Action<System.Collections.Generic.IEnumerable<IFrameEntry>> EntriesRemoved;
        event System.Action<System.Collections.Generic.IEnumerable<IPlacement>> GroupsAdded;
        event System.Action<System.Collections.Generic.IEnumerable<IPlacement>> GroupsRemoved;
        event System.Action<string> NameChanged;
        void Rebuild();
        s4soas.SearchPhase Theme { get; }
    }

    internal interface IPositionable
    {
        PlaneWithCoordinateSystem Location { get; }
        event System.Action Moved;
    }

    internal interface IScalable
    {
        double Factor { get; }
        event System.Action Scaled;
    }

    public interface IValueHolder3
    {
        object Value { get; }
        void Assign(object value);
        void Accept(object value);
        void Clear();
        event System.Action<object> ValueChanged;
    }

    /// <summary>
    /// IOpener.Open returns this type, and because it extends IDisposable, callers can end the
    /// subscription with Dispose or a using block.
    /// </summary>
    internal interface ISubscription2 : System.IDisposable
    {
        event System.Action Connected;
        event System.Action Disconnected;
    }

    internal interface IOpener
    {
        ISubscription2 Open(ISoundSourceItem item);
    }

    internal interface ILookup
    {
        ICanvasItem Find(string name);
    }

    internal interface IPanelFactory
    {
        IPanelModel Create(ISoundSourceItem item);
    }

    internal interface IReader
    {
        IProvider Read(IEditableDocument document);
    }

    internal interface IFlags
    {
        bool IsLocked { get; }
        bool IsHidden { get; }
        bool IsSelected { get; }
        double Width { get; }
        double Height { get; }
    }

    internal interface IFlagProvider
    {
        IFlags Evaluate(IPanelModel panel);
    }

    internal interface IEvaluator
    {
        IVoiceStatus Compute(IPanelModel panel);
    }

    internal enum Stage
    {
        Initial = 0,
        Middle = 1,
        Final = 2
    }

    internal interface IRefreshable4 : IFrameSource, ITaggable
    {
        void Update();
    }

    internal interface IToggleable : IPlacement
    {
        void Toggle();
        event System.Action<bool> StateToggled;
    }

    internal interface IPoint
    {
        double X { get; set; }
        Point2D Unit { get; set; }
    }

    internal interface IPointFactory
    {
        IPoint Create(Point2D unit, double x);
    }

    internal interface IGroupState
    {
        bool IsComplete { get; }
        System.Collections.Generic.IEnumerable<IPanelModel> Members { get; }
        event System.Action<System.Collections.Generic.IEnumerable<IPanelModel>> MembersChanged;
    }

    internal interface IAnalyzer
    {
        AudienceZone Analyze(IGroupNode2 group);
    }

    internal interface IConnector
    {
        IToggleable Connect(IPoint point, IRefreshable4 target);
    }

    internal interface ISourceList
    {
        event System.Action<System.Collections.Generic.IEnumerable<PairedItem>> ItemsAdded;
        event System.Action<System.Collections.Generic.IEnumerable<PairedItem>> ItemsRemoved;
        System.Collections.Generic.IEnumerable<PairedItem> Items { get; }
    }

    internal interface IListProvider
    {
        ISourceList GetList(BRASATRA.SoundSources.DllInterfaceTypes.IMouseHandles handles);
    }

    internal interface IResolver3
    {
        EditorBase Resolve(ISoundSourceItem item);
    }

    internal interface ITargetFinder
    {
        IPlacement FindTarget(IPanelModel panel);
    }

    internal interface IInputSource
    {
        event ValueChangedHandler2 Changed;
        event System.Action Ended;
        void Start(ViewportSettings settings);
        void Stop();
    }

    internal interface IMetrics
    {
        global::s3.AirMedium Baseline { get; }
        global::s3.SampledScale Minimum { get; }
        s4si.SignalContext MinimumPoint { get; }
        global::s3.SampledScale Maximum { get; }
        s4si.SignalContext MaximumPoint { get; }
        s4si.TransferFunction Step { get; }
    }

    internal interface IDataMapper
    {
        void Store(ISourceGroup group, System.Collections.Generic.IList<double> values);
        System.Collections.Generic.IList<double> Load(ISourceGroup group);
    }

    /// <summary>
    /// Single bits run from 1 to 16, and the combined members are their bitwise unions. For
    /// example, OptionsABC = 7 = 1 | 2 | 4, and OptionsABCD = 15 adds 8.
    /// </summary>
    [System.Flags]
    public enum ViewFlags2
    {
        None = 0,
        OptionA = 1,
        OptionB = 2,
        OptionC = 4,
        OptionD = 8,
        OptionE = 16,
        /// <summary>
        /// AllBits and All both equal 31, which is 1 + 2 + 4 + 8 + 16. Either one therefore tests
        /// true for every single option.
        /// </summary>
        AllBits = 31,
        OptionsAB = 3,
        OptionsABC = 7,
        OptionsABCD = 15,
        All = 31
    }

    internal interface IHost
    {
        SpectrumSample Config { get; set; }
        void Load(System.Collections.Generic.IEnumerable<ISoundSourceItem> items);
        System.Windows.Forms.Form Window { get; set; }
    }

    internal interface IBatchWriter2 : System.IDisposable
    {
        void Write(Point3D point);
        void Flush();
    }

    internal interface IController
    {
        ValueFunc Calculator { get; set; }
        event ContextChangedHandler Changed;
        void Start(RenderOptions options);
        void Stop();
    }

    /// <summary>
    /// Like ValueChangedHandler2 and ChangeHandler, this delegate uses a sender-plus-payload
    /// signature. IController.Changed, IInputSource.Changed and IJobQueue.Completed are declared
    /// with these delegates.
    /// </summary>
    internal delegate void ContextChangedHandler(object sender, BitmapCache cache);

    internal delegate void ValueChangedHandler2(object sender, ImageState state);

    internal delegate double ValueFunc(Sample sample);

    internal delegate double PairFunc(Sample sample, ISoundSourceItem item);

    internal delegate double[] ArrayFunc(Sample sample, s3.LogScaleFactory.LogResolution kind);

    /// <summary>
    /// Returns two values through out parameters instead of a return value. The handler must assign
    /// both before it returns.
    /// </summary>
    internal delegate void OutputPairHandler(out double first, out double second);

    public interface IExportableNode : Agents.IWorkItem
    {
        ISourceGroup Result { get; }
    }

    public interface IResolverFactory2
    {
        IExportableNode Create(ISourceGroup group);
    }

    internal interface IRenderableSource : Agents.IWorkItem
    {
        global::s3.AirMedium Data { get; }
    }

    /// <summary>
    /// The Priority exposed here matches the ThreadPriority argument passed to
    /// IWorkerFactory.Create.
    /// </summary>
    internal interface IThreadWorker : System.IDisposable
    {
        System.Threading.ThreadPriority Priority { get; }
    }

    internal interface IWorkerFactory
    {
        /// <summary>
        /// This factory takes validity first and model second. IJobRunnerFactory.Create takes them
        /// in the reverse order, so check the argument order when switching between the two.
        /// </summary>
        IThreadWorker Create(IValidity validity, IDataModel model, IItemGroup items, IGainHandle gain, ISolver solver, bool flag, System.Threading.ThreadPriority priority);
    }

    internal interface IJobQueue
    {
        event ChangeHandler Completed;
        event System.Action Cancelled;
        void Enqueue(LayoutParams parameters);
        void Process();
    }

    internal interface ISolver
    {
        SpectrumResult Solve(ISourceGroup group, System.Collections.Generic.IList<Sample> samples, s4si.SignalContext template, System.Collections.Generic.IList<s4si.TransferFunction> spectra, System.Collections.Generic.IList<double> values, global::s3.AirMedium interval, s4si.SignalContext reference);
    }

    internal interface ISolverFactory
    {
        ISolver Create();
    }

    internal interface IJobRunner : s4ob.IMappingSink, System.IDisposable
    {
        void Run(IExportableNode node, SoundSourceData data);
        void Cancel(IExportableNode node);
        System.Threading.ThreadPriority Priority { get; }
    }

    internal interface IJobRunnerFactory
    {
        IJobRunner Create(IDataModel model, IValidity validity, IItemGroup items, IGainHandle gain, ISolver solver, bool flag, System.Threading.ThreadPriority priority);
    }

    internal interface IPipeline
    {
        s4sogll.Channel Settings { get; }
        bool Validate();
        void Load(System.Collections.Generic.List<s4ob.Record> records);
        void Bind(System.Collections.Generic.IList<s4si.TransferFunction> spectra);
    }

    internal interface IConfigBuilder
    {
        IDataModel Build(IStatusReporter reporter);
    }

    internal interface IItemGroup : Agents.IWorkItem
    {
        void SetItems(System.Collections.Generic.IList<Sample> items);
        System.Collections.Generic.IList<Sample> Items { get; }
        event System.Action Changed;
        event System.Action Cleared;
    }

    internal interface IItemGroupProvider
    {
        IItemGroup Create();
    }

    internal interface IStateView
    {
        EnergyHistogram Current { get; }
        EnergyHistogram Previous { get; set; }
        ViewFlags2 Mode { get; set; }
        LayoutParams Owner { get; }
    }

    internal interface ISourceFactory2
    {
        IDataModel Create();
    }

    internal interface IPairTracker : System.IDisposable
    {
        System.Collections.Generic.IEnumerable<System.Tuple<IExecutableNode, Sample>> Pairs { get; }
        event System.Action Changed;
    }

    public interface IProvider2 : Agents.IWorkItem
    {
        s4si.SignalContext Source { get; }
    }

    internal interface IScopeFactory2
    {
        System.IDisposable Begin(IGainHandle gain);
    }

    internal interface IStreamSource
    {
        IValidity Create();
    }

    internal interface IValidity : Agents.IWorkItem
    {
        bool IsValid { get; }
    }

    public interface IRange : Agents.IWorkItem
    {
        bool IsActive { get; }
        double Threshold { get; }
    }

    internal interface ISubscriber
    {
        System.IDisposable Subscribe(IGainController controller);
    }

    internal delegate void ChangeHandler(object sender, IStateView state);

    /// <summary>
    /// The MEF Export attribute lets a composition container create this class and supply it
    /// wherever the class type is imported.
    /// </summary>
    [System.ComponentModel.Composition.Export]
    internal class ModalPositionStore : s4gco.IPositionSettings, IRepaintable
    {
        /// <summary>
        /// Each key is a window id and is also written as an XML element name. An entry stays in
        /// memory and is not persisted until Repaint runs.
        /// </summary>
        private readonly Dictionary<string, s4gco.WindowPosition> positions;

        /// <summary>
        /// If the stored setting is null or empty, the store starts with no positions. Otherwise
        /// Load parses it, and any exception clears the setting so the same bad text is not read
        /// again on the next start. Entries added before the exception stay in the dictionary.
        /// </summary>
        public ModalPositionStore()
        {
            positions = new Dictionary<string, s4gco.WindowPosition>();
            if (string.IsNullOrEmpty(MainForm.Settings2.ModalWindowPositions))
            {
                return;
            }
            try
            {
                Load();
            }
            catch (Exception)
            {
                // Only the stored text is reset here. The dictionary keeps whatever AddPosition
                // managed to add before the failure, and the next Repaint writes those entries
                // back.
                MainForm.Settings2.ModalWindowPositions = "";
            }
        }

        /// <summary>
        /// Uses the indexer rather than Add, so a second call with the same id replaces the earlier
        /// position instead of throwing.
        /// </summary>
        public void SetPosition(string id, s4gco.WindowPosition position)
        {
            ValidateId(id);
            positions[id] = position;
        }

        /// <summary>
        /// The id is validated first, so an invalid id throws even when it could never have been
        /// stored. An id that is not found returns the default Optional value.
        /// </summary>
        public Optional<s4gco.WindowPosition> GetPosition(string id)
        {
            ValidateId(id);
            if (positions.ContainsKey(id))
            {
                return (Optional<s4gco.WindowPosition>)positions[id];
            }
            return default(Optional<s4gco.WindowPosition>);
        }

        /// <summary>
        /// This is the only path that persists positions. It rebuilds the whole XML from the
        /// dictionary and overwrites the previous setting.
        /// </summary>
        public void Repaint()
        {
            SaveToSettings();
        }

        /// <summary>
        /// The checks run in order: the character test, then the length test, then the
        /// first-character test. An empty id passes Any because it has no characters, and the
        /// Length check catches it before id[0] could throw. For example, "Options2" passes, while
        /// "2Options" and "My Form" throw.
        /// </summary>
        private static void ValidateId(string id)
        {
            // Ids may contain only letters and digits. Whitespace, '|' and punctuation would break
            // the element-name encoding. An empty id, or one starting with a digit, is also
            // rejected. A null id throws from Any before this message is reached.
            if (id.Any(c => !char.IsLetterOrDigit(c)) || id.Length == 0 || char.IsDigit(id[0]))
            {
                throw new ArgumentException("The control info id can only contain letters and numbers. No whitespace!");
            }
        }

        private void SaveToSettings()
        {
            // The document is serialized to a string because the setting stores text rather than
            // an XDocument.
            string xml = ToXmlString(ToXDocument());
            MainForm.Settings2.ModalWindowPositions = xml;
        }

        private static string ToXmlString(XDocument document)
        {
            // A plain StringWriter reports UTF-16, which XDocument.Save would write into the
            // declaration. This writer reports UTF-8 so the saved text declares utf-8.
            Utf8StringWriter writer = new Utf8StringWriter(new StringBuilder(), Encoding.UTF8);
            // DisableFormatting writes the XML without indentation or line breaks.
            document.Save(writer, SaveOptions.DisableFormatting);
            return writer.ToString();
        }

        /// <summary>
        /// Builds a root element with one child per entry. The child's name is the id, and its text
        /// is X|Y|Width|Height. For example, id "Options" with X=10, Y=20, Width=300 and Height=200
        /// becomes &lt;Options&gt;10|20|300|200&lt;/Options&gt;. Children appear in the
        /// dictionary's enumeration order.
        /// </summary>
        private XDocument ToXDocument()
        {
            return new XDocument(
                new XElement("root",
                    positions.Select(entry => new XElement(entry.Key,
                        string.Format("{0}|{1}|{2}|{3}", entry.Value.X, entry.Value.Y, entry.Value.Width, entry.Value.Height)))))
            {
                Declaration = new XDeclaration("1.0", "utf-8", null)
            };
        }

        private void Load()
        {
            // XDocument.Parse throws on malformed text, and Elements returns only the root's
            // direct children. Any exception here reaches the constructor's catch.
            foreach (XElement element in XDocument.Parse(MainForm.Settings2.ModalWindowPositions).Root.Elements())
            {
                AddPosition(element);
            }
        }

        /// <summary>
        /// Reverses the format written by ToXDocument. Fewer than four parts throws
        /// IndexOutOfRangeException, and a non-integer part throws FormatException. A repeated
        /// element name makes Dictionary.Add throw ArgumentException. Parts after the fourth are
        /// ignored.
        /// </summary>
        private void AddPosition(XElement element)
        {
            string[] parts = element.Value.Split('|');
            // Add is used here instead of the indexer, so a duplicate id in the stored XML aborts
            // loading rather than replacing the earlier entry.
            positions.Add(element.Name.ToString(), new s4gco.WindowPosition
            {
                X = int.Parse(parts[0]),
                Y = int.Parse(parts[1]),
                Width = int.Parse(parts[2]),
                Height = int.Parse(parts[3])
            });
        }

        /// <summary>
        /// StringWriter's Encoding property cannot be set, so this subclass overrides it to return
        /// the encoding passed in. ToString still returns the text collected in the StringBuilder.
        /// </summary>
        private class Utf8StringWriter : System.IO.StringWriter
        {
            private readonly Encoding encoding;

            public Utf8StringWriter(StringBuilder builder, Encoding encoding) : base(builder)
            {
                this.encoding = encoding;
            }

            /// <summary>
            /// XDocument.Save reads this property to choose the encoding name it writes in the XML
            /// declaration.
            /// </summary>
            public override Encoding Encoding
            {
                get { return encoding; }
            }
        }
    }
}
