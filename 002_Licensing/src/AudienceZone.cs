namespace Licensing
{
    /// <summary>
    /// Provides the functionality of an AudienceZone model.
    /// </summary>
    abstract class AudienceZone : ShapeBase
    {
        /// <summary>
        /// The default radius.
        /// </summary>
        protected const double DefaultRadius = 5.0;
        /// <summary>
        /// The default angle.
        /// </summary>
        protected const double DefaultAngle = 270.0;
        /// <summary>
        /// Half factor.
        /// </summary>
        protected const double HalfFactor = 0.5;
        /// <summary>
        /// Step factor.
        /// </summary>
        protected const double StepFactor = 0.5;
        /// <summary>
        /// Blend factor.
        /// </summary>
        protected const double BlendFactor = 0.5;
        /// <summary>
        /// Scale factor.
        /// </summary>
        protected const double ScaleFactor = 2.0;

        private readonly EventRunner.ObjectId objectId;
        private double positionX;
        private double positionY;
        private global::Geometry.Angle2 orientation;
        private string label;
        private AreaCollection geometry;
        /// <summary>
        /// The layer areas.
        /// </summary>
        protected AreaCollection Layer;
        private ImageOverlay overlay;
        private double scale;
        private IDelayHandler delayHandler;
        protected OffsetHandle RotationHandle;

        /// <summary>
        /// Gets or sets the second width of the zone.
        /// </summary>
        public abstract double Width2
        {
            get;
            protected set;
        }

        /// <summary>
        /// Gets or sets the second height of the zone.
        /// </summary>
        public abstract double Height2
        {
            get;
            protected set;
        }

        /// <summary>
        /// Gets or sets the second angle of the zone.
        /// </summary>
        public abstract double Angle2
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the opacity.
        /// </summary>
        public abstract double Opacity
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the margin.
        /// </summary>
        public abstract double Margin
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the padding.
        /// </summary>
        public abstract double Padding
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the stroke.
        /// </summary>
        public abstract double Stroke
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the tilt.
        /// </summary>
        public abstract double Tilt
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the depth.
        /// </summary>
        public abstract double Depth
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the weight.
        /// </summary>
        public abstract double Weight
        {
            get;
            set;
        }

        /// <summary>
        /// Gets the handle segments.
        /// </summary>
        protected abstract Persistence2.Segment[] Handles
        {
            get;
        }

        /// <summary>
        /// Gets the type name written to the project file.
        /// </summary>
        /// <returns>
        /// The type name.
        /// </returns>
        public abstract string GetTypeName();

        /// <summary>
        /// Reads the profile of the zone.
        /// </summary>
        /// <param name="store">The store.</param>
        /// <param name="name">The name.</param>
        protected abstract void ReadProfile(Persistence2.IValueStore store, string name);

        /// <summary>
        /// Gets the scale of the given area.
        /// </summary>
        /// <param name="area">The area.</param>
        public abstract double GetAreaScale(IShapeModel area);

        /// <summary>
        /// Gets the width of the given area.
        /// </summary>
        /// <param name="area">The area.</param>
        public abstract double GetAreaWidth(IShapeModel area);

        /// <summary>
        /// Gets the height of the given area.
        /// </summary>
        /// <param name="area">The area.</param>
        public abstract double GetAreaHeight(IShapeModel area);

        /// <summary>
        /// Gets the rotation of the given area.
        /// </summary>
        /// <param name="area">The area.</param>
        public abstract double GetAreaRotation(IShapeModel area);

        /// <summary>
        /// Gets the horizontal offset of the given area.
        /// </summary>
        /// <param name="area">The area.</param>
        public abstract double GetAreaOffsetX(IShapeModel area);

        /// <summary>
        /// Gets the vertical offset of the given area.
        /// </summary>
        /// <param name="area">The area.</param>
        public abstract double GetAreaOffsetY(IShapeModel area);

        /// <summary>
        /// Gets the weight of the given area.
        /// </summary>
        /// <param name="area">The area.</param>
        public abstract double GetAreaWeight(IShapeModel area);

        /// <summary>
        /// Gets the depth of the given area.
        /// </summary>
        /// <param name="area">The area.</param>
        public abstract double GetAreaDepth(IShapeModel area);

        /// <summary>
        /// Gets the margin of the given area.
        /// </summary>
        /// <param name="area">The area.</param>
        public abstract double GetAreaMargin(IShapeModel area);

        /// <summary>
        /// Gets the padding of the given area.
        /// </summary>
        /// <param name="area">The area.</param>
        public abstract double GetAreaPadding(IShapeModel area);

        /// <summary>
        /// Gets the stroke of the given area.
        /// </summary>
        /// <param name="area">The area.</param>
        public abstract double GetAreaStroke(IShapeModel area);

        /// <summary>
        /// Gets the tilt of the given area.
        /// </summary>
        /// <param name="area">The area.</param>
        public abstract double GetAreaTilt(IShapeModel area);

        /// <summary>
        /// Builds the items to render for the given area.
        /// </summary>
        /// <param name="area">The area.</param>
        /// <returns> The curve segments of the area. </returns>
        public abstract System.Collections.Generic.ICollection<Paths.CurveSegment> BuildRenderItems(IShapeModel area);

        /// <summary>
        /// Initializes a new instance of the <see cref="AudienceZone" /> class.
        /// </summary>
        protected AudienceZone()
        {
            objectId = new EventRunner.ObjectId();
            Geometry = new AreaCollection(this, 0.0, Thickness);
            // The constructor adds this handler directly, and the Geometry setter then adds it
            // again, so OnAreaChanged is subscribed twice for the initial collection while
            // ConnectionsChanged is subscribed once.
            Geometry.AreaChanged += new ItemSelectedHandler(OnAreaChanged);
            Overlay = new ImageOverlay();
            DelayHandler = new ObservableProgress();

            // This runs last because it calls Geometry.Collapse, which needs the collection
            // assigned above. Being virtual, it also runs before any derived constructor body.
            InitializeDefaults();
        }

        /// <summary>
        /// Gets or sets the image overlay.
        /// </summary>
        public ImageOverlay Overlay
        {
            get
            {
                return overlay;
            }
            set
            {
                overlay = value;
            }
        }

        /// <summary>
        /// Gets the object identifier store.
        /// </summary>
        public override EventRunner.ObjectId Store
        {
            get
            {
                return objectId;
            }
        }

        /// <summary>
        /// Gets or sets the areas of the zone.
        /// </summary>
        public AreaCollection Geometry
        {
            get
            {
                return geometry;
            }
            set
            {
                // Handlers are moved from the old collection to the new one, so events from a
                // replaced collection no longer reach this zone. A null value is accepted and
                // leaves the zone with no subscriptions.
                if (geometry != value)
                {
                    if (geometry != null)
                    {
                        geometry.AreaChanged -= OnAreaChanged;
                        geometry.ConnectionsChanged -= OnConnectionsChanged;
                    }

                    geometry = value;

                    if (geometry != null)
                    {
                        geometry.AreaChanged += OnAreaChanged;
                        geometry.ConnectionsChanged += OnConnectionsChanged;
                    }

                    // Any real replacement is reported as a profile change from the GUI; assigning
                    // the same instance again raises nothing.
                    NotifyChanged(this, BRASATRA.Focus.Model.AudienceZoneChangedTypes.Profile, BRASATRA.Focus.Model.ProjectChangedStage.FromGUI);
                }
            }
        }

        /// <summary>
        /// Gets or sets the scale of the zone.
        /// </summary>
        public virtual double Scale
        {
            get
            {
                return scale;
            }
            set
            {
                // A change in scale reaches only the areas that follow the zone scale, and it is
                // reported as a change of X, Y and scale together because the numeric inputs show
                // all three.
                if (scale != value)
                {
                    scale = value;

                    ApplyScaleToAreas();

                    RaiseFlags(ZoneChangeFlags.PositionXChanged | ZoneChangeFlags.PositionYChanged | ZoneChangeFlags.ScaleChanged);
                }
            }
        }

        /// <summary>
        /// Passes the scale to the areas that follow it.
        /// </summary>
        private void ApplyScaleToAreas()
        {
            // This assumes geometry is not null; it fails if Geometry was set to null.
            foreach (IShapeModel item in geometry.Areas)
            {
                if (item.FollowsZoneScale)
                {
                    item.EndDistance = scale;
                }
            }
        }

        /// <summary>
        /// Gets or sets the thickness.
        /// </summary>
        /// <value> The thickness. </value>
        public virtual double Thickness
        {
            get
            {
                // Thickness is another name for Scale, so setting either one raises the same scale
                // notifications.
                return Scale;
            }
            set
            {
                Scale = value;
            }
        }

        /// <summary>
        /// Gets or sets the horizontal position of the model used solely for displaying the
        /// receptor in the design view.
        /// </summary>
        public double PositionX
        {
            get
            {
                return positionX;
            }
            set
            {
                if (positionX != value)
                {
                    positionX = value;
                    RaiseFlags(ZoneChangeFlags.PositionXChanged);
                }
            }
        }

        /// <summary>
        /// Gets or sets the vertical position of the model used solely for displaying the
        /// receptor in the design view.
        /// </summary>
        public double PositionY
        {
            get
            {
                return positionY;
            }
            set
            {
                if (positionY != value)
                {
                    positionY = value;
                    RaiseFlags(ZoneChangeFlags.PositionYChanged);
                }
            }
        }

        /// <summary>
        /// Gets or sets the horizontal base position.
        /// </summary>
        protected virtual double BaseX
        {
            get
            {
                return PositionX;
            }

            set
            {
                PositionX = value;
            }
        }

        /// <summary>
        /// Gets or sets the vertical base position.
        /// </summary>
        protected virtual double BaseY
        {
            get
            {
                return PositionY;
            }

            set
            {
                PositionY = value;
            }
        }

        /// <summary>
        /// Gets or sets the receptor position.
        /// </summary>
        protected System.Drawing.PointF ReceptorPosition
        {
            get
            {
                // The position is held as a double but narrowed to float here, so very large or
                // very precise coordinates lose digits in the receptor position.
                return new System.Drawing.PointF((float)BaseX, (float)BaseY);
            }
            set
            {
                BaseX = value.X;
                BaseY = value.Y;
            }
        }

        /// <summary>
        /// Gets the anchor position of the AudienceZone.
        /// </summary>
        public System.Drawing.PointF Anchor2
        {
            get
            {
                return ReceptorPosition;
            }
        }

        /// <summary>
        /// Gets or sets the offset point.
        /// </summary>
        public System.Drawing.PointF OffsetPoint
        {
            get
            {
                return new System.Drawing.PointF((float)Width, (float)Height);
            }
            set
            {
                Width = value.X;
                Height = value.Y;
            }
        }

        /// <summary>
        /// Gets or sets the extent.
        /// </summary>
        public System.Drawing.PointF Extent
        {
            get
            {
                return new System.Drawing.PointF((float)Width2, (float)Height2);
            }
            protected set
            {
                Width2 = value.X;
                Height2 = value.Y;
            }
        }

        /// <summary>
        /// Gets or sets the label of the object.
        /// </summary>
        public override string Label
        {
            get
            {
                return label;
            }
            set
            {
                label = value;
            }
        }

        /// <summary>
        /// Gets or sets the orientation.
        /// </summary>
        /// <value> The orientation. </value>
        public global::Geometry.Angle2 Orientation
        {
            get
            {
                return orientation;
            }
            set
            {
                // Setting the orientation may shift the offset point, so the point is read first
                // and written back afterwards. The write-back runs even when the value is
                // unchanged, which also reapplies the width and height.
                System.Drawing.PointF pnt = OffsetPoint;

                if (orientation != value)
                {
                    orientation = value;
                }

                OffsetPoint = pnt;
            }
        }

        /// <summary>
        /// Gets or sets the horizontal, geometric center position in global display coordinates.
        /// </summary>
        /// <value> The horizontal, geometric center position. </value>
        public override double OriginX
        {
            get
            {
                return BaseX;
            }
            set
            {
                BaseX = value;
            }
        }

        /// <summary>
        /// Gets or sets the vertical, geometric center position in global display coordinates.
        /// </summary>
        /// <value> The vertical, geometric center position. </value>
        public override double OriginY
        {
            get
            {
                return BaseY;
            }
            set
            {
                BaseY = value;
            }
        }

        /// <summary>
        /// Gets the orientation.
        /// </summary>
        /// <value> The orientation. </value>
        public override global::Geometry.Angle2 Angle
        {
            get
            {
                return Orientation;
            }
        }

        /// <summary>
        /// Gets the display name.
        /// </summary>
        public string DisplayName
        {
            get
            {
                return label;
            }
        }

        /// <summary>
        /// Gets the delay handler.
        /// </summary>
        public IDelayHandler DelayHandler
        {
            get
            {
                return delayHandler;
            }
            private set
            {
                delayHandler = value;
            }
        }

        /// <summary>
        /// Occurs when the zone has changed.
        /// </summary>
        public event ItemAddedHandler Changed;

        /// <summary>
        /// Occurs when the connections of an area have changed.
        /// </summary>
        public event ItemRemovedHandler AreaChanged;

        private event System.Action<ZoneChangeFlags> FlagsChangedCore;

        /// <summary>
        /// Occurs when values shown in the numeric inputs have changed.
        /// </summary>
        internal event System.Action<ZoneChangeFlags> FlagsChanged
        {
            add
            {
                FlagsChangedCore += value;
            }

            remove
            {
                FlagsChangedCore -= value;
            }
        }

        /// <summary>
        /// Returns the label of the zone.
        /// </summary>
        /// <returns>
        /// The label.
        /// </returns>
        public override System.String ToString()
        {
            return Label;
        }

        /// <summary>
        /// Is the point in the AudienceZone shape?
        /// </summary>
        /// <param name="point">The point.</param>
        /// <returns></returns>
        public bool ContainsPoint(System.Drawing.PointF point)
        {
            // Arc zones use the filled path's own visibility test; every other shape compares the
            // point against the path's outline points.
            if (this is ArcZone)
            {
                return BuildPath().IsVisible(point);
            }

            return global::Geometry.GeometryMath.IsPointInPolygon(point, BuildPath().PathPoints);
        }

        /// <summary>
        /// Compares two zones by their labels and then by their identifiers.
        /// </summary>
        /// <param name="first">The first zone to be compared.</param>
        /// <param name="other">The second zone to be compared.</param>
        /// <returns> a value &lt; 0 if first &lt; other, a value &gt; 0 if first &gt; other.</returns>
        public static int CompareZones(AudienceZone first, AudienceZone other)
        {
            // Labels are compared culture-sensitively first. Equal labels fall back to the
            // identifier text, which gives a stable order for zones that share a name.
            int result = string.Compare(first.Label, other.Label);

            if (result == 0)
            {
                result = string.Compare(first.Identifier.ToString(), other.Identifier.ToString());
            }

            return result;
        }

        /// <summary>
        /// Initializes the default property values.
        /// </summary>
        protected virtual void InitializeDefaults()
        {
            positionX = 0.0;
            positionY = 0.0;
            orientation = new global::Geometry.Angle2(0.0);
            label = BRASATRA.Focus.Strings.DefaultNameAudienceZone;
            Geometry.Collapse();
        }

        /// <summary>
        /// Calculates the paths to draw the areas of the AudienceZone.
        /// </summary>
        /// <returns>
        /// The outline paths of the areas.
        /// </returns>
        public System.Collections.Generic.List<System.Drawing.Drawing2D.GraphicsPath> GetAreaPaths(double width, double height, global::Geometry.Angle2 angle, bool active)
        {
            return Geometry.CollectPaths(width, height, angle, this, active);
        }

        /// <summary>
        /// Calculates the path to draw the AudienceZone.
        /// </summary>
        /// <param name="angle">The angle.</param>
        /// <param name="angleDelta">The angle delta.</param>
        /// <returns> The outline path of the AudienceZone.</returns>
        protected System.Drawing.Drawing2D.GraphicsPath BuildPath(global::Geometry.Angle2 angle, double angleDelta)
        {
            return global::Licensing.Geometry.BuildChevronPath(ReceptorPosition, angle, angleDelta);
        }

        /// <summary>
        /// Calculates the path to draw the AudienceZone at its orientation.
        /// </summary>
        /// <param name="angleDelta">The angle delta.</param>
        /// <returns> The outline path of the AudienceZone.</returns>
        public virtual System.Drawing.Drawing2D.GraphicsPath GetPath(double angleDelta)
        {
            return BuildPath(Orientation, angleDelta);
        }

        /// <summary>
        /// Initialize the state of the instance from the file.
        /// </summary>
        /// <param name="store">The store.</param>
        /// <param name="name">The name.</param>
        public override void ReadState(Persistence2.IValueStore store, string name)
        {
            // The base state is read first so that the values below override it. Each read falls
            // back to the current field value when the key is absent, which keeps the defaults on
            // older files.
            base.ReadState(store, name);

            // The orientation is applied before the position and profile are read, because the
            // Orientation setter writes back the offset point, which depends on the size.
            this.Orientation = new global::Geometry.Angle2(store.GetValue(name + ".Orientation", orientation.Degrees));
            this.PositionX = store.GetValue(name + ".X", positionX);
            this.PositionY = store.GetValue(name + ".Y", positionY);
            this.ReadProfile(store, name);
            // A new collection is built from the file and assigned through the setter, which moves
            // the event subscriptions over and raises a profile change.
            this.Geometry = new AreaCollection(store, name, this);
            this.Overlay.Load(store, name + ".LayoutBitmapSide");
            this.Label = store.GetValue(name + ".Label", Label);

            // The key is built as "<name>.ReferencePoint" and must match the one used in
            // WriteState.
            this.DelayHandler = CoordinatePersistence.ReadCoordinates(store, string.Format("{0}.ReferencePoint", name));

            // The handles are refreshed after everything has loaded, so they reflect the loaded
            // orientation and size.
            GetHandles();
        }

        /// <summary>
        /// Store the current state of the instance to the file.
        /// </summary>
        /// <param name="store">The store.</param>
        /// <param name="name">The name.</param>
        public override void WriteState(Persistence2.IValueStore store, string name)
        {
            base.WriteState(store, name);

            this.Geometry.Save(store, name);
            this.Overlay.Save(store, name + ".LayoutBitmapSide");

            store.SetValue(name + ".X", this.PositionX);
            store.SetValue(name + ".Y", this.PositionY);
            store.SetValue(name + ".Orientation", this.Orientation.Degrees);
            // The type name is stored so that the reader can tell which zone subclass to create;
            // the Read methods never read it back.
            store.SetValue(name + ".Type", GetTypeName());
            store.SetValue(name + ".Label", Label);

            CoordinatePersistence.WriteCoordinates(this.DelayHandler, store, string.Format("{0}.ReferencePoint", name));
        }

        /// <summary>
        /// Gets the samples of the areas along the line from (x1, y1) to (x2, y2).
        /// </summary>
        /// <param name="x1">The line's start, horizontal.</param>
        /// <param name="y1">The line's start, vertical.</param>
        /// <param name="x2">The line's end, horizontal.</param>
        /// <param name="y2">The line's end, vertical.</param>
        /// <param name="flags">The view flags.</param>
        /// <param name="resolution">The resolution.</param>
        /// <returns>The samples.</returns>
        public System.Collections.Generic.List<Sample> GetHitsInRange(double x1, double y1, double x2, double y2, ViewFlags2 flags, double resolution)
        {
            return Geometry.BuildItemsFor(x1, y1, x2, y2, flags, resolution);
        }

        /// <summary>
        /// Gets the samples of the areas using the given worker.
        /// </summary>
        /// <param name="flags">The view flags.</param>
        /// <param name="resolution">The resolution.</param>
        /// <param name="active">Whether only active areas are considered.</param>
        /// <param name="worker">The background worker.</param>
        /// <returns>The samples.</returns>
        public System.Collections.Generic.List<Sample> GetHitsWithWorker(ViewFlags2 flags, double resolution, bool active, System.ComponentModel.BackgroundWorker worker)
        {
            return Geometry.BuildItems(flags, resolution, active, worker);
        }

        /// <summary>
        /// Clears the AudienceZone points for redrawing.
        /// </summary>
        public void ResetGeometry()
        {
            Geometry.ResetAreas();
        }

        /// <summary>
        /// Gets the render items of a sample area.
        /// </summary>
        /// <returns></returns>
        public System.Collections.Generic.ICollection<Paths.CurveSegment> BuildSampleItems()
        {
            var args = new SoundSourceFactory();
            return this.BuildRenderItems(args.Create(this, "foo", 0.0, Thickness, 0.0, 0.0, global::Licensing.Anchor.Start, false));
        }

        /// <summary>
        /// Informs the project model when the AudienceZone is changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="changedTypes">Type of the changes.</param>
        /// <param name="stage">The stage.</param>
        public void NotifyChanged(object sender, BRASATRA.Focus.Model.AudienceZoneChangedTypes changedTypes, BRASATRA.Focus.Model.ProjectChangedStage stage)
        {
            // Changes to position, orientation or size throw away the cached area points, so the
            // next draw rebuilds them.
            if ((changedTypes & (BRASATRA.Focus.Model.AudienceZoneChangedTypes.Position | BRASATRA.Focus.Model.AudienceZoneChangedTypes.Orientation | BRASATRA.Focus.Model.AudienceZoneChangedTypes.Size)) != 0)
            {
                this.ResetGeometry();
            }

            // Profile updates are skipped while the mouse is moving, which keeps dragging
            // responsive; the update arrives with a later stage.
            if ((changedTypes & BRASATRA.Focus.Model.AudienceZoneChangedTypes.Profile) != 0 && stage != BRASATRA.Focus.Model.ProjectChangedStage.MouseMove)
            {
                IShapeModel profile = sender as IShapeModel;

                if (profile != null)
                {
                    profile.Update();
                }
            }

            if (Changed != null)
            {
                Changed(this, new AudienceZoneChangedEventArgs2(sender, changedTypes, stage));
            }

            // The project-level change is raised only for geometry and profile kinds; other flags
            // reach only the Changed listeners.
            if ((changedTypes & (BRASATRA.Focus.Model.AudienceZoneChangedTypes.Position | BRASATRA.Focus.Model.AudienceZoneChangedTypes.Orientation | BRASATRA.Focus.Model.AudienceZoneChangedTypes.Size | BRASATRA.Focus.Model.AudienceZoneChangedTypes.Profile | BRASATRA.Focus.Model.AudienceZoneChangedTypes.ProfileAreaRemoved)) != 0)
            {
                RaiseChanged(sender, (int)changedTypes, stage);
            }
        }

        /// <summary>
        /// Flips the zone vertically.
        /// </summary>
        public override void FlipVertical()
        {
            base.FlipVertical();
            this.GetHandles();
            // A flip changes every aspect of the zone, so All is reported. The sender is null, so
            // the profile update above is skipped.
            this.NotifyChanged(null, BRASATRA.Focus.Model.AudienceZoneChangedTypes.All, BRASATRA.Focus.Model.ProjectChangedStage.FromGUI);
        }

        /// <summary>
        /// Inverts the zone.
        /// </summary>
        public override void Invert()
        {
            base.Invert();
            this.GetHandles();
            this.NotifyChanged(null, BRASATRA.Focus.Model.AudienceZoneChangedTypes.All, BRASATRA.Focus.Model.ProjectChangedStage.FromGUI);
        }

        /// <summary>
        /// Rotates the zone forward by one step.
        /// </summary>
        public override void RotateForward()
        {
            base.RotateForward();
            this.GetHandles();
            this.NotifyChanged(null, BRASATRA.Focus.Model.AudienceZoneChangedTypes.Orientation, BRASATRA.Focus.Model.ProjectChangedStage.FromGUI);
        }

        /// <summary>
        /// Rotates the zone back by one step.
        /// </summary>
        public override void RotateBack()
        {
            base.RotateBack();
            this.GetHandles();
            this.NotifyChanged(null, BRASATRA.Focus.Model.AudienceZoneChangedTypes.Orientation, BRASATRA.Focus.Model.ProjectChangedStage.FromGUI);
        }

        /// <summary>
        /// Gets the maximum edge of the areas.
        /// </summary>
        /// <returns>The maximum edge.</returns>
        public double GetWidthMetric()
        {
            return Geometry.GetMaxEdge();
        }

        /// <summary>
        /// Gets the minimum edge of the areas.
        /// </summary>
        /// <returns>The minimum edge.</returns>
        public double GetHeightMetric()
        {
            return Geometry.GetMinEdge();
        }

        /// <summary>
        /// Gets the area at the given point.
        /// </summary>
        /// <param name="point">The point.</param>
        /// <param name="considerActive">if set to <c>true</c> [consider active].</param>
        /// <returns></returns>
        public IShapeModel HitTestPoint(System.Drawing.PointF point, bool considerActive)
        {
            return Geometry.HitTest(point, considerActive, this);
        }

        /// <summary>
        /// Gets the nearest area within the given radius.
        /// </summary>
        /// <param name="point">The point.</param>
        /// <param name="radius">The radius.</param>
        /// <returns> The area found, null if not found.</returns>
        public IShapeModel HitTestRadius(System.Drawing.PointF point, double radius)
        {
            return Geometry.HitTestNearest(point, radius, this);
        }

        /// <summary>
        /// Raises the flags changed event.
        /// </summary>
        /// <param name="changeInProgress">The flags of what changed.</param>
        protected void RaiseFlags(ZoneChangeFlags changeInProgress)
        {
            var act = FlagsChangedCore;
            // The delegate is copied to a local first so that a handler removed on another thread
            // between the null check and the call cannot leave a null invocation.
            if (act != null)
            {
                act(changeInProgress);
            }
        }

        /// <summary>
        /// Passes the current values to the drag handle.
        /// </summary>
        protected virtual void SyncDragHandle()
        {
            RotationHandle.OriginX = Width2;
            RotationHandle.OriginY = Height2;
            RotationHandle.Frame = Orientation;
        }

        /// <summary>
        /// Called when the drag handle has been moved.
        /// </summary>
        protected virtual void HandleDragMove(object sender, double x, double y, bool snap, PointConstraint constraint, BRASATRA.Focus.Model.ProjectChangedStage stage)
        {
            // Only the final drag stage is reported without ChangeInProgress, so listeners can
            // tell an intermediate mouse move from the finished drag.
            BRASATRA.Focus.Model.AudienceZoneChangedTypes set_changes = stage == BRASATRA.Focus.Model.ProjectChangedStage.FinishedDragging ? BRASATRA.Focus.Model.AudienceZoneChangedTypes.None : BRASATRA.Focus.Model.AudienceZoneChangedTypes.ChangeInProgress;

            if (sender == RotationHandle)
            {
                // The offset point is captured before the orientation changes and put back
                // afterwards, so rotating by the handle turns the zone in place instead of moving
                // its offset.
                var axisHandleCenterPoint = OffsetPoint;

                // The new angle comes from the vector between the dragged point and the offset
                // point, with the vertical difference first. For example, a drag to (13, 4) with
                // Width 10 and Height 4 gives the vector (3, 0).
                Orientation = new global::Geometry.Angle2(y - Height, x - Width);
                Orientation.Add(PointConstraint.MeasureVector(constraint, Handles, Alignment2.Left));

                OffsetPoint = axisHandleCenterPoint;

                this.NotifyChanged(sender, BRASATRA.Focus.Model.AudienceZoneChangedTypes.Orientation | set_changes, stage);
                RaiseFlags(ZoneChangeFlags.OrientationChanged);
            }
        }

        /// <summary>
        /// Handles the AreaChanged event of the areas.
        /// </summary>
        private void OnAreaChanged(object sender, AudienceAreaChangedEventArgs2 e)
        {
            var arg = BRASATRA.Focus.Model.AudienceZoneChangedTypes.None;
            // The ChangeInProgress bit from the area is carried over into the zone's change types,
            // so listeners can tell an area drag that is still under way.
            if ((e.ChangeTypes & BRASATRA.Focus.Model.AudienceAreaChangedTypes.ChangeInProgress) == BRASATRA.Focus.Model.AudienceAreaChangedTypes.ChangeInProgress)
            {
                arg = BRASATRA.Focus.Model.AudienceZoneChangedTypes.ChangeInProgress;
            }
            this.NotifyChanged(e.Source, BRASATRA.Focus.Model.AudienceZoneChangedTypes.Profile | arg, e.Stage);
        }

        /// <summary>
        /// Handles the ConnectionsChanged event of the areas.
        /// </summary>
        private void OnConnectionsChanged(object sender, EdgeList edges)
        {
            if (AreaChanged != null)
            {
                AreaChanged(sender, edges);
            }
        }

        /// <summary>
        /// Gets the drag handles of the zone, creating the rotation handle when needed.
        /// </summary>
        /// <returns> The drag handles. </returns>
        internal virtual System.Collections.Generic.List<DraggableHandle> GetDragHandles()
        {
            // The rotation handle is created only once, so its event subscriptions are also added
            // only once. Later calls return the same instance.
            if (RotationHandle == null)
            {
                RotationHandle = new OffsetHandle(
                    Width2,
                    Height2,
                    10.0,
                    Orientation,
                    1.0,
                    this,
                    false);
                RotationHandle.Moved += new ObjectUpdatedHandler(HandleDragMove);
                RotationHandle.DragEnded += new ObjectMovedHandler(ApplyResize);
            }

            return new System.Collections.Generic.List<DraggableHandle> { RotationHandle };
        }

        /// <summary>
        /// Determines whether any area is hit at the specified point.
        /// </summary>
        /// <param name="x">The horizontal position.</param>
        /// <param name="y">The vertical position.</param>
        /// <param name="tolerance">The tolerance.</param>
        /// <returns></returns>
        internal bool AnyAreaHit(double x, double y, double tolerance)
        {
            bool isSelectable = false;
            for (int i = 0; i < Geometry.AreaCount; i++)
            {
                // The hit test runs on every area even after a hit is found, because the call
                // comes before the "||"; an area whose IsHit has side effects is therefore still
                // visited, and the result is true if any single area reports a hit.
                isSelectable = Geometry.GetArea(i).IsHit(x, y, tolerance) || isSelectable;
            }

            return isSelectable;
        }

        /// <summary>
        /// Applies the given anchor and value to the areas.
        /// </summary>
        /// <param name="anchor">The anchor.</param>
        /// <param name="value">The value.</param>
        internal void ApplyProjection(Anchor anchor, double value)
        {
            // This only passes the adjustment on to the areas; no change notification is raised
            // here.
            Geometry.ApplyAdjustment(anchor, value);
        }

        /// <summary>
        /// Changed AudienceZone properties in the GUI numeric inputs.
        /// </summary>
        [System.Flags]
        internal enum ZoneChangeFlags
        {
            /// <summary>
            /// Changed AudienceZone horizontal position.
            /// </summary>
            PositionXChanged = 1,

            /// <summary>
            /// Changed AudienceZone vertical position.
            /// </summary>
            PositionYChanged = 2,

            /// <summary>
            /// Changed AudienceZone orientation.
            /// </summary>
            OrientationChanged = 4,

            /// <summary>
            /// Changed AudienceZone width.
            /// </summary>
            WidthChanged = 8,

            /// <summary>
            /// Changed AudienceZone layout.
            /// </summary>
            LayoutChanged = 16,

            /// <summary>
            /// Changed AudienceZone scale.
            /// </summary>
            ScaleChanged = 32,

            /// <summary>
            /// Changed AudienceZone visibility.
            /// </summary>
            VisibilityChanged = 64,

            /// <summary>
            /// Changed AudienceZone selection.
            /// </summary>
            SelectionChanged = 128,
        }
    }
}
