namespace Licensing
{
    /// <summary>
    /// Keeps one GUI element for each numbered point of the document.
    /// </summary>
    [System.ComponentModel.Composition.Export]
    internal class ObjectRegistry : IObservableSeries<IExecutableNode>
    {
        private readonly IDocumentState document;
        private readonly System.Collections.Generic.Dictionary<NumberedPoint, IExecutableNode> elements;

        /// <summary>
        /// Create a new registry of point GUI elements.
        /// </summary>
        /// <param name="document">Document state holding the points.</param>
        public ObjectRegistry(IDocumentState document)
        {
            this.elements = new System.Collections.Generic.Dictionary<NumberedPoint, IExecutableNode>();
            this.document = document;

            /*************************** 
             * Point event handlers
             ***************************/
            this.document.ReceiverManager.ListChanged += this.OnPointsChanged;
            // Runs after the handler is attached, so a point added during construction is reported
            // by the event; ItemsAdded has no subscribers yet, so these first additions reach only
            // Items.
            this.AddAllElements();
        }

        /***********************
         * Public members
         ***********************/

        #region ---- GUI module interface ----

        public System.Collections.Generic.IEnumerable<IExecutableNode> Items { get { return this.elements.Values; } }

        /// <summary>
        /// Triggered when an arbitrarily large number of elements have been added.
        /// </summary>
        public event System.Action<System.Collections.Generic.IEnumerable<IExecutableNode>> ItemsAdded
        {
            // Lock-free subscribe: retry the combine until no other thread swapped the delegate in
            // between, the same pattern the compiler uses for field-like events.
            add
            {
                System.Action<System.Collections.Generic.IEnumerable<IExecutableNode>> current;
                System.Action<System.Collections.Generic.IEnumerable<IExecutableNode>> original;
                System.Action<System.Collections.Generic.IEnumerable<IExecutableNode>> updated;
                current = this.itemsAdded;
                do
                {
                    original = current;
                    updated = original + value;
                    current = System.Threading.Interlocked.CompareExchange(ref this.itemsAdded, updated, original);
                }
                while ((object)current != (object)original);
            }
            remove
            {
                System.Action<System.Collections.Generic.IEnumerable<IExecutableNode>> current;
                System.Action<System.Collections.Generic.IEnumerable<IExecutableNode>> original;
                System.Action<System.Collections.Generic.IEnumerable<IExecutableNode>> updated;
                current = this.itemsAdded;
                do
                {
                    original = current;
                    updated = original - value;
                    current = System.Threading.Interlocked.CompareExchange(ref this.itemsAdded, updated, original);
                }
                while ((object)current != (object)original);
            }
        }
        private System.Action<System.Collections.Generic.IEnumerable<IExecutableNode>> itemsAdded;

        /// <summary>
        /// Triggered when an arbitrarily large number of elements have been removed.
        /// </summary>
        public event System.Action<System.Collections.Generic.IEnumerable<IExecutableNode>> ItemsRemoved
        {
            add
            {
                System.Action<System.Collections.Generic.IEnumerable<IExecutableNode>> current;
                System.Action<System.Collections.Generic.IEnumerable<IExecutableNode>> original;
                System.Action<System.Collections.Generic.IEnumerable<IExecutableNode>> updated;
                current = this.itemsRemoved;
                do
                {
                    original = current;
                    updated = original + value;
                    current = System.Threading.Interlocked.CompareExchange(ref this.itemsRemoved, updated, original);
                }
                while ((object)current != (object)original);
            }
            remove
            {
                System.Action<System.Collections.Generic.IEnumerable<IExecutableNode>> current;
                System.Action<System.Collections.Generic.IEnumerable<IExecutableNode>> original;
                System.Action<System.Collections.Generic.IEnumerable<IExecutableNode>> updated;
                current = this.itemsRemoved;
                do
                {
                    original = current;
                    updated = original - value;
                    current = System.Threading.Interlocked.CompareExchange(ref this.itemsRemoved, updated, original);
                }
                while ((object)current != (object)original);
            }
        }
        private System.Action<System.Collections.Generic.IEnumerable<IExecutableNode>> itemsRemoved;

