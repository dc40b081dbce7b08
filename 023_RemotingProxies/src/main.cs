/*
 * Wraps report, signal network, source property and message interfaces in MarshalByRefObject
 * subclasses, so callers in another application domain reach them by reference. Most wrappers keep
 * the wrapped object and forward each member to it on every access. ReportGraphicsProxy is the
 * exception: it copies its two values once. Collection getters build a fresh list of new wrappers
 * on each call, so nested report objects are wrapped level by level as they are read.
 * Event-bearing wrappers subscribe to the wrapped object's events in their constructor and relay
 * them to handlers registered on the wrapper.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using BRASATRA.SoundSources.DllInterfaceTypes;
using System.Linq;

namespace RemotingProxies
{
    /// <summary>
    /// Forwards Position and Text to the wrapped paragraph on each read, so the values reflect the
    /// wrapped object at call time rather than at construction.
    /// </summary>
    internal class ReportParagraphProxy : MarshalByRefObject, IReportParagraph
    {
        private readonly IReportParagraph _paragraph;
        /// <summary>
        /// Set only when the wrapped paragraph is a MarshalByRefObject and otherwise left null;
        /// keeping it in a field keeps the sponsor referenced as long as this proxy is.
        /// </summary>
        LeaseSponsor proxy;

		public ReportParagraphProxy (IReportParagraph paragraph)
		{
		    // The as-cast yields null for objects that are not MarshalByRefObject, which skips
		    // sponsor creation. The wrapped object is still stored and used in either case.
		    MarshalByRefObject mbrParagraph = paragraph as MarshalByRefObject;
		    if (mbrParagraph != null)
		    {
		        proxy = new LeaseSponsor(mbrParagraph, this);
		    }
		    _paragraph = paragraph;
		}
        public int Position => _paragraph.Position;

        public string Text => _paragraph.Text;
    }

    /// <summary>
    /// Same forwarding pattern as the paragraph wrapper, with Level also read through to the
    /// wrapped heading.
    /// </summary>
    public class ReportHeadingProxy : MarshalByRefObject, IReportHeading
    {
        private readonly IReportHeading _heading;
        LeaseSponsor proxy;

		public ReportHeadingProxy (IReportHeading heading)
		{
		    MarshalByRefObject mbrHeading = heading as MarshalByRefObject;
		    if (mbrHeading != null)
		    {
		        proxy = new LeaseSponsor(mbrHeading, this);
		    }
		    _heading = heading;
		}
        public int Level => _heading.Level;

        public int Position => _heading.Position;

        public string Text => _heading.Text;
    }

    internal class ReportImageProxy : MarshalByRefObject, IReportImage
    {
        private readonly IReportImage _image;
        LeaseSponsor proxy;

		public ReportImageProxy (IReportImage image)
		{
		    MarshalByRefObject mbrImage = image as MarshalByRefObject;
		    if (mbrImage != null)
		    {
		        proxy = new LeaseSponsor(mbrImage, this);
		    }
		    _image = image;
		}
	public string Description => _image.Description;

        public int Position => _image.Position;

        /// <summary>
        /// The SerializableImage is returned as the wrapped object gives it, without a wrapper
        /// around it.
        /// </summary>
        public SerializableImage Image => _image.Image;
    }

    /// <summary>
    /// Unlike the other report wrappers, copies Description and Image once in the constructor and
    /// keeps no reference to the source or any LeaseSponsor, so later changes in the source are not
    /// seen.
    /// </summary>
    public class ReportGraphicsProxy : MarshalByRefObject, IReportGraphics
    {
        private readonly string _discription;
        private readonly SerializableImage _image;

        public ReportGraphicsProxy(IReportGraphics reportGraphics)
        {
            _discription = reportGraphics.Description;
            _image = reportGraphics.Image;
        }

        public string Description => _discription;

        public SerializableImage Image => _image;
    }

    internal class ReportColumnProxy : MarshalByRefObject, IReportColumn
    {
        private readonly IReportColumn _column;
        LeaseSponsor proxy;

		public ReportColumnProxy (IReportColumn column)
		{
		    MarshalByRefObject mbrColumn = column as MarshalByRefObject;
		    if (mbrColumn != null)
		    {
		        proxy = new LeaseSponsor(mbrColumn, this);
		    }
		    _column = column;
		}
        /// <summary>
        /// Each read enumerates the column's images and builds a new list of new ReportImageProxy
        /// objects, so two reads return different list and wrapper instances; Select throws
        /// ArgumentNullException if the column returns null.
        /// </summary>
        public IList<IReportImage> Images => _column.Images.Select<IReportImage, IReportImage>(x => new ReportImageProxy(x)).ToList();

        public IList<IReportParagraph> Paragraphs => _column.Paragraphs.Select<IReportParagraph, IReportParagraph>(x => new ReportParagraphProxy(x)).ToList();

        public IList<IReportTable> Tables => _column.Tables.Select<IReportTable, IReportTable>(x => new ReportTableProxy(x)).ToList();
    }

    internal class ReportMulticolumnProxy : MarshalByRefObject, IReportMulticolumn
    {
        private readonly IReportMulticolumn _multiColumn;
        LeaseSponsor proxy;

		public ReportMulticolumnProxy (IReportMulticolumn multiColumn)
		{
		    MarshalByRefObject mbrMultiColumn = multiColumn as MarshalByRefObject;
		    if (mbrMultiColumn != null)
		    {
		        proxy = new LeaseSponsor(mbrMultiColumn, this);
		    }
		    _multiColumn = multiColumn;
		}

        /// <summary>
        /// Columns become ReportColumnProxy objects, whose own getters wrap images, paragraphs and
        /// tables only when read, so nesting is wrapped lazily one level per access.
        /// </summary>
        public IList<IReportColumn> Columns => _multiColumn.Columns.Select<IReportColumn, IReportColumn>(x => new ReportColumnProxy(x)).ToList();
        
        public int Position => _multiColumn.Position;
    }

    public class ReportProviderProxy : MarshalByRefObject, IReportProvider
    {
        private readonly IReportProvider _reportProvider;

        public ReportProviderProxy(IReportProvider reportProvider)
        {
            _reportProvider = reportProvider;
        }

        public IList<IReportGraphics> AdditionalRiggingInfo
        {
            get
            {
                // A null list passes through as null rather than an empty list; the source
                // property is read twice, once for this check and once for the Select.
                if (_reportProvider.AdditionalRiggingInfo == null)
                {
                    return null;
                }
                
                // Cast is needed because Select yields ReportGraphicsProxy elements, and a
                // List<ReportGraphicsProxy> is not an IList<IReportGraphics>.
                return _reportProvider.AdditionalRiggingInfo.Select(info => new ReportGraphicsProxy(info)).Cast<IReportGraphics>().ToList();
            }
        }
    }

    public class ReportProviderV2Proxy : MarshalByRefObject, IReportProviderV2
    {
        private readonly IReportProviderV2 _reportProvider;

        public ReportProviderV2Proxy(IReportProviderV2 reportProvider)
        {
            _reportProvider = reportProvider;
        }

        /// <summary>
        /// Explicit type arguments on Select make the sequence IEnumerable&lt;IReportHeading&gt;,
        /// so ToList produces a List&lt;IReportHeading&gt; that matches the property type without a
        /// Cast step.
        /// </summary>
        public IList<IReportHeading> Headings => _reportProvider.Headings.Select<IReportHeading, IReportHeading>(x => new ReportHeadingProxy(x)).ToList();

        public IList<IReportImage> Images => _reportProvider.Images.Select<IReportImage, IReportImage>(x => new ReportImageProxy(x)).ToList();

        public IList<IReportMulticolumn> MultiColumn => _reportProvider.MultiColumn.Select<IReportMulticolumn, IReportMulticolumn>(x => new ReportMulticolumnProxy(x)).ToList();

        public IList<IReportParagraph> Paragraphs => _reportProvider.Paragraphs.Select<IReportParagraph, IReportParagraph>(x => new ReportParagraphProxy(x)).ToList();

        public IList<IReportTable> Tables => _reportProvider.Tables.Select<IReportTable, IReportTable>(x => new ReportTableProxy(x)).ToList();
    }

    public class ReportTableProxy : MarshalByRefObject, IReportTable
    {
        private readonly IReportTable _table;
        LeaseSponsor proxy;

		public ReportTableProxy (IReportTable table)
		{
		    MarshalByRefObject mbrTable = table as MarshalByRefObject;
		    if (mbrTable != null)
		    {
		        proxy = new LeaseSponsor(mbrTable, this);
		    }
		    _table = table;
		}
	public string Caption => _table.Caption;

        public int Columns => _table.Columns;

        public int Rows => _table.Rows;

        /// <summary>
        /// Cells are passed through as the table's own list; the Cell items are not wrapped.
        /// </summary>
        public IList<Cell> Cells => _table.Cells;

        public int Position => _table.Position;
    }

    /// <summary>
    ///     Proxy class for the Signal Network Controller.
    ///     See <see cref="ISignalNetworkController" />
    /// </summary>
    public class SignalNetworkControllerProxy : MarshalByRefObject, ISignalNetworkController
    {
        private readonly ISignalNetworkController _signalNetworkController;
        /// <summary>
        /// Pairs the wrapped controller with this proxy; it stays null when the controller is not a
        /// MarshalByRefObject.
        /// </summary>
        LeaseSponsor sncProxy;

		/// <summary>
		/// Pairs the current signal network wrapper with this proxy, and is replaced on each
		/// SignalNetwork assignment.
		/// </summary>
		LeaseSponsor snProxy;

		/// <summary>
		///     Initializes a new instance of the <see cref="SignalNetworkControllerProxy" /> class.
		/// </summary>
		/// <param name="signalNetworkController">The signal network controller.</param>
		public SignalNetworkControllerProxy(ISignalNetworkController signalNetworkController)
        {
            if (signalNetworkController is MarshalByRefObject)
            {
                sncProxy = new LeaseSponsor((MarshalByRefObject)signalNetworkController, this);
            }
            _signalNetworkController = signalNetworkController;
        }

	/// <summary>
	/// Latest SignalNetworkProxy handed to the controller; each set overwrites it.
	/// </summary>
	SignalNetworkProxy signalNetworkHandler;
        /// <summary>
        ///     Sets the signal network.
        /// </summary>
        /// <value>The signal network.</value>
        public ISignalNetwork SignalNetwork
        {
            set
            {
                    // The incoming network is wrapped before the controller sees it, so the
                    // controller calls into a SignalNetworkProxy rather than the object passed in.
                    // The wrapper and its sponsor are stored in fields before the controller is
                    // given the wrapper.
                    signalNetworkHandler = new SignalNetworkProxy(value);
                    snProxy = new LeaseSponsor(signalNetworkHandler, this);
                _signalNetworkController.SignalNetwork = signalNetworkHandler;
            }
        }
    }


    /// <summary>
    ///     Proxy class for the Signal Network.
    ///     See <see cref="ISignalNetwork" />
    /// </summary>
    internal class SignalNetworkProxy : MarshalByRefObject, ISignalNetwork
    {
        private readonly ISignalNetwork _signalNetwork;

        LeaseSponsor mbrProxy;
        /// <summary>
        /// Replaced with a new list on every InputChannels read, holding one LeaseSponsor per
        /// channel wrapper from the latest read.
        /// </summary>
        List<LeaseSponsor> channelProxies;

		/// <summary>
		///     Initializes a new instance of the <see cref="SignalNetworkProxy" /> class.
		/// </summary>
		/// <param name="signalNetwork">The signal network.</param>
		public SignalNetworkProxy(ISignalNetwork signalNetwork)
        {
            if (signalNetwork is MarshalByRefObject)
            {
                mbrProxy = new LeaseSponsor((MarshalByRefObject)signalNetwork, this);
            }
            _signalNetwork = signalNetwork;
            // Subscribing in the constructor relays changes from the moment the proxy exists, even
            // before anyone subscribes to the proxy's own event.
            _signalNetwork.InputChannelsChanged += SignalNetworkInputChannels;
        }

        /// <summary>
        /// Private backing delegate for the public event: handlers attached to the proxy are stored
        /// here, not on the wrapped network.
        /// </summary>
        private event Action inputChannelsChanged;

        private void SignalNetworkInputChannels()
        {
            inputChannelsChanged?.Invoke();
        }

	public IList<IInputChannel> InputChannels
        {
            get
            {
                // Each read wraps every current channel in a new InputChannelProxy and a new
                // LeaseSponsor. For example, with three channels one read creates three wrappers,
                // three sponsors and a fresh channelProxies list, dropping this object's
                // references to the previous read's sponsors.
                var source = _signalNetwork.InputChannels;
                var wrapped = new List<IInputChannel>();
                channelProxies = new List<LeaseSponsor>();
                foreach (var channel in source)
                {
                    InputChannelProxy c = new InputChannelProxy(channel);
                    channelProxies.Add(new LeaseSponsor(c, this));
                    wrapped.Add(c);
                }

                return wrapped;
            }
        }

        public event Action InputChannelsChanged
        {
            add => inputChannelsChanged += value;
            remove => inputChannelsChanged -= value;
        }
    }



    /// <summary>
    /// Forwards Label and the Get/Set coordinate methods straight to the wrapped properties object;
    /// out values come back from the wrapped object unchanged.
    /// </summary>
    public class SourcePropertiesProxy : MarshalByRefObject, ISourceProperties
    {
        public void GetOrientation(out double x, out double y, out double z)
        {
            _sourceProperties.GetOrientation(out x, out y, out  z);
        }

        public void GetPosition(out double x, out double y, out double z)
        {
            _sourceProperties.GetPosition(out x, out y, out z);
        }

        public string Label
        {
            get { return _sourceProperties.Label; }
            set { _sourceProperties.Label = value; }
        }

        /// <summary>
        /// Handlers added here go to the proxy's own delegate. The wrapped object only ever sees
        /// the three private relay methods subscribed in the constructor.
        /// </summary>
        public event SourceLabelChangedEvent LabelChanged
        {
            add { labelChanged += value; }
            remove { labelChanged -= value; }
        }

        public event SourceOrientationChangedEvent OrientationChanged
        {
            add { orientationChanged += value; }
            remove { orientationChanged -= value; }
        }

        public event SourcePositionChangedEvent PositionChanged
        {
            add { positionChanged += value; }
            remove { positionChanged -= value; }
        }

        public void SetOrientation(double x, double y, double z)
        {
            _sourceProperties.SetOrientation(x, y, z);
        }

        public void SetOrigin(double x, double y, double z)
        {
            _sourceProperties.SetOrigin(x, y, z);
        }

        public void SetPosition(double x, double y, double z)
        {
            _sourceProperties.SetPosition(x, y, z);
        }


        private readonly ISourceProperties _sourceProperties;

        private SourceLabelChangedEvent labelChanged;
        private SourceOrientationChangedEvent orientationChanged;
        private SourcePositionChangedEvent positionChanged;

        public SourcePropertiesProxy(ISourceProperties sourceProperties)
        {
            _sourceProperties = sourceProperties;
            // Each relay passes the original sender and event args on as received, to whatever
            // handlers are attached to the proxy when the change fires.
            _sourceProperties.LabelChanged += SourcePropertiesLabelChanged;
            _sourceProperties.OrientationChanged += SourcePropertiesOrientationChanged;
            _sourceProperties.PositionChanged += SourcePropertiesPositionChanged;
        }

        private void SourcePropertiesPositionChanged(object sender, SourcePositionChangedEventArgs e)
        {
            positionChanged?.Invoke(sender, e);
        }

        private void SourcePropertiesOrientationChanged(object sender, SourceOrientationChangedEventArgs e)
        {
            orientationChanged?.Invoke(sender, e);
        }

        private void SourcePropertiesLabelChanged(object sender, SourceLabelChangedEventArgs e)
        {
            labelChanged?.Invoke(sender, e);
        }
    }

    /// <summary>
    /// Relays one parameterless event in the same way as SourcePropertiesProxy, and passes both
    /// message lists through without wrapping them.
    /// </summary>
    public class MessagesProxy : MarshalByRefObject, IMessages
    {
        private readonly IMessages _messages;

        private event MessageListChangedEvent messageListChanged;

        public MessagesProxy(IMessages messages)
        {
            _messages = messages;
            _messages.MessageListChanged += MessagesMessageListChanged;
        }

        public event MessageListChangedEvent MessageListChanged
        {
            add { messageListChanged += value; }
            remove { messageListChanged -= value; }
        }

        /// <summary>
        /// Gets the complete message list.
        /// </summary>
        /// <value>The complete message list.</value>
        public IList<BRASATRA.SoundSources.DllInterfaceTypes.Message> CompleteMessageList => _messages.CompleteMessageList;

        /// <summary>
        /// Write-only: the proxy offers no getter, and the assigned list goes to the wrapped object
        /// as is.
        /// </summary>
        public IList<BRASATRA.SoundSources.DllInterfaceTypes.Message> ExternalMessages
        {
            set { _messages.ExternalMessages = value; }
        }

        private void MessagesMessageListChanged()
        {
            // With no handler attached to the proxy, the null-conditional call drops the
            // notification.
            messageListChanged?.Invoke();
        }
    }
}
