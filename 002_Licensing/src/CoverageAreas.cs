/*
 * Turns a set of frames into voice handles and keeps that set matched to whatever is currently
 * selected and switched on. SideViewCoverageAreas listens to a selection value and a visibility
 * toggle. On each change it drops its current CoverageAreaCollection and may ask a collection
 * factory for a new one, built for the first panel model whose Tag matches the selection. A
 * CoverageAreaCollection holds one SoundSourceCoverage per frame of its panel model and adds or
 * disposes them as frames come and go. Each SoundSourceCoverage walks its frame's Owner.Parent
 * chain, subscribes to every element on it, and rebuilds an inner render for the nearest visible
 * ancestor whenever any of them changes. AudienceAreaRegistry and AudienceZoneLocator map editable
 * items to per-header flag objects and to the group that contains them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Threading;

namespace Licensing
{
    // ============================== SoundSourceCoverage ====================
    internal class SoundSourceCoverage : IVoiceHandle, ITaggable, IDisposable

    {
        /// <summary>
        /// Creates a fresh inner render every time RebuildCoverageArea finds a visible ancestor.
        /// </summary>
        private readonly IRenderFactory m_coverageAreaFactory;
        /// <summary>
        /// Handed unchanged to every CreateRender call.
        /// </summary>
        private readonly Paths.IScene m_SoundSourcePos;
        /// <summary>
        /// Start of every ancestor walk. Its own visibility decides whether any inner render may
        /// exist at all.
        /// </summary>
        private readonly IFrameSource m_UpperSourceItem;
        /// <summary>
        /// Empty geometry that Origin returns while there is no inner render, so callers still
        /// receive a PathGeometry instance.
        /// </summary>
        private readonly Paths.PathGeometry m_ExceptionGraphicsPath = new Paths.PathGeometry( new List<EventRunner.Point2D>() );
        /// <summary>
        /// Tag returned while there is no inner render. Each coverage owns its own instance, so two
        /// coverages without renders still report different tags.
        /// </summary>
        private readonly object m_CoverageAreaNull = new object();
        /// <summary>
        /// Inner render for the nearest visible ancestor, or null when the starting frame or every
        /// ancestor is invisible. It is replaced and the old one disposed on each rebuild.
        /// </summary>
        private IVoiceHandle m_internalCoverageArea;
        /// <summary>
        /// Handlers of Stopped. They are raised when the inner render reports Stopped and also when
        /// a rebuild creates a render or removes the previous one.
        /// </summary>
        private System.Action m_CoverageAreaChangedEvents;
        /// <summary>
        /// Elements currently hooked: the starting frame followed by each Owner.Parent up the
        /// chain. It starts empty so the first UnsubscribeUpperElements, run from the constructor,
        /// has nothing to detach.
        /// </summary>
        private List<IFrameSource> m_UpperElements = new List<IFrameSource>();

        /// <summary>
        /// Rejects any null argument before storing it. The object is then fully live when
        /// construction returns: it is subscribed to its chain and may already hold a render.
        /// Stopped may fire here, before any handler can be attached.
        /// </summary>
        public SoundSourceCoverage( Paths.IScene soundSourcePosition, IFrameSource upperSoundSourceElement, IRenderFactory coverageAreaFactory )
        {
            if ( soundSourcePosition == null )
            {
                throw new ArgumentNullException( "soundSourcePosition" );
            }

            if ( upperSoundSourceElement == null )
            {
                throw new ArgumentNullException( "upperSoundSourceElement" );
            }

            if ( coverageAreaFactory == null )
            {
                throw new ArgumentNullException( "coverageAreaFactory" );
            }

            m_SoundSourcePos = soundSourcePosition;
            m_UpperSourceItem = upperSoundSourceElement;
            m_coverageAreaFactory = coverageAreaFactory;

            // Must run after the fields are set, because the walk and the factory call both read
            // them.
            RefreshUpperElements();
        }

        /// <summary>
        /// Forwards the inner render's tag, or the per-instance placeholder when no render exists.
        /// </summary>
        public object Tag
        {
            get
            {
                if ( m_internalCoverageArea == null )
                {
                    return m_CoverageAreaNull;
                }

                return m_internalCoverageArea.Tag;
            }
        }

        /// <summary>
        /// Detaches from the stored chain so later element events no longer trigger rebuilds, then
        /// disposes the inner render if there is one.
        /// </summary>
        public void Dispose()
        {
            UnsubscribeUpperElements();
            if ( m_internalCoverageArea != null )
            {
                m_internalCoverageArea.Dispose();
            }
        }

        /// <summary>
        /// Forwards the inner render's geometry, or the shared empty geometry when there is none.
        /// </summary>
        public Paths.PathGeometry Origin
        {
            get
            {
                if ( m_internalCoverageArea == null )
                {
                    return m_ExceptionGraphicsPath;
                }

                return m_internalCoverageArea.Origin;
            }
        }

        /// <summary>
        /// Reports 0 when there is no inner render.
        /// </summary>
        public double Pitch
        {
            get
            {
                if ( m_internalCoverageArea == null )
                {
                    return 0;
                }

                return m_internalCoverageArea.Pitch;
            }
        }

        /// <summary>
        /// Reports 0 when there is no inner render, matching Pitch.
        /// </summary>
        public double Gain
        {
            get
            {
                if ( m_internalCoverageArea == null )
                {
                    return 0;
                }

                return m_internalCoverageArea.Gain;
            }
        }

        /// <summary>
        /// Adding a handler reads the current delegate, builds the combined list, and swaps it in
        /// with CompareExchange only if the field still holds what was read. If another add or
        /// remove slipped in, CompareExchange returns that newer value and the loop retries with
        /// it.
        /// </summary>
        public event Action Stopped
        {
            add
            {
                Action tempEvent = m_CoverageAreaChangedEvents;
                Action comparand;
                do
                {
                    comparand = tempEvent;
                    Action value2 = (Action) Delegate.Combine( comparand, value );
                    // The loop ends only when the value returned equals the comparand, meaning the
                    // swap actually took place.
                    tempEvent = Interlocked.CompareExchange( ref m_CoverageAreaChangedEvents, value2, comparand );
                } while ( tempEvent != comparand );
            }
            // Same compare-and-swap retry as add. Delegate.Remove leaves the list unchanged when
            // the handler is not in it, so removing an unknown handler still ends after one pass.
            remove
            {
                Action tempEvent = m_CoverageAreaChangedEvents;
                Action comparand;
                do
                {
                    comparand = tempEvent;
                    Action value2 = (Action) Delegate.Remove( comparand, value );
                    tempEvent = Interlocked.CompareExchange( ref m_CoverageAreaChangedEvents, value2, comparand );
                } while ( tempEvent != comparand );
            }
        }

        /// <summary>
        /// Tears down before building: the old render is unhooked and disposed first. Then either a
        /// new render is made for the nearest visible ancestor and Stopped is raised, or the field
        /// is cleared and Stopped is raised only if a render existed. Example: a render exists and
        /// the frame turns invisible, so Stopped fires once. If there was no render before and
        /// there is still none, nothing fires.
        /// </summary>
        private void RebuildCoverageArea()
        {
            if ( m_internalCoverageArea != null )
            {
                // Unhooking before disposing means nothing the old render raises from here on is
                // forwarded as a change of this coverage.
                m_internalCoverageArea.Stopped -= OnInternalCoverageAreaStopped;
                m_internalCoverageArea.Dispose();
            }

            IFrameSource upperElement;
            if ( getFirstUpperElementWithSource( out upperElement ) )
            {
                // The new render receives the scene, the starting frame and the ancestor that was
                // found.
                m_internalCoverageArea = m_coverageAreaFactory.CreateRender( m_SoundSourcePos, m_UpperSourceItem,
                    upperElement );
                m_internalCoverageArea.Stopped += OnInternalCoverageAreaStopped;

                // Raised on every creation, even when the new render is for the same ancestor as
                // the one just disposed.
                EventRunner.EventRaiser.Raise( m_CoverageAreaChangedEvents );
            }
            else
            {
                // Captured before the field is cleared; otherwise there is no way to tell a
                // removal from an unchanged empty state.
                bool eventCouldBePosted = m_internalCoverageArea != null;
                m_internalCoverageArea = null;
                if ( eventCouldBePosted )
                {
                    EventRunner.EventRaiser.Raise( m_CoverageAreaChangedEvents );
                }
            }
        }

        /// <summary>
        /// Returns false at once if the starting frame is invisible. Otherwise it climbs
        /// Owner.Parent and returns the first visible ancestor, never the starting frame itself.
        /// Example: chain A(visible), B(invisible), C(visible) returns C. If both B and C are
        /// invisible, the climb stops at C's null Owner and returns false.
        /// </summary>
        private bool getFirstUpperElementWithSource( out IFrameSource result )
        {
            if ( !m_UpperSourceItem.IsVisible )
            {
                result = null;
                return false;
            }

            IFrameSource element = m_UpperSourceItem;
            while ( true )
            {
                if ( element.Owner != null )
                {
                    // Parent is dereferenced without a check, so every Owner reached must have a
                    // Parent. The loop ends only at an element whose Owner is null.
                    element = element.Owner.Parent;
                    if ( element.IsVisible )
                    {
                        result = element;
                        return true;
                    }
                }
                else
                {
                    break;
                }
            }

            result = null;
            return false;
        }

        /// <summary>
        /// Rebuilds the tracked chain and hooks both events on each element, including the starting
        /// frame. Because the field is overwritten, UnsubscribeUpperElements must run first.
        /// Otherwise handlers stay attached to elements that are no longer tracked.
        /// </summary>
        private void SubscribeUpperElements()
        {
            m_UpperElements = getUpperElementList();
            foreach ( IFrameSource ele in m_UpperElements )
            {
                ele.Refreshed += RefreshUpperElements;
                ele.StateChanged += OnUpperElementStateChanged;
            }
        }

        /// <summary>
        /// Works from the stored list rather than a fresh walk. It therefore detaches exactly the
        /// elements hooked earlier, even if owners have changed since.
        /// </summary>
        private void UnsubscribeUpperElements()
        {
            foreach ( IFrameSource ele in m_UpperElements )
            {
                ele.Refreshed -= RefreshUpperElements;
                ele.StateChanged -= OnUpperElementStateChanged;
            }
        }

        /// <summary>
        /// Returns the starting frame followed by each Owner.Parent until an element with no Owner.
        /// Example: A owned under B, which is owned under C, gives [A, B, C]. A frame with no Owner
        /// gives [A].
        /// </summary>
        private List<IFrameSource> getUpperElementList()
        {
            List<IFrameSource> ret = new List<IFrameSource>();
            IFrameSource currentEle = m_UpperSourceItem;
            while ( true )
            {
                ret.Add( currentEle );
                if ( currentEle.Owner != null )
                {
                    currentEle = currentEle.Owner.Parent;
                    continue;
                }

                break;
            }

            return ret;
        }

        /// <summary>
        /// The argument is ignored: any state change on any element in the chain causes a full
        /// refresh.
        /// </summary>
        private void OnUpperElementStateChanged( Severity2 sourceChelp )
        {
            RefreshUpperElements();
        }

        /// <summary>
        /// The order is required. Unhook the old chain, hook the new one (it may differ after
        /// ownership changes), then rebuild the render from the current visibility. This runs from
        /// the constructor and from element events, so it can run while one of those elements is
        /// still raising Refreshed.
        /// </summary>
        private void RefreshUpperElements()
        {
            UnsubscribeUpperElements();
            SubscribeUpperElements();
            RebuildCoverageArea();
        }

        /// <summary>
        /// Passes an inner-render Stopped straight through as this coverage's own Stopped.
        /// </summary>
        private void OnInternalCoverageAreaStopped()
        {
            EventRunner.EventRaiser.Raise( m_CoverageAreaChangedEvents );
        }
    }
    // ============================== SoundSourceCoverageFactory ==================
    [Export]
    internal class SoundSourceCoverageFactory : IVoiceFactory
    {
        /// <summary>
        /// Passed to every coverage created. A null here is only detected when CreateVoice runs,
        /// because the SoundSourceCoverage constructor throws ArgumentNullException.
        /// </summary>
        private readonly IRenderFactory m_factory;

        public SoundSourceCoverageFactory( IRenderFactory coverageAreaFactory )
        {
            m_factory = coverageAreaFactory;
        }


        // IVoiceFactory Members
        public IVoiceHandle CreateVoice( Paths.IScene soundSourcePositionElement, IFrameSource upperSoundSourceElement )
        {
            // Each call returns a new coverage that is already subscribed to its frame chain. The
            // caller must Dispose it to detach it.
            return new SoundSourceCoverage( soundSourcePositionElement, upperSoundSourceElement, m_factory );
        }
    }

    // ============================== CoverageAreaCollection ===================
    internal class CoverageAreaCollection : IVoiceCollection, IDisposable
    {
        /// <summary>
        /// Creates one voice handle per frame that gets added.
        /// </summary>
        private readonly IVoiceFactory m_potCAIFactory;
        /// <summary>
        /// Source of frames and of the Layout scene handed to each new voice.
        /// </summary>
        private readonly IPanelModel m_ElementList;
        /// <summary>
        /// Handlers of VoicesAdded, raised once per added batch.
        /// </summary>
        private System.Action<IEnumerable<IVoiceHandle>> m_CoverageAreaItemAddedEvent;
        /// <summary>
        /// Handlers of VoicesRemoved, raised once per removed batch with handles that are already
        /// disposed.
        /// </summary>
        private System.Action<IEnumerable<IVoiceHandle>> m_CoverageAreaItemRemovedEvent;
        /// <summary>
        /// One handle per frame, keyed by the frame itself. Adding a frame that is already present
        /// throws, and removing one that is absent throws.
        /// </summary>
        private readonly Dictionary<IFrameSource, IVoiceHandle> items = new Dictionary<IFrameSource, IVoiceHandle>();

        /// <summary>
        /// Subscribes to the panel model's frame events first, then seeds from the frames it
        /// already has. The seed raises VoicesAdded while no outside handler can be attached yet,
        /// so new owners read Voices instead.
        /// </summary>
        public CoverageAreaCollection( IPanelModel soundSource, IVoiceFactory potentialCoverageAreaFactory )
        {
            if ( soundSource == null )
            {
                throw new ArgumentNullException( "soundSource" );
            }

            if ( potentialCoverageAreaFactory == null )
            {
                throw new ArgumentNullException( "potentialCoverageAreaFactory" );
            }

            m_ElementList = soundSource;
            m_potCAIFactory = potentialCoverageAreaFactory;

            m_ElementList.FramesAdded += OnFramesAdded;
            m_ElementList.FramesRemoved += OnFramesRemoved;

            // A frame listed twice here makes Dictionary.Add throw ArgumentException and aborts
            // construction.
            OnFramesAdded( m_ElementList.Frames );
        }

        /// <summary>
        /// This is the dictionary's live value collection, not a snapshot. Enumerating it while
        /// frames are added or removed throws InvalidOperationException.
        /// </summary>
        public IEnumerable<IVoiceHandle> Voices => items.Values;

        /// <summary>
        /// Same compare-and-swap retry loop as the Stopped event, applied to the added handlers.
        /// </summary>
        public event Action<IEnumerable<IVoiceHandle>> VoicesAdded
        {
            add
            {
                Action<IEnumerable<IVoiceHandle>> tempEvent = m_CoverageAreaItemAddedEvent;
                Action<IEnumerable<IVoiceHandle>> comparand;
                do
                {
                    comparand = tempEvent;
                    Action<IEnumerable<IVoiceHandle>> value2 = (Action<IEnumerable<IVoiceHandle>>) Delegate.Combine( comparand, value );
                    tempEvent =
                        Interlocked.CompareExchange<Action<IEnumerable<IVoiceHandle>>>( ref m_CoverageAreaItemAddedEvent,
                            value2, comparand );
                } while ( tempEvent != comparand );
            }
            remove
            {
                Action<IEnumerable<IVoiceHandle>> tempEvent = m_CoverageAreaItemAddedEvent;
                Action<IEnumerable<IVoiceHandle>> comparand;
                do
                {
                    comparand = tempEvent;
                    Action<IEnumerable<IVoiceHandle>> value2 =
                        (Action<IEnumerable<IVoiceHandle>>) Delegate.Remove( comparand, value );
                    tempEvent =
                        Interlocked.CompareExchange<Action<IEnumerable<IVoiceHandle>>>( ref m_CoverageAreaItemAddedEvent,
                            value2, comparand );
                } while ( tempEvent != comparand );
            }
        }

        /// <summary>
        /// Same compare-and-swap retry loop, applied to the removed handlers.
        /// </summary>
        public event Action<IEnumerable<IVoiceHandle>> VoicesRemoved
        {
            add
            {
                Action<IEnumerable<IVoiceHandle>> tempEvent = m_CoverageAreaItemRemovedEvent;
                Action<IEnumerable<IVoiceHandle>> comparand;
                do
                {
                    comparand = tempEvent;
                    Action<IEnumerable<IVoiceHandle>> value2 = (Action<IEnumerable<IVoiceHandle>>) Delegate.Combine( comparand, value );
                    tempEvent =
                        Interlocked.CompareExchange<Action<IEnumerable<IVoiceHandle>>>( ref m_CoverageAreaItemRemovedEvent,
                            value2, comparand );
                } while ( tempEvent != comparand );
            }
            remove
            {
                Action<IEnumerable<IVoiceHandle>> tempEvent = m_CoverageAreaItemRemovedEvent;
                Action<IEnumerable<IVoiceHandle>> comparand;
                do
                {
                    comparand = tempEvent;
                    Action<IEnumerable<IVoiceHandle>> value2 =
                        (Action<IEnumerable<IVoiceHandle>>) Delegate.Remove( comparand, value );
                    tempEvent =
                        Interlocked.CompareExchange<Action<IEnumerable<IVoiceHandle>>>( ref m_CoverageAreaItemRemovedEvent,
                            value2, comparand );
                } while ( tempEvent != comparand );
            }
        }

        /// <summary>
        /// Stops listening to the panel model, then disposes every handle. The dictionary is not
        /// cleared and VoicesRemoved is not raised, so owners announce removal themselves before
        /// calling this.
        /// </summary>
        public void Dispose()
        {
            m_ElementList.FramesAdded -= OnFramesAdded;
            m_ElementList.FramesRemoved -= OnFramesRemoved;

            foreach ( IVoiceHandle item in items.Values )
            {
                item.Dispose();
            }
        }

        /// <summary>
        /// Builds each voice with the panel's current Layout and stores it, then raises VoicesAdded
        /// once for the whole batch. An empty batch still raises, with an empty list. If a
        /// duplicate frame throws partway through, frames earlier in the batch stay stored with no
        /// event raised.
        /// </summary>
        private void OnFramesAdded( IEnumerable<IFrameSource> addedElements )
        {
            List<IVoiceHandle> addedItems = new List<IVoiceHandle>();
            foreach ( IFrameSource element in addedElements )
            {
                IVoiceHandle caItem = m_potCAIFactory.CreateVoice( m_ElementList.Layout, element );
                items.Add( element, caItem );
                addedItems.Add( caItem );
            }

            EventRunner.EventRaiser.Raise( m_CoverageAreaItemAddedEvent, addedItems );
        }

        /// <summary>
        /// Works in three phases: remove each frame from the dictionary and collect its handle,
        /// dispose all the collected handles, then raise one event. An unknown frame makes the
        /// indexer throw KeyNotFoundException. Frames earlier in that batch are then already gone
        /// from the dictionary but not yet disposed.
        /// </summary>
        private void OnFramesRemoved( IEnumerable<IFrameSource> removedElements )
        {
            List<IVoiceHandle> removedItems = new List<IVoiceHandle>();
            foreach ( IFrameSource element in removedElements )
            {
                IVoiceHandle item = items[element];
                items.Remove( element );
                removedItems.Add( item );
            }

            // Disposal waits until every frame has left the dictionary, so Voices never contains a
            // disposed handle.
            foreach ( IVoiceHandle item in removedItems )
            {
                item.Dispose();
            }

            // Handlers receive the handles after they have been disposed.
            EventRunner.EventRaiser.Raise( m_CoverageAreaItemRemovedEvent, removedItems );
        }
    }

    // ============================== CoverageAreaCollectionFactory =================
    [Export]
    internal class CoverageAreaCollectionFactory : IVoiceCollectionFactory
    {
        /// <summary>
        /// Handed to every collection this factory creates.
        /// </summary>
        private readonly IVoiceFactory m_factory;

        public CoverageAreaCollectionFactory( IVoiceFactory coverageAreaFactory )
        {
            m_factory = coverageAreaFactory;
        }

        // IVoiceCollectionFactory Members
        public IVoiceCollection CreateVoiceCollection( IPanelModel source )
        {
            // Each call returns a collection already subscribed to the source's frame events and
            // holding voices for its current frames. The caller must Dispose it to detach.
            return new CoverageAreaCollection( source, m_factory );
        }
    }

    // ============================== SideViewCoverageAreas =======================
    internal class SideViewCoverageAreas : IObservableSeries<IVoiceHandle>
    {
        /// <summary>
        /// Candidates searched, in order, for the panel model whose Tag equals the selection value.
        /// </summary>
        private readonly IObservableSeries<IPanelModel> m_availableSoundSources;
        /// <summary>
        /// Its AreCoverageAreasVisible flag decides whether any inner collection is built.
        /// </summary>
        private readonly IToggleSource m_settings;
        /// <summary>
        /// Its Value is compared with each panel model's Tag. Its ValueChanged triggers a rebuild.
        /// </summary>
        private readonly IValueHolder3 m_sideViewSelection;
        /// <summary>
        /// Builds the inner collection for the chosen panel model.
        /// </summary>
        private readonly IVoiceCollectionFactory m_collectionFactory;
        /// <summary>
        /// Current inner collection, or null when the toggle is off or nothing matches the
        /// selection.
        /// </summary>
        private IVoiceCollection m_innerCollection;
        /// <summary>
        /// Handlers of ItemsAdded: the whole inner collection when it is created, plus each batch
        /// it later adds.
        /// </summary>
        private System.Action<IEnumerable<IVoiceHandle>> m_itemsAdded;
        /// <summary>
        /// Handlers of ItemsRemoved: the whole inner collection when it is released, plus each
        /// batch it later removes.
        /// </summary>
        private System.Action<IEnumerable<IVoiceHandle>> m_itemsRemoved;

        /// <summary>
        /// Checks and stores its dependencies, then listens for selection and toggle changes. No
        /// inner collection is built here, so Items stays empty until the first of those events.
        /// </summary>
        public SideViewCoverageAreas( IValueHolder3 sideViewSelection, IObservableSeries<IPanelModel> availableSoundSources,
            IVoiceCollectionFactory soundSourceCoverageAreasFactory, IToggleSource settings )
        {
            if ( sideViewSelection == null )
            {
                throw new ArgumentNullException( "sideViewSelection" );
            }

            if ( availableSoundSources == null )
            {
                throw new ArgumentNullException( "availableSoundSources" );
            }

            if ( soundSourceCoverageAreasFactory == null )
            {
                throw new ArgumentNullException( "soundSourceCoverageAreasFactory" );
            }

            if ( settings == null )
            {
                throw new ArgumentNullException( "settings" );
            }

            m_sideViewSelection = sideViewSelection;
            m_availableSoundSources = availableSoundSources;
            m_collectionFactory = soundSourceCoverageAreasFactory;
            m_settings = settings;

            m_sideViewSelection.ValueChanged += OnSelectionChanged;
            m_settings.CoverageAreasVisibleChanged += OnSettingsChanged;
        }

        /// <summary>
        /// Returns a new empty list while there is no inner collection. Otherwise it returns the
        /// inner collection's live values.
        /// </summary>
        public IEnumerable<IVoiceHandle> Items
        {
            get
            {
                if ( m_innerCollection == null )
                {
                    return new List<IVoiceHandle>();
                }

                return m_innerCollection.Voices;
            }
        }

        /// <summary>
        /// Same compare-and-swap retry loop as the other events in this file.
        /// </summary>
        public event Action<IEnumerable<IVoiceHandle>> ItemsAdded
        {
            add
            {
                Action<IEnumerable<IVoiceHandle>> tempEvent = m_itemsAdded;
                Action<IEnumerable<IVoiceHandle>> comparand;
                do
                {
                    comparand = tempEvent;
                    Action<IEnumerable<IVoiceHandle>> value2 = (Action<IEnumerable<IVoiceHandle>>) Delegate.Combine( comparand, value );
                    tempEvent =
                        Interlocked.CompareExchange<Action<IEnumerable<IVoiceHandle>>>( ref m_itemsAdded, value2, comparand );
                } while ( tempEvent != comparand );
            }
            remove
            {
                Action<IEnumerable<IVoiceHandle>> tempEvent = m_itemsAdded;
                Action<IEnumerable<IVoiceHandle>> comparand;
                do
                {
                    comparand = tempEvent;
                    Action<IEnumerable<IVoiceHandle>> value2 =
                        (Action<IEnumerable<IVoiceHandle>>) Delegate.Remove( comparand, value );
                    tempEvent =
                        Interlocked.CompareExchange<Action<IEnumerable<IVoiceHandle>>>( ref m_itemsAdded, value2, comparand );
                } while ( tempEvent != comparand );
            }
        }

        /// <summary>
        /// Same compare-and-swap retry loop, applied to the removed handlers.
        /// </summary>
        public event Action<IEnumerable<IVoiceHandle>> ItemsRemoved
        {
            add
            {
                Action<IEnumerable<IVoiceHandle>> tempEvent = m_itemsRemoved;
                Action<IEnumerable<IVoiceHandle>> comparand;
                do
                {
                    comparand = tempEvent;
                    Action<IEnumerable<IVoiceHandle>> value2 = (Action<IEnumerable<IVoiceHandle>>) Delegate.Combine( comparand, value );
                    tempEvent =
                        Interlocked.CompareExchange<Action<IEnumerable<IVoiceHandle>>>( ref m_itemsRemoved, value2, comparand );
                } while ( tempEvent != comparand );
            }
            remove
            {
                Action<IEnumerable<IVoiceHandle>> tempEvent = m_itemsRemoved;
                Action<IEnumerable<IVoiceHandle>> comparand;
                do
                {
                    comparand = tempEvent;
                    Action<IEnumerable<IVoiceHandle>> value2 =
                        (Action<IEnumerable<IVoiceHandle>>) Delegate.Remove( comparand, value );
                    tempEvent =
                        Interlocked.CompareExchange<Action<IEnumerable<IVoiceHandle>>>( ref m_itemsRemoved, value2, comparand );
                } while ( tempEvent != comparand );
            }
        }

        /// <summary>
        /// A constant value, the same whatever the inner collection holds.
        /// </summary>
        public PlaybackState2 Summary => PlaybackState2.Stopping;

        /// <summary>
        /// Does nothing: the inner collection is rebuilt only from selection and toggle events.
        /// </summary>
        public void Refresh()
        {
        }

        /// <summary>
        /// Any toggle change, on or off, goes through the full release-and-rebuild path.
        /// </summary>
        private void OnSettingsChanged()
        {
            UpdateInnerCollection();
        }

        /// <summary>
        /// The argument is unused; the current selection is read again from Value.
        /// </summary>
        private void OnSelectionChanged( object source )
        {
            UpdateInnerCollection();
        }

        /// <summary>
        /// Always releases the current collection first, which raises ItemsRemoved. It builds a new
        /// one only if the toggle is on and some panel model's Tag matches the selection. Example:
        /// panels P1 with tag x and P2 with tag y, selection y, toggle on: a collection is built
        /// for P2 and ItemsAdded fires with its voices. With selection z, Items becomes empty.
        /// </summary>
        private void UpdateInnerCollection()
        {
            ReleaseInnerCollection();
            if ( !m_settings.AreCoverageAreasVisible )
            {
                return;
            }

            // Guards the First call below, which throws InvalidOperationException when no element
            // matches. IsNotSelected is written as the negation of IsSelected. Items is enumerated
            // twice on this path.
            if ( m_availableSoundSources.Items.All( IsNotSelected ) )
            {
                return;
            }

            // When several panel models share the selected tag, only the earliest one is used.
            m_innerCollection = m_collectionFactory.CreateVoiceCollection( m_availableSoundSources.Items.First( IsSelected ) );
            m_innerCollection.VoicesAdded += OnInnerItemsAdded;
            m_innerCollection.VoicesRemoved += OnInnerItemsRemoved;
            // The collection raised its own VoicesAdded during construction, before these handlers
            // were attached. This line is what announces its initial voices to outside handlers.
            EventRunner.EventRaiser.Raise( m_itemsAdded, m_innerCollection.Voices );
        }

        /// <summary>
        /// The order matters. Unhook first, so nothing the collection raises during disposal is
        /// forwarded. Raise ItemsRemoved while the handles are still intact, then dispose and clear
        /// the field.
        /// </summary>
        private void ReleaseInnerCollection()
        {
            if ( m_innerCollection == null )
            {
                return;
            }

            m_innerCollection.VoicesAdded -= OnInnerItemsAdded;
            m_innerCollection.VoicesRemoved -= OnInnerItemsRemoved;
            // Raised before Dispose, so handlers see handles that have not been disposed yet.
            EventRunner.EventRaiser.Raise( m_itemsRemoved, m_innerCollection.Voices );
            m_innerCollection.Dispose();
            m_innerCollection = null;
        }

        /// <summary>
        /// Forwards a later batch from the inner collection without changing it.
        /// </summary>
        private void OnInnerItemsAdded( IEnumerable<IVoiceHandle> items )
        {
            EventRunner.EventRaiser.Raise( m_itemsAdded, items );
        }

        /// <summary>
        /// Forwards the inner collection's removed batch. Those handles were already disposed by
        /// the collection.
        /// </summary>
        private void OnInnerItemsRemoved( IEnumerable<IVoiceHandle> items )
        {
            EventRunner.EventRaiser.Raise( m_itemsRemoved, items );
        }

        /// <summary>
        /// Used with All: true for every element only when no panel model matches the selection.
        /// </summary>
        private bool IsNotSelected( IPanelModel element )
        {
            return element.Tag != m_sideViewSelection.Value;
        }

        /// <summary>
        /// Used with First to pick the panel model whose Tag matches the current selection.
        /// </summary>
        private bool IsSelected( IPanelModel localSetup )
        {
            return localSetup.Tag == m_sideViewSelection.Value;
        }
    }

    // ============================== ZoneChangeEventArgs ===================
    internal class ZoneChangeEventArgs : EventArgs
    {
        /// <summary>
        /// Stored exactly as passed; null is not rejected.
        /// </summary>
        private ISoundSourceItem m_suspension;

        /// <summary>
        /// Set to a new empty list by the constructor through the position property's private
        /// setter.
        /// </summary>
        private List<FilterCondition> m_positions;
        /// <summary>
        /// Starts with an empty position list and keeps the given item as is.
        /// </summary>
        public ZoneChangeEventArgs( ISoundSourceItem suspension )
        {
            position = new List<FilterCondition>();
            m_suspension = suspension;
        }

        /// <summary>
        /// The setter is private, so only this class can replace the value given at construction.
        /// </summary>
        public ISoundSourceItem partOfLineArraySuspensionCoverageArea {
            get {
                return m_suspension;
            }
            private set {
                m_suspension = value;
            }
        }

        /// <summary>
        /// The list object itself is returned, so callers can add to or clear it while the
        /// reference stays the same.
        /// </summary>
        public List<FilterCondition> position {
            get {
                return m_positions;
            }
            private set {
                m_positions = value;
            }
        }
    }

    // ============================== AudienceArea ==========================
    internal class AudienceArea : IFeatureFlags
    {
        /// <summary>
        /// All ten flags start false, because no constructor sets them.
        /// </summary>
        private bool m_selectable;
        private bool m_soloed;
        private bool m_looping;
        private bool m_visible;
        private bool m_muted;
        private bool m_lockPosition;
        private bool m_snapToGrid;
        private bool m_autoPlay;
        private bool m_showGrid;
        private bool m_expanded;

        /// <summary>
        /// One delegate per flag, raised only by that flag's setter.
        /// </summary>
        private System.Action m_snapChanged;
        private System.Action m_gridChanged;
        private System.Action m_positionLocked;
        private System.Action m_playbackChanged;
        private System.Action m_loopChanged;
        private System.Action m_muteChanged;
        private System.Action m_soloChanged;
        private System.Action m_visibilityChanged;
        private System.Action m_selectionChanged;
        private System.Action m_expandChanged;

        /// <summary>
        /// Like every setter in this class, it returns early when the value is unchanged. Its event
        /// therefore fires only on a real change. Example: false to true raises SnapChanged once,
        /// and a second true raises nothing.
        /// </summary>
        public bool SnapToGrid
        {
            get { return m_snapToGrid; }
            set
            {
                if ( value == m_snapToGrid )
                {
                    return;
                }

                m_snapToGrid = value;
                EventRunner.EventRaiser.Raise( m_snapChanged );
            }
        }

        public bool ShowGrid
        {
            get { return m_showGrid; }
            set
            {
                if ( value == m_showGrid )
                {
                    return;
                }

                m_showGrid = value;
                EventRunner.EventRaiser.Raise( m_gridChanged );
            }
        }

        /// <summary>
        /// PositionLocked fires on both locking and unlocking, so handlers read LockPosition to
        /// learn which.
        /// </summary>
        public bool LockPosition
        {
            get { return m_lockPosition; }
            set
            {
                if ( value == m_lockPosition )
                {
                    return;
                }

                m_lockPosition = value;
                EventRunner.EventRaiser.Raise( m_positionLocked );
            }
        }

        /// <summary>
        /// A change here raises PlaybackChanged rather than an event named after the property.
        /// </summary>
        public bool AutoPlay
        {
            get { return m_autoPlay; }
            set
            {
                if ( value == m_autoPlay )
                {
                    return;
                }

                m_autoPlay = value;
                EventRunner.EventRaiser.Raise( m_playbackChanged );
            }
        }

        public bool Looping
        {
            get { return m_looping; }
            set
            {
                if ( value == m_looping )
                {
                    return;
                }

                m_looping = value;
                EventRunner.EventRaiser.Raise( m_loopChanged );
            }
        }

        public bool Muted
        {
            get { return m_muted; }
            set
            {
                if ( value == m_muted )
                {
                    return;
                }

                m_muted = value;
                EventRunner.EventRaiser.Raise( m_muteChanged );
            }
        }

        public bool Soloed
        {
            get { return m_soloed; }
            set
            {
                if ( value == m_soloed )
                {
                    return;
                }

                m_soloed = value;
                EventRunner.EventRaiser.Raise( m_soloChanged );
            }
        }

        public bool Visible
        {
            get { return m_visible; }
            set
            {
                if ( value == m_visible )
                {
                    return;
                }

                m_visible = value;
                EventRunner.EventRaiser.Raise( m_visibilityChanged );
            }
        }

        /// <summary>
        /// A change here raises SelectionChanged.
        /// </summary>
        public bool Selectable
        {
            get { return m_selectable; }
            set
            {
                if ( value == m_selectable )
                {
                    return;
                }

                m_selectable = value;
                EventRunner.EventRaiser.Raise( m_selectionChanged );
            }
        }

        public bool Expanded
        {
            get { return m_expanded; }
            set
            {
                if ( value == m_expanded )
                {
                    return;
                }

                m_expanded = value;
                EventRunner.EventRaiser.Raise( m_expandChanged );
            }
        }

        /// <summary>
        /// Every event in this class uses the same compare-and-swap retry loop over its own
        /// delegate field.
        /// </summary>
        public event Action SnapChanged
        {
            add
            {
                Action tempEvent = m_snapChanged;
                Action comparand;
                do
                {
                    comparand = tempEvent;
                    Action value2 = (Action) Delegate.Combine( comparand, value );
                    tempEvent = Interlocked.CompareExchange( ref m_snapChanged, value2, comparand );
                } while ( tempEvent != comparand );
            }
            remove
            {
                Action tempEvent = m_snapChanged;
                Action comparand;
                do
                {
                    comparand = tempEvent;
                    Action value2 = (Action) Delegate.Remove( comparand, value );
                    tempEvent = Interlocked.CompareExchange( ref m_snapChanged, value2, comparand );
                } while ( tempEvent != comparand );
            }
        }

        public event Action GridChanged
        {
            add
            {
                Action tempEvent = m_gridChanged;
                Action comparand;
                do
                {
                    comparand = tempEvent;
                    Action value2 = (Action) Delegate.Combine( comparand, value );
                    tempEvent = Interlocked.CompareExchange( ref m_gridChanged, value2, comparand );
                } while ( tempEvent != comparand );
            }
            remove
            {
                Action tempEvent = m_gridChanged;
                Action comparand;
                do
                {
                    comparand = tempEvent;
                    Action value2 = (Action) Delegate.Remove( comparand, value );
                    tempEvent = Interlocked.CompareExchange( ref m_gridChanged, value2, comparand );
                } while ( tempEvent != comparand );
            }
        }

        public event Action PositionLocked
        {
            add
            {
                Action tempEvent = m_positionLocked;
                Action comparand;
                do
                {
                    comparand = tempEvent;
                    Action value2 = (Action) Delegate.Combine( comparand, value );
                    tempEvent = Interlocked.CompareExchange( ref m_positionLocked, value2, comparand );
                } while ( tempEvent != comparand );
            }
            remove
            {
                Action tempEvent = m_positionLocked;
                Action comparand;
                do
                {
                    comparand = tempEvent;
                    Action value2 = (Action) Delegate.Remove( comparand, value );
                    tempEvent = Interlocked.CompareExchange( ref m_positionLocked, value2, comparand );
                } while ( tempEvent != comparand );
            }
        }

        public event Action PlaybackChanged
        {
            add
            {
                Action tempEvent = m_playbackChanged;
                Action comparand;
                do
                {
                    comparand = tempEvent;
                    Action value2 = (Action) Delegate.Combine( comparand, value );
                    tempEvent = Interlocked.CompareExchange( ref m_playbackChanged, value2, comparand );
                } while ( tempEvent != comparand );
            }
            remove
            {
                Action tempEvent = m_playbackChanged;
                Action comparand;
                do
                {
                    comparand = tempEvent;
                    Action value2 = (Action) Delegate.Remove( comparand, value );
                    tempEvent = Interlocked.CompareExchange( ref m_playbackChanged, value2, comparand );
                } while ( tempEvent != comparand );
            }
        }

        public event Action LoopChanged
        {
            add
            {
                Action tempEvent = m_loopChanged;
                Action comparand;
                do
                {
                    comparand = tempEvent;
                    Action value2 = (Action) Delegate.Combine( comparand, value );
                    tempEvent = Interlocked.CompareExchange( ref m_loopChanged, value2, comparand );
                } while ( tempEvent != comparand );
            }
            remove
            {
                Action tempEvent = m_loopChanged;
                Action comparand;
                do
                {
                    comparand = tempEvent;
                    Action value2 = (Action) Delegate.Remove( comparand, value );
                    tempEvent = Interlocked.CompareExchange( ref m_loopChanged, value2, comparand );
                } while ( tempEvent != comparand );
            }
        }

        public event Action MuteChanged
        {
            add
            {
                Action tempEvent = m_muteChanged;
                Action comparand;
                do
                {
                    comparand = tempEvent;
                    Action value2 = (Action) Delegate.Combine( comparand, value );
                    tempEvent = Interlocked.CompareExchange( ref m_muteChanged, value2, comparand );
                } while ( tempEvent != comparand );
            }
            remove
            {
                Action tempEvent = m_muteChanged;
                Action comparand;
                do
                {
                    comparand = tempEvent;
                    Action value2 = (Action) Delegate.Remove( comparand, value );
                    tempEvent = Interlocked.CompareExchange( ref m_muteChanged, value2, comparand );
                } while ( tempEvent != comparand );
            }
        }

        public event Action SoloChanged
        {
            add
            {
                Action tempEvent = m_soloChanged;
                Action comparand;
                do
                {
                    comparand = tempEvent;
                    Action value2 = (Action) Delegate.Combine( comparand, value );
                    tempEvent = Interlocked.CompareExchange( ref m_soloChanged, value2, comparand );
                } while ( tempEvent != comparand );
            }
            remove
            {
                Action tempEvent = m_soloChanged;
                Action comparand;
                do
                {
                    comparand = tempEvent;
                    Action value2 = (Action) Delegate.Remove( comparand, value );
                    tempEvent = Interlocked.CompareExchange( ref m_soloChanged, value2, comparand );
                } while ( tempEvent != comparand );
            }
        }

        public event Action VisibilityChanged
        {
            add
            {
                Action tempEvent = m_visibilityChanged;
                Action comparand;
                do
                {
                    comparand = tempEvent;
                    Action value2 = (Action) Delegate.Combine( comparand, value );
                    tempEvent = Interlocked.CompareExchange( ref m_visibilityChanged, value2, comparand );
                } while ( tempEvent != comparand );
            }
            remove
            {
                Action tempEvent = m_visibilityChanged;
                Action comparand;
                do
                {
                    comparand = tempEvent;
                    Action value2 = (Action) Delegate.Remove( comparand, value );
                    tempEvent = Interlocked.CompareExchange( ref m_visibilityChanged, value2, comparand );
                } while ( tempEvent != comparand );
            }
        }

        public event Action SelectionChanged
        {
            add
            {
                Action tempEvent = m_selectionChanged;
                Action comparand;
                do
                {
                    comparand = tempEvent;
                    Action value2 = (Action) Delegate.Combine( comparand, value );
                    tempEvent = Interlocked.CompareExchange( ref m_selectionChanged, value2, comparand );
                } while ( tempEvent != comparand );
            }
            remove
            {
                Action tempEvent = m_selectionChanged;
                Action comparand;
                do
                {
                    comparand = tempEvent;
                    Action value2 = (Action) Delegate.Remove( comparand, value );
                    tempEvent = Interlocked.CompareExchange( ref m_selectionChanged, value2, comparand );
                } while ( tempEvent != comparand );
            }
        }

        public event Action ExpandChanged
        {
            add
            {
                Action tempEvent = m_expandChanged;
                Action comparand;
                do
                {
                    comparand = tempEvent;
                    Action value2 = (Action) Delegate.Combine( comparand, value );
                    tempEvent = Interlocked.CompareExchange( ref m_expandChanged, value2, comparand );
                } while ( tempEvent != comparand );
            }
            remove
            {
                Action tempEvent = m_expandChanged;
                Action comparand;
                do
                {
                    comparand = tempEvent;
                    Action value2 = (Action) Delegate.Remove( comparand, value );
                    tempEvent = Interlocked.CompareExchange( ref m_expandChanged, value2, comparand );
                } while ( tempEvent != comparand );
            }
        }
    }

    // ============================== AudienceAreaRegistry =========
    internal class AudienceAreaRegistry : IFeatureFactory
    {
        /// <summary>
        /// One flags object per Header value. A second area with the same Header cannot be added.
        /// </summary>
        private readonly Dictionary<EventRunner.ObjectId, IFeatureFlags> m_features = new Dictionary<EventRunner.ObjectId, IFeatureFlags>();

        /// <summary>
        /// Subscribes to later additions and removals, then registers the areas already present. A
        /// duplicate Header among them makes Dictionary.Add throw ArgumentException.
        /// </summary>
        public AudienceAreaRegistry( IObservableSeries<IEditableItem> audienceAreaCollection )
        {
            if ( audienceAreaCollection == null )
            {
                throw new ArgumentNullException( "audienceAreaCollection" );
            }

            audienceAreaCollection.ItemsAdded += AddAreas;
            audienceAreaCollection.ItemsRemoved += RemoveAreas;

            foreach ( IEditableItem area in audienceAreaCollection.Items )
            {
                AddArea( area );
            }
        }

        /// <summary>
        /// Looks up the flags registered for the item's Header rather than creating new ones. Every
        /// call with the same Header returns the same object, and an unregistered Header throws
        /// ArgumentException.
        /// </summary>
        public IFeatureFlags CreateFeatures( IEditableItem audienceSideViewArea )
        {
            if ( !m_features.ContainsKey( audienceSideViewArea.Header ) )
            {
                throw new ArgumentException( "area not in collection" );
            }

            return m_features[audienceSideViewArea.Header];
        }

        /// <summary>
        /// Registers a new all-false flags object. A Header that is already present throws.
        /// </summary>
        private void AddArea( IEditableItem area )
        {
            AudienceArea tempItem = new AudienceArea();
            m_features.Add( area.Header, tempItem );
        }

        private void AddAreas( IEnumerable<IEditableItem> items )
        {
            foreach ( IEditableItem item in items )
            {
                AddArea( item );
            }
        }

        /// <summary>
        /// Dictionary.Remove returns false for an absent Header instead of throwing, so removing an
        /// unknown area is ignored.
        /// </summary>
        private void RemoveAreas( IEnumerable<IEditableItem> items )
        {
            foreach ( IEditableItem item in items )
            {
                m_features.Remove( item.Header );
            }
        }
    }

    // ============================== AudienceZoneLocator ==========
    [Export]
    internal class AudienceZoneLocator : INamedResourceFactory
    {
        /// <summary>
        /// Searched in order on each OpenResource call.
        /// </summary>
        private readonly IObservableSeries<IGroupNode2> m_audienceZones;

        /// <summary>
        /// Only stores the groups. No events are subscribed, so lookups always use the current
        /// Items.
        /// </summary>
        public AudienceZoneLocator( IObservableSeries<IGroupNode2> audienceZones )
        {
            if ( audienceZones == null )
            {
                throw new ArgumentNullException( "audienceZones" );
            }

            m_audienceZones = audienceZones;
        }

        /// <summary>
        /// Picks the first group whose Members contain the item and wraps both in a new ZoneLabeler
        /// on each call. First throws InvalidOperationException when no group contains the item.
        /// </summary>
        public INamedResource OpenResource( IEditableItem audienceSideViewArea )
        {
            IGroupNode2 zone = m_audienceZones.Items.First( candidate => candidate.Members.Contains( audienceSideViewArea ) );
            return new ZoneLabeler( audienceSideViewArea, zone );
        }
    }
}