        #endregion

        /***********************
         * Private members
         ***********************/

        #region ---- Event handlers ----

        /// <summary>
        /// Notify about adding/removing of points.
        /// </summary>
        /// <param name="sender">Sender of event.</param>
        /// <param name="args">Event arguments.</param>
        private void OnPointsChanged(object sender, ChangeStatus args)
        {
            // Three cases: an added point, one removed point, or a null point meaning an
            // unspecified change, which is resolved by comparing against the document's current
            // points.
            if (args.IsAdded)
                this.AddElement(args.Point);
            else if (args.Point != null)
            {
                // The indexer throws KeyNotFoundException when the removed point has no element,
                // for example if it was removed twice; the element is looked up before removal so
                // it can still be passed to the event.
                var remove = this.elements[args.Point];
                this.elements.Remove (args.Point);
                this.OnItemsRemoved(System.Linq.Enumerable.Repeat(remove, 1));
            }
            else
                this.RemoveStaleElements();
        }

        /// <summary>
        /// Called whenever the points change and GUI elements may have become irrelevant.
        /// </summary>
        private void RemoveStaleElements()
        {
            // Get all points that are no longer part of the document.
            var removes = System.Linq.Enumerable.ToList(System.Linq.Enumerable.Except(this.elements.Keys, this.document.ReceiverManager.Receivers));
            // When no points are stale this list stays empty and the removed event is still
            // raised, with an empty sequence.
            var removed = new System.Collections.Generic.List<IExecutableNode>();
            // Cycle through removed elements.
            foreach (var remove in removes)
            {
                // Elements are collected before the keys are removed, because the enumeration of
                // removes comes from a list that was materialized earlier and no longer depends on
                // the dictionary.
                removed.Add(this.elements[remove]);
                this.elements.Remove(remove);
            }
            // Invoke module removed event.
            this.OnItemsRemoved(removed);
        }

        /// <summary>
        /// Adds GUI elements for all points of the document.
        /// </summary>
        private void AddAllElements()
        {
            foreach (var e in this.document.ReceiverManager.Receivers)
            {
                this.AddElement(e);
            }
        }

        /// <summary>
        /// Add a new GUI element for a point and add it to the element cache.
        /// </summary>
        /// <param name="point">Point to add.</param>
        private void AddElement(NumberedPoint point)
        {
            var ele = new ObjectViewModel(point);
            // Dictionary.Add throws on a duplicate key, so an add event for a point that already
            // has an element fails here before any event is raised.
            this.elements.Add(point, ele);
            this.OnItemsAdded(System.Linq.Enumerable.Repeat(ele, 1));
        }

        #region ---- Events ----

        /// <summary>
        /// Invoke module added event.
        /// </summary>
        /// <param name="items">Elements added.</param>
        private void OnItemsAdded(System.Collections.Generic.IEnumerable<IExecutableNode> items)
        {
            // Copied to a local so that a concurrent unsubscribe between the null check and the
            // call cannot make the invocation throw.
            var handler = this.itemsAdded;
            if (handler != null) handler(items);
        }


        /// <summary>
        /// Invoke module removed event.
        /// </summary>
        /// <param name="items">Elements removed.</param>
        private void OnItemsRemoved(System.Collections.Generic.IEnumerable<IExecutableNode> items)
        {
            var handler = this.itemsRemoved;
            if (handler != null) handler(items);
        }

        #endregion

        #endregion

        /***********************
         * Implementations of abstract members
         ***********************/

        #region ---- GUI module interface ----

        public PlaybackState2 Summary { get { return PlaybackState2.Playing; } }

        /// <summary>
        /// This service creates the point GUI elements automatically, and thus this method should never be called.
        /// </summary>
        /// <exception cref="System.NotSupportedException">Thrown when called.</exception>
        public void Refresh()
        {
            // Elements follow the document's change events on their own, so a caller-driven
            // refresh is refused.
            throw new System.NotSupportedException();
        }

        #endregion
    }

    /// <summary>
    /// Keeps one editor for each sound source of the document.
    /// </summary>
    internal class SourceRegistry : IObservableSeries<IPanelModel>
    {
        // All known sound source editors.
        private readonly System.Collections.Generic.Dictionary<ISoundSourceItem, EditorBase> editors;
        private readonly IDocumentState document;
        private readonly IResolver3 resolver;
        private IReader reader;

        /// <summary>
        /// Create a new instance of <see cref="SourceRegistry"/>.
        /// </summary>
        /// <param name="document">Document state holding the sound sources.</param>
        /// <param name="resolver">Resolver creating editors for sound sources.</param>
        /// <param name="reader">Reader creating editors for editable documents.</param>
        public SourceRegistry(IDocumentState document, IResolver3 resolver, IReader reader)
        {
            editors = new System.Collections.Generic.Dictionary<ISoundSourceItem, EditorBase>();
            this.document = document;
            this.resolver = resolver;
            this.reader = reader;

            // Add to event handlers.
            this.document.SoundSourcesManager.ItemAdded += OnSourcesChanged;

            // Trigger event handler manually for update. 
            AddAllSources();
        }

        #region ---- Events ----
        /// <summary>
        /// Callback if elements should be added to the GUI.
        /// </summary>
        public event System.Action<System.Collections.Generic.IEnumerable<IPanelModel>> ItemsAdded
        {
            add
            {
                System.Action<System.Collections.Generic.IEnumerable<IPanelModel>> current;
                System.Action<System.Collections.Generic.IEnumerable<IPanelModel>> original;
                System.Action<System.Collections.Generic.IEnumerable<IPanelModel>> updated;
                current = this.itemsAdded;
                do
                {
                    original = current;
                    updated = original + value;
                    current = System.Threading.Interlocked.CompareExchange(ref this.itemsAdded, updated, original);
                }
                while ((object)current != (object)original);
            }
            remove
            {
                System.Action<System.Collections.Generic.IEnumerable<IPanelModel>> current;
                System.Action<System.Collections.Generic.IEnumerable<IPanelModel>> original;
                System.Action<System.Collections.Generic.IEnumerable<IPanelModel>> updated;
                current = this.itemsAdded;
                do
                {
                    original = current;
                    updated = original - value;
                    current = System.Threading.Interlocked.CompareExchange(ref this.itemsAdded, updated, original);
                }
                while ((object)current != (object)original);
            }
        }

        private System.Action<System.Collections.Generic.IEnumerable<IPanelModel>> itemsAdded;
        /// <summary>
        /// Callback if elements should be removed from the GUI.
        /// </summary>
        public event System.Action<System.Collections.Generic.IEnumerable<IPanelModel>> ItemsRemoved
        {
            add
            {
                System.Action<System.Collections.Generic.IEnumerable<IPanelModel>> current;
                System.Action<System.Collections.Generic.IEnumerable<IPanelModel>> original;
                System.Action<System.Collections.Generic.IEnumerable<IPanelModel>> updated;
                current = this.itemsRemoved;
                do
                {
                    original = current;
                    updated = original + value;
                    current = System.Threading.Interlocked.CompareExchange(ref this.itemsRemoved, updated, original);
                }
                while ((object)current != (object)original);
            }
            remove
            {
                System.Action<System.Collections.Generic.IEnumerable<IPanelModel>> current;
                System.Action<System.Collections.Generic.IEnumerable<IPanelModel>> original;
                System.Action<System.Collections.Generic.IEnumerable<IPanelModel>> updated;
                current = this.itemsRemoved;
                do
                {
                    original = current;
                    updated = original - value;
                    current = System.Threading.Interlocked.CompareExchange(ref this.itemsRemoved, updated, original);
                }
                while ((object)current != (object)original);
            }
        }

        private System.Action<System.Collections.Generic.IEnumerable<IPanelModel>> itemsRemoved;
        #endregion

        /// <summary>
        /// All editors currently known to this instance.
        /// </summary>
        public System.Collections.Generic.IEnumerable<IPanelModel> Items { get { return this.editors.Values; } }

        /// <summary>
        /// The state of this registry.
        /// </summary>
        public PlaybackState2 Summary { get { return PlaybackState2.Starting; } }

        /// <summary>
        /// Callback for adding or removing sound sources.
        /// </summary>
        /// <param name="sender">Sender of event</param>
        /// <param name="args">Event args containing the changed sound source</param>
        private void OnSourcesChanged(object sender, TargetState args)
        {
            if (args.IsActive)
            {
                this.AddSource(args.Target);
                return;
            }
            // Throws KeyNotFoundException for a source without an editor. The editor is reported
            // as removed before it is disposed, so listeners can still use it while detaching it.
            var remove = this.editors[args.Target];
            this.editors.Remove(args.Target);
            this.OnItemsRemoved(System.Linq.Enumerable.Repeat(remove, 1));
            remove.Dispose();
        }

        /// <summary>
        /// Creates editors for all sound sources of the document.
        /// </summary>
        private void AddAllSources()
        {
            foreach (var nfe in this.document.SoundSourcesManager.Items) this.AddSource(nfe);
        }

        /// <summary>
        /// Creates a new editor for the given sound source.
        /// </summary>
        /// <param name="source">Sound source for which an editor shall exist.</param>
        private void AddSource(ISoundSourceItem source)
        {
            EditorBase ele;
            // Order matters: BoxArrayModel is checked first, so a source that is both
            // BoxArrayModel and IEditableDocument gets its editor from the manager, not from the
            // reader.
            if (source is BoxArrayModel) ele = this.document.SoundSourcesManager.GetTarget(source);
            else if (source is IEditableDocument) ele = this.reader.Read(source as IEditableDocument);
            else ele = this.resolver.Resolve(source);

            // A duplicate source throws here, and the editor that was just created is then neither
            // stored nor disposed.
            this.editors.Add(source, ele);

            this.OnItemsAdded(System.Linq.Enumerable.Repeat(ele, 1));
        }

        /// <summary>
        /// Inform anyone interested about new editors.
        /// </summary>
        /// <param name="items">Elements added.</param>
        private void OnItemsAdded(System.Collections.Generic.IEnumerable<IPanelModel> items)
        {
            var handler = this.itemsAdded;
            if (handler != null) handler(items);
        }


        /// <summary>
        /// Inform anyone interested about removed editors.
        /// </summary>
        /// <param name="items">Elements removed.</param>
        private void OnItemsRemoved(System.Collections.Generic.IEnumerable<IPanelModel> items)
        {
            var handler = this.itemsRemoved;
            if (handler != null) handler(items);
        }

        /// <summary>
        /// Implements <see cref="IObservableSeries{T}"/>.Refresh by disposing all known editors.
        /// </summary>
        public void Refresh()
        {
            // Editors are disposed but stay in the dictionary, and no removed event is raised, so
            // Items still returns the disposed editors.
            foreach (var item in this.editors.Values)
            {
                item.Dispose();
            }
        }
    }

    /// <summary>
    /// GUI element of a numbered point. Passes drag changes of the connector back to the point
    /// and updates the connector when the point changes.
    /// </summary>
    internal class ObjectViewModel : IExecutableNode, ITaggable
    {
        private readonly NumberedPoint point;
        private readonly Paths.PositionOrientation2 connector;
        private readonly EventRunner.Point3D alignment;
        private readonly int number;
        private bool isLocked;

        /// <summary>
        /// Triggered when the element should be redrawn.
        /// </summary>
        public event System.Action Completed
        {
            add
            {
                System.Action current;
                System.Action original;
                System.Action updated;
                current = completed;
                do
                {
                    original = current;
                    updated = original + value;
                    current = System.Threading.Interlocked.CompareExchange(ref completed, updated, original);
                }
                while ((object)current != (object)original);
            }
            remove
            {
                System.Action current;
                System.Action original;
                System.Action updated;
                current = completed;
                do
                {
                    original = current;
                    updated = original - value;
                    current = System.Threading.Interlocked.CompareExchange(ref completed, updated, original);
                }
                while ((object)current != (object)original);
            }
        }

        private System.Action completed;
        /// <summary>
        /// Create a new instance of <see cref="ObjectViewModel"/>.
        /// </summary>
        /// <param name="numberedPoint">Point that is represented in the GUI.</param>
        public ObjectViewModel(NumberedPoint numberedPoint)
        {
            connector = new Paths.PositionOrientation2();
            // Fixed unit vector along X; nothing in this class changes it after construction.
            alignment = new EventRunner.Point3D(1, 0, 0);
            point = numberedPoint;
            point.Changed += OnPointChanged;
            connector.Changed += OnConnectorChanged;
            // The number is read once here and never refreshed, so Priority keeps the
            // creation-time number even if the point is renumbered later.
            number = point.Number;
            SyncConnector();
            UpdateLockState();
        }

        /// <summary>
        /// The connector source used to represent this point.
        /// </summary>
        public Paths.PositionOrientation2 Body { get { return connector; } }

        /// <summary>
        /// The alignment vector of the element.
        /// </summary>
        public EventRunner.Point3D Footer { get { return alignment; } }

        /// <summary>
        /// The object that holds the actual data shown by this element.
        /// </summary>
        public object Tag => this.point;

        /// <summary>
        /// Whether the point is locked.
        /// </summary>
        public bool IsReady { get { return this.isLocked; } }

        /// <summary>
        /// The number of the point at creation of this element.
        /// </summary>
        public int Priority { get { return this.number; } }

        /// <summary>
        /// Identifier of the represented point.
        /// </summary>
        public EventRunner.ObjectId Header { get { return point.Store; } }


        /// <summary>
        /// For when the point is changed and the GUI element must be updated.
        /// </summary>
        /// <param name="sender">Point (unused).</param>
        /// <param name="record">Change event args.</param>
        private void OnPointChanged(object sender, ProjectChangeRecord record)
        {
            this.SyncConnector();
            this.UpdateLockState();
        }

        /// <summary>
        /// Bring the connector into the state of the point.
        /// Observe: Change events will NOT be triggered.
        /// </summary>
        private void SyncConnector()
        {
            // Unhooked while the connector is written so the writes below do not echo back through
            // OnConnectorChanged and raise Drag changes on the point; the handler is attached
            // again at the end, so an exception in between would leave it detached.
            connector.Changed -= OnConnectorChanged;

            connector.Position.MinX = point.OriginX;
            connector.Position.MaxX = point.OriginY;
            connector.Position.Tolerance = point.Height;
            // Rotation is always about the vertical Z axis; only the angle comes from the point,
            // so any other axis set on the connector is overwritten on each sync.
            connector.Orientation.Position = new EventRunner.Point3D(0, 0, 1);
            connector.Orientation.Weight = point.Angle.Radians;

            connector.Changed += OnConnectorChanged;
        }


        /// <summary>
        /// Notify that primary and secondary data of the point changed from the GUI.
        /// </summary>
        public void Execute()
        {
            // Primary is raised before Secondary, so listeners see the position change before the
            // height change.
            this.point.RaiseChanged(this, Scope.Primary, BRASATRA.Focus.Model.ProjectChangedStage.FromGUI);
            this.point.RaiseChanged(this, Scope.Secondary, BRASATRA.Focus.Model.ProjectChangedStage.FromGUI);
        }

        /// <summary>
        /// Called whenever the connector has changed, e.g. by dragging.
        /// </summary>
        private void OnConnectorChanged()
        {
            var x = connector.Position.MinX;
            var y = connector.Position.MaxX;
            var z = connector.Position.Tolerance;
            // X and Y are compared exactly and written together as one Primary change, so a drag
            // that moves only the height raises no Primary event.
            if (x != this.point.OriginX || y != this.point.OriginY)
            {
                this.point.OriginX = x;
                this.point.OriginY = y;
                this.point.RaiseChanged(this, Scope.Primary, BRASATRA.Focus.Model.ProjectChangedStage.Drag);
            }
            // Height is handled apart from the position and raises a Secondary change, so a drag
            // in all three axes raises two events: Primary first, then Secondary.
            if (z == this.point.Height) return;
            this.point.Height = z;
            this.point.RaiseChanged(this, Scope.Secondary, BRASATRA.Focus.Model.ProjectChangedStage.Drag);
        }

        /// <summary>
        /// Observe change in the locked status of the point: locked while it is attached to an audience zone.
        /// </summary>
        private void UpdateLockState()
        {
            // The completed event fires only when the lock flag actually flips; the constructor
            // starts from false, so an element for a locked point fires once during construction,
            // before any handler can be attached.
            if (this.isLocked == this.point.IsAttached)
                return; // no change
            this.isLocked = this.point.IsAttached;
            this.OnCompleted();
        }

        /// <summary>
        /// Invoke the completed event.
        /// </summary>
        private void OnCompleted()
        {
            var handler = this.completed;
            if (handler != null) handler();
        }
    }


    /// <summary>
    /// GUI element of an audience zone shape.
    /// </summary>
    internal class AudienceZoneViewModel : IEditableItem, ITaggable
    {
        #region ---- Private fields ----

        /// <summary>
        /// All curve segments the element currently consists of.
        /// </summary>
        private System.Collections.Generic.ICollection<Paths.CurveSegment> children = new System.Collections.Generic.List<Paths.CurveSegment>();

        // Backreferences
        private readonly IShapeModel shape;
        private readonly AudienceZone audienceZone;

        // Last known states
        private EventRunner.Point2D startPoint;
        private EventRunner.Point2D endPoint;
        private Anchor anchor;
        private double length;

        #endregion

        /// <summary>
        /// Create a new instance of <see cref="AudienceZoneViewModel"/> that passes GUI changes to the shape
        /// and shape changes to the GUI.
        /// </summary>
        /// <param name="shape">Shape to represent as GUI element.</param>
        /// <param name="audienceZone">Audience zone the shape belongs to.</param>
        internal AudienceZoneViewModel(IShapeModel shape, AudienceZone audienceZone)
        {
            this.shape = shape;
            this.audienceZone = audienceZone;

            this.shape.FlagsChanged += this.OnShapeChanged;

            // The start, end, anchor and area values are cached so that later change flags can be
            // compared against them and events raised only for real differences.
            this.startPoint = GetStartPoint();
            this.endPoint = GetEndPoint();
            this.anchor = this.shape.EarAnchor;
            this.length = this.shape.Area;

            // Runs after the handler is attached; this raises Closed before any subscriber can
            // exist.
            this.RefreshMembers();
        }


        #region ---- Public exposed accessors ----

        /// <summary>
        /// The start, end and control points of the shape.
        /// </summary>
        public EventRunner.Point2D StartPoint { get { return this.startPoint; } set { shape.StartDistance = value.X; shape.StartHeight = value.Y; audienceZone.NotifyChanged(this, BRASATRA.Focus.Model.AudienceZoneChangedTypes.ChangeInProgress | BRASATRA.Focus.Model.AudienceZoneChangedTypes.Profile, BRASATRA.Focus.Model.ProjectChangedStage.DrawingObject); audienceZone.Geometry.RebuildConnections(); } }
        public EventRunner.Point2D EndPoint { get { return this.endPoint; } set { shape.EndDistance = value.X; shape.EndHeight = value.Y; audienceZone.NotifyChanged(this, BRASATRA.Focus.Model.AudienceZoneChangedTypes.ChangeInProgress | BRASATRA.Focus.Model.AudienceZoneChangedTypes.Profile, BRASATRA.Focus.Model.ProjectChangedStage.DrawingObject); audienceZone.Geometry.RebuildConnections(); } }
        /// <summary>
        /// Unlike the start and end points, the control point has no cache and is always read live
        /// from the shape.
        /// </summary>
        public EventRunner.Point2D ControlPoint { get { return new EventRunner.Point2D(shape.ControlX, shape.ControlY); } set { shape.ControlX = value.X; shape.ControlY = value.Y; audienceZone.NotifyChanged(this, BRASATRA.Focus.Model.AudienceZoneChangedTypes.ChangeInProgress | BRASATRA.Focus.Model.AudienceZoneChangedTypes.Profile, BRASATRA.Focus.Model.ProjectChangedStage.DrawingObject); audienceZone.Geometry.RebuildConnections(); } }

        /// <summary>
        /// The area value of the shape as last seen by this element.
        /// </summary>
        public double Length { get { return this.length; } }

        /// <summary>
        /// Anchor of the ear height of the shape.
        /// </summary>
        public Anchor Style { get { return this.anchor; }
            // The model is compared against the cached anchor, not the shape's current one, and
            // the cache is refreshed only by UpdateAnchor when the shape reports a change.
            set { if (value == anchor) return;
                this.shape.EarAnchor = value;
                this.shape.NotifyChanged(this, BRASATRA.Focus.Model.AudienceAreaChangedTypes.Earheight, BRASATRA.Focus.Model.ProjectChangedStage.FromGUI); } }

        /// <summary>
        /// All curve segments the element currently consists of.
        /// </summary>
        public System.Collections.Generic.ICollection<Paths.CurveSegment> Children
        {
            get { return this.children; }
            // Every assignment, including one from RefreshMembers, raises Closed so the view
            // redraws the segments.
            private set
            {
                this.children = value;
                this.RaiseStateChanged(ItemState2.Closed);
            }
        }

        /// <summary>
        /// The shape's name.
        /// </summary>
        public string Name { get { return this.shape.Label; } set { this.shape.Label = value; } }

        /// <summary>
        /// Identifier of the represented shape.
        /// </summary>
        public EventRunner.ObjectId Header { get { return this.shape.Store; } }

        /// <summary>
        /// The object this element represents.
        /// </summary>
        public object Tag => this.shape;

        #endregion


        #region ---- Public event management ----

        public event System.Action<string> NameChanged
        {
            add
            {
                System.Action<string> current;
                System.Action<string> original;
                System.Action<string> updated;
                current = this.nameChanged;
                do
                {
                    original = current;
                    updated = original + value;
                    current = System.Threading.Interlocked.CompareExchange(ref this.nameChanged, updated, original);
                }
                while ((object)current != (object)original);
            }
            remove
            {
                System.Action<string> current;
                System.Action<string> original;
                System.Action<string> updated;
                current = this.nameChanged;
                do
                {
                    original = current;
                    updated = original - value;
                    current = System.Threading.Interlocked.CompareExchange(ref this.nameChanged, updated, original);
                }
                while ((object)current != (object)original);
            }
        }
        private System.Action<string> nameChanged;

        /// <summary>
        /// When the GUI element should be modified.
        /// </summary>
        public event System.Action<ItemState2> StateChanged
        {
            add
            {
                System.Action<ItemState2> current;
                System.Action<ItemState2> original;
                System.Action<ItemState2> updated;
                current = this.stateChanged;
                do
                {
                    original = current;
                    updated = original + value;
                    current = System.Threading.Interlocked.CompareExchange(ref this.stateChanged, updated, original);
                }
                while ((object)current != (object)original);
            }
            remove
            {
                System.Action<ItemState2> current;
                System.Action<ItemState2> original;
                System.Action<ItemState2> updated;
                current = this.stateChanged;
                do
                {
                    original = current;
                    updated = original - value;
                    current = System.Threading.Interlocked.CompareExchange(ref this.stateChanged, updated, original);
                }
                while ((object)current != (object)original);
            }
        }
        private System.Action<ItemState2> stateChanged;

        #endregion


        #region ---- Public method implementations ----

        /// <summary>
        /// Rebuilds the curve segments of the element from the audience zone.
        /// </summary>
        public void RefreshMembers()
        {
            this.Children =
                this.audienceZone.BuildRenderItems(this.shape);
        }

        /// <summary>
        /// Notify that all properties of the shape changed from the GUI.
        /// </summary>
        public void Apply()
        {
            this.shape.NotifyChanged(this, BRASATRA.Focus.Model.AudienceAreaChangedTypes.All, BRASATRA.Focus.Model.ProjectChangedStage.FromGUI);
        }


        #endregion


        #region ---- Implementation methods ----

        /// <summary>
        /// Raise the state changed event.
        /// </summary>
        private void RaiseStateChanged(ItemState2 state)
        {
            EventRunner.EventRaiser.Raise(this.stateChanged, state);
        }

        /// <summary>
        /// Update the element from the changed properties of the shape.
        /// </summary>
        /// <param name="flags">Properties changed</param>
        private void OnShapeChanged(AreaComparer.ChangeFlags flags)
        {
            // Points run before the anchor check, so segment rebuild events come before the Active
            // and Paused events when both are in one change.
            this.UpdatePoints(flags);
            this.UpdateAnchor(flags);
            this.UpdateName(flags);
        }

        private void UpdatePoints(AreaComparer.ChangeFlags flags)
        {
            if (flags.HasFlag(AreaComparer.ChangeFlags.StartX) || flags.HasFlag(AreaComparer.ChangeFlags.StartY))
            {
                // DistanceTo greater than zero means a flag without a real move is ignored. The
                // sequence is Unset, then Closed from RefreshMembers.
                if (this.startPoint.DistanceTo(GetStartPoint()) > 0)
                {
                    this.startPoint = GetStartPoint();
                    RaiseStateChanged(ItemState2.Unset);
                    RefreshMembers(); /* => Closed */
                }
            }
            if (flags.HasFlag(AreaComparer.ChangeFlags.EndX) || flags.HasFlag(AreaComparer.ChangeFlags.EndY))
            {
                // Same check as for the start point, but Pending precedes Closed, so listeners can
                // tell which end moved.
                if (this.endPoint.DistanceTo(GetEndPoint()) > 0)
                {
                    this.endPoint = GetEndPoint();
                    RaiseStateChanged(ItemState2.Pending);
                    RefreshMembers(); /* => Closed */
                }
            }
        }

        private void UpdateName(AreaComparer.ChangeFlags flags)
        {
            // Raised with the label as it stands now; the new text is not compared with an older
            // one.
            if (flags.HasFlag(AreaComparer.ChangeFlags.Name))
                EventRunner.EventRaiser.Raise(this.nameChanged, this.shape.Label);
        }

        private void UpdateAnchor(AreaComparer.ChangeFlags flags)
        {
            // The anchor change only counts when the area also differs from the cached one; if the
            // anchor changes while the area stays equal, the cached anchor is kept and no events
            // are raised.
            if (flags.HasFlag(AreaComparer.ChangeFlags.Anchor) && this.length != this.shape.Area) {
                this.anchor = this.shape.EarAnchor; this.length = this.shape.Area;
                RaiseStateChanged(ItemState2.Active);
                RaiseStateChanged(ItemState2.Paused);
            }
            // Only the height at the current anchor position matters. For example, a StartHeight
            // change is ignored while the anchor is Middle, and the cached area is left stale.
            if (flags.HasFlag(AreaComparer.ChangeFlags.StartHeight) && this.anchor == Anchor.Start) { this.length = this.shape.Area; RaiseStateChanged(ItemState2.Paused); }
            if (flags.HasFlag(AreaComparer.ChangeFlags.MiddleHeight) && this.anchor == Anchor.Middle) { this.length = this.shape.Area; RaiseStateChanged(ItemState2.Paused); }
            if (flags.HasFlag(AreaComparer.ChangeFlags.EndHeight) && this.anchor == Anchor.End) { this.length = this.shape.Area; RaiseStateChanged(ItemState2.Paused); }
        }

        /// <summary>
        /// Shortcut, get the start point of the shape.
        /// </summary>
        private EventRunner.Point2D GetStartPoint()
        {
            return new EventRunner.Point2D(this.shape.StartDistance, this.shape.StartHeight);
        }

        /// <summary>
        /// Shortcut, get the end point of the shape.
        /// </summary>
        /// <seealso cref="EventRunner.Point2D"/>
        private EventRunner.Point2D GetEndPoint()
        {
            return new EventRunner.Point2D(this.shape.EndDistance, this.shape.EndHeight);
        }

        #endregion
    }
}
