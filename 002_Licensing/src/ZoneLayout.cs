using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;

namespace Licensing
{
    /// <summary>
    /// The zone layout holds the audience zones and the audience area groups.
    /// </summary>
    internal class ZoneLayout : IPageModel, Persistence2.IPersistable
    {
        /// <summary>Mapping between type name and zone type. </summary>
        private static readonly Dictionary<string, Type> zoneTypes;

        /// <summary>Audience area groups.</summary>
        private readonly List<AudienceAreaGroup> audienceAreaGroups;

        /// <summary>Zones collection.</summary>
        private readonly List<AudienceZone> zones;

        /// <summary>Cached edges of all zones.</summary>
        private List<GraphEdge> layers;

        /// <summary>Backing field of <see cref="AutoSortEnabled"/>.</summary>
        private static bool autoSortEnabled;

        /// <summary>Delegate backing event <see cref="ZoneChanged"/>.</summary>
        private ItemAddedHandler zoneChanged;

        /// <summary>Delegate backing event <see cref="PropertyChanged"/>.</summary>
        private Action<object, ProjectStageChangeArgs> propertyChanged;

        /// <summary>Delegate backing event <see cref="MembershipChanged"/>.</summary>
        private ValueChangedHandler membershipChanged;

        /// <summary>Delegate backing event <see cref="AreaListChanged"/>.</summary>
        private ItemRemovedHandler areaListChanged;

        /// <summary>
        /// Initializes static members of the <see cref="ZoneLayout"/> class.
        /// </summary>
        static ZoneLayout()
        {
            // Keys come from each shape's GetTypeName and are the Type strings that Load looks up;
            // two shapes with the same name would make Dictionary.Add throw.
            zoneTypes = new Dictionary<string, Type>();

            // A throwaway instance is created only to read its type name and runtime type.
            AudienceZone zone = new RectangleShape();
            RegisterZoneType(zone.GetTypeName(), zone.GetType());

            zone = new ArcZone();
            RegisterZoneType(zone.GetTypeName(), zone.GetType());

            zone = new AnnulusSector();
            RegisterZoneType(zone.GetTypeName(), zone.GetType());

            zone = new RightTrapezoid();
            RegisterZoneType(zone.GetTypeName(), zone.GetType());

            zone = new TrapezoidShape();
            RegisterZoneType(zone.GetTypeName(), zone.GetType());
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ZoneLayout" /> class.
        /// </summary>
        public ZoneLayout()
        {
            this.zones = new List<AudienceZone>();
            this.audienceAreaGroups = new List<AudienceAreaGroup>();
            // A new layout starts with one default rectangle zone, not an empty list.
            this.Reset();
        }

        /// <summary>
        /// Gets or sets a shared flag of all zone layouts.
        /// </summary>
        public static bool AutoSortEnabled
        {
            get
            {
                return autoSortEnabled;
            }

            set
            {
                autoSortEnabled = value;
            }
        }

        /// <summary>
        /// Gets the number of zones in the <see cref="ZoneLayout"/>.
        /// </summary>
        /// <value>The count.</value>
        public int Count
        {
            get
            {
                return this.zones.Count;
            }
        }

        /// <summary>
        /// Gets the collection with the zones.
        /// </summary>
        /// <value>The zone list.</value>
        public List<AudienceZone> Strokes
        {
            get
            {
                // Exposes the live list; adding or removing zones through it skips AddZone and
                // RemoveZone, so no events are hooked up or raised and the id checks are skipped.
                return this.zones;
            }
        }

        /// <summary>
        /// Gets the collection with the audience area groups.
        /// </summary>
        /// <value>The audience area group list.</value>
        public List<AudienceAreaGroup> Shapes
        {
            get
            {
                return this.audienceAreaGroups;
            }
        }

        /// <summary>
        /// Gets the edges of all zones.
        /// </summary>
        /// <value>
        /// The edges of all zones.
        /// </value>
        public List<GraphEdge> Layers
        {
            get
            {
                // The cache is rebuilt lazily and is set to null when a zone area changes and when
                // zones are added or removed.
                if (this.layers != null)
                {
                    return this.layers;
                }

                var positions = new List<GraphEdge>();
                foreach (var zone in this.Strokes)
                {
                    positions.AddRange(zone.Geometry.GetConnections());
                }

                // Stores the new list and returns it in one step.
                return this.layers = positions;
            }
        }

        /// <summary>
        /// Occurs when [zone changed].
        /// </summary>
        public event ItemAddedHandler ZoneChanged
        {
            add
            {
                var handler = this.zoneChanged;
                ItemAddedHandler assumed;
                do
                {
                    assumed = handler;
                    var newHandler = (ItemAddedHandler)Delegate.Combine(assumed, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref this.zoneChanged, newHandler, assumed);
                }
                while (handler != assumed);
            }

            remove
            {
                var handler = this.zoneChanged;
                ItemAddedHandler assumed;
                do
                {
                    assumed = handler;
                    var newHandler = (ItemAddedHandler)Delegate.Remove(assumed, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref this.zoneChanged, newHandler, assumed);
                }
                while (handler != assumed);
            }
        }

        /// <summary>
        /// Zone was changed but not deleted or added.
        /// </summary>
        public event Action<object, ProjectStageChangeArgs> PropertyChanged
        {
            add
            {
                var handler = this.propertyChanged;
                Action<object, ProjectStageChangeArgs> assumed;
                do
                {
                    assumed = handler;
                    var newHandler = (Action<object, ProjectStageChangeArgs>)Delegate.Combine(assumed, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref this.propertyChanged, newHandler, assumed);
                }
                while (handler != assumed);
            }

            remove
            {
                var handler = this.propertyChanged;
                Action<object, ProjectStageChangeArgs> assumed;
                do
                {
                    assumed = handler;
                    var newHandler = (Action<object, ProjectStageChangeArgs>)Delegate.Remove(assumed, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref this.propertyChanged, newHandler, assumed);
                }
                while (handler != assumed);
            }
        }

        public event ValueChangedHandler MembershipChanged
        {
            add
            {
                var handler = this.membershipChanged;
                ValueChangedHandler assumed;
                do
                {
                    assumed = handler;
                    var newHandler = (ValueChangedHandler)Delegate.Combine(assumed, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref this.membershipChanged, newHandler, assumed);
                }
                while (handler != assumed);
            }

            remove
            {
                var handler = this.membershipChanged;
                ValueChangedHandler assumed;
                do
                {
                    assumed = handler;
                    var newHandler = (ValueChangedHandler)Delegate.Remove(assumed, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref this.membershipChanged, newHandler, assumed);
                }
                while (handler != assumed);
            }
        }

        /// <summary>
        /// Occurs when the area of a zone changed.
        /// </summary>
        public event ItemRemovedHandler AreaListChanged
        {
            add
            {
                var handler = this.areaListChanged;
                ItemRemovedHandler assumed;
                do
                {
                    assumed = handler;
                    var newHandler = (ItemRemovedHandler)Delegate.Combine(assumed, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref this.areaListChanged, newHandler, assumed);
                }
                while (handler != assumed);
            }

            remove
            {
                var handler = this.areaListChanged;
                ItemRemovedHandler assumed;
                do
                {
                    assumed = handler;
                    var newHandler = (ItemRemovedHandler)Delegate.Remove(assumed, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref this.areaListChanged, newHandler, assumed);
                }
                while (handler != assumed);
            }
        }

        /// <summary>
        /// Resets the geometry of all zones.
        /// </summary>
        public void RefreshZones()
        {
            foreach (var zone in this.zones)
            {
                zone.ResetGeometry();
            }
        }

        /// <summary>
        /// Sorts the zones.
        /// </summary>
        public void SortZones()
        {
            // Sorts in place with AudienceZone.CompareZones; AutoSortEnabled is not consulted
            // here.
            this.zones.Sort(AudienceZone.CompareZones);
        }

        /// <summary>
        /// Resets this instance.
        /// </summary>
        public void Reset()
        {
            this.audienceAreaGroups.Clear();
            // Raises MembershipChanged with false for every old zone before the list is emptied.
            this.ClearZones();
            // Drops the cached edges, so Layers rebuilds them from the zones now present.
            this.layers = null;

            // Values of the default zone: RectWidth and PositionX 50, Scale 100, PositionY 0 and
            // rotation 0.
            RectangleShape rectangleZone = new RectangleShape { RectWidth = 50d };
            ((AudienceZone)rectangleZone).Scale = 100d;
            rectangleZone.PositionX = 50d;
            rectangleZone.PositionY = 0d;
            rectangleZone.Orientation = new global::Geometry.Angle2(0d);
            this.AddZone(rectangleZone);
        }

        /// <summary>
        /// Returns all areas within the zones.
        /// </summary>
        /// <returns>The areas.</returns>
        public List<IShapeModel> GetAreas()
        {
            // Collects the areas of every zone in zone order.
            var subPoints = new List<IShapeModel>();
            foreach (var zone in this.Strokes)
            {
                for (var i = 0; i < zone.Geometry.AreaCount; i++)
                {
                    subPoints.Add(zone.Geometry.GetArea(i));
                }
            }

            return subPoints;
        }

        public System.Drawing.RectangleF GetBounds()
        {
            GraphicsPath bounds = null;
            foreach (var zone in this.zones)
            {
                // The first zone's path becomes the accumulator and the others are appended
                // unconnected; the result is the union of all outlines.
                if (bounds == null)
                {
                    bounds = zone.BuildPath();
                }
                else
                {
                    bounds.AddPath(zone.BuildPath(), false);
                }
            }

            if (bounds != null)
            {
                return bounds.GetBounds();
            }

            // With no zones, the result is an empty rectangle at the origin.
            return RectangleF.Empty;
        }

        /// <summary>
        /// Removes the zone.
        /// </summary>
        /// <param name="zone">The zone.</param>
        public void RemoveZone(AudienceZone zone)
        {
            // Unknown zones are ignored, so no handlers are detached and no event is raised for
            // them.
            if (!this.zones.Remove(zone))
            {
                return;
            }

            // Detaches the same three handlers that AddZone attaches, so a removed zone no longer
            // raises layout events.
            zone.Changed -= new ItemAddedHandler(this.HandleZoneChanged);
            zone.Changed2 -= new Action<object, ProjectStageChangeArgs>(this.HandleZoneRectangleChanged);
            zone.AreaChanged -= new ItemRemovedHandler(this.HandleCalcZoneRectangleChanged);
            this.HandleZoneAdded(false, zone);
        }

        /// <summary>
        /// Loads from list.
        /// </summary>
        /// <param name="propertyList">The property list.</param>
        /// <param name="baseName">Name of the base.</param>
        public void Load(Persistence2.IValueStore propertyList, string baseName)
        {
            // Without a Count key the layout is left unchanged, including the current zones and
            // groups.
            if (!propertyList.Exists(baseName + ".Count"))
            {
                return;
            }

            // A missing count reads as 1 once the key exists.
            var count = propertyList.GetValue(baseName + ".Count", 1);

            // The old zones are removed only after the stored data has been found, and their
            // removal raises MembershipChanged with false.
            this.ClearZones();

            for (var i = 0; i < count; i++)
            {
                var part = baseName + ".Zone[" + i + "]";
                // A missing type reads as "Rectangle"; an unregistered name throws
                // KeyNotFoundException from the dictionary.
                var typeName = propertyList.GetValue(part + ".Type", "Rectangle");
                var zone = (AudienceZone)Activator.CreateInstance(zoneTypes[typeName]);
                zone.ReadState(propertyList, part);
                // AddZone may give the loaded zone and its areas new identifiers if they clash
                // with zones already present.
                this.AddZone(zone);
            }

            this.audienceAreaGroups.Clear();
            
            // The group count defaults to 0, so files without groups load with an empty group
            // list.
            var amountOfAudAreGroups = propertyList.GetValue(baseName + ".AudienceAreaGroups.Count", 0);
            for (var areaIndex = 0; areaIndex < amountOfAudAreGroups; areaIndex++)
            {
                var audAreaGroup = new AudienceAreaGroup();
                audAreaGroup.Load(propertyList, baseName + ".AudienceAreaGroups[" + areaIndex + "]");
                this.audienceAreaGroups.Add(audAreaGroup);
            }
        }

        /// <summary>
        /// Saves to list.
        /// </summary>
        /// <param name="propertyList">The property list.</param>
        /// <param name="baseName">Name of the base.</param>
        public void Save(Persistence2.IValueStore propertyList, string baseName)
        {
            // Keys follow the same pattern that Load reads: the base name with .Count, .Zone[i]
            // and .AudienceAreaGroups[j].
            propertyList.SetValue(baseName + ".Count", this.zones.Count);
            for (var i = 0; i < this.Count; i++)
            {
                this.zones[i].WriteState(propertyList, baseName + ".Zone[" + i + "]");
            }

            propertyList.SetValue(baseName + ".AudienceAreaGroups.Count", this.audienceAreaGroups.Count);
            for (var j = 0; j < this.audienceAreaGroups.Count; j++)
            {
                this.audienceAreaGroups[j].Save(propertyList, baseName + ".AudienceAreaGroups[" + j + "]");
            }
        }

        /// <summary>
        /// Adds the zone.
        /// </summary>
        /// <param name="zone">The zone.</param>
        public void AddZone(AudienceZone zone)
        {
            // On an id clash the zone gets new Guid(), the all-zero value, not a freshly generated
            // id.
            if (this.FindZoneById(zone.Identifier) != null)
            {
                zone.Identifier = new Guid();
            }

            // Areas of the new zone are compared with areas of zones already in the list, but not
            // with one another.
            for (var i = 0; i < zone.Geometry.AreaCount; i++)
            {
                if (this.FindAreaById(zone.Geometry.Areas[i].Identifier) != null)
                {
                    zone.Geometry.Areas[i].Identifier = new Guid();
                }
            }

            this.zones.Add(zone);

            // The layout subscribes to every added zone; RemoveZone and ClearZones are the only
            // places that release zones.
            zone.Changed += new ItemAddedHandler(this.HandleZoneChanged);
            zone.Changed2 += new Action<object, ProjectStageChangeArgs>(this.HandleZoneRectangleChanged);
            zone.AreaChanged += new ItemRemovedHandler(this.HandleCalcZoneRectangleChanged);

            // MembershipChanged with true is raised after the zone has been added and wired up.
            this.HandleZoneAdded(true, zone);
        }

        /// <summary>
        /// Finds an area by Guid.
        /// </summary>
        /// <param name="id">The id.</param>
        /// <returns>The appropriate area.</returns>
        public IShapeModel FindAreaById(Guid id)
        {
            foreach (var zone in this.zones)
            {
                for (var i = 0; i < zone.Geometry.AreaCount; i++)
                {
                    if (zone.Geometry.Areas[i].Identifier.Equals(id))
                    {
                        return zone.Geometry.Areas[i];
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Returns the largest width metric of the zones.
        /// </summary>
        /// <returns>The largest width metric.</returns>
        public double GetMaxMeasure()
        {
            // Starts at 0, not NaN, so the result is never below 0 and an empty list or one with
            // only NaN widths returns 0.
            var max = 0d;
            foreach (var zone in this.Strokes)
            {
                var comparingValue = zone.GetWidthMetric();
                if (!double.IsNaN(comparingValue))
                {
                    if (double.IsNaN(max) || comparingValue > max)
                    {
                        max = comparingValue;
                    }
                }
            }

            return max;
        }

        /// <summary>
        /// Returns the smallest height metric of the zones.
        /// </summary>
        /// <returns>The smallest height metric.</returns>
        public double GetMinMeasure()
        {
            // Starts at NaN, so an empty list or one with only NaN heights returns NaN.
            var min = double.NaN;
            foreach (var zone in this.Strokes)
            {
                var comparingValue = zone.GetHeightMetric();
                if (!double.IsNaN(comparingValue))
                {
                    if (double.IsNaN(min) || comparingValue < min)
                    {
                        min = comparingValue;
                    }
                }
            }

            return min;
        }

        /// <summary>
        /// Applies the projection to all zones.
        /// </summary>
        /// <param name="anchor">The anchor.</param>
        /// <param name="value">The value.</param>
        public void ApplyTransform(Anchor anchor, double value)
        {
            foreach (var zone in this.zones)
            {
                zone.ApplyProjection(anchor, value);
            }
        }

        /// <summary>
        /// Handles the changed event of a zone.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The event data.</param>
        private void HandleZoneChanged(object sender, AudienceZoneChangedEventArgs2 e)
        {
            this.RaiseZoneChanged(sender, e);
        }

        /// <summary>
        /// Handles the zone rectangle changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The event data.</param>
        private void HandleZoneRectangleChanged(object sender, ProjectStageChangeArgs e)
        {
            // Reads the field twice, so a handler removed between the check and the call can still
            // make the call hit null.
            if (this.propertyChanged != null)
            {
                this.propertyChanged(sender, e);
            }
        }

        /// <summary>
        /// Called when a zone was added or removed.
        /// </summary>
        /// <param name="eventArgs"><c>true</c> if the zone was added.</param>
        /// <param name="zoneRectangle">The zone.</param>
        private void HandleZoneAdded(bool eventArgs, AudienceZone zoneRectangle)
        {
            this.layers = null;
            if (this.membershipChanged != null)
            {
                this.membershipChanged(this, new FlagAndTarget(eventArgs, zoneRectangle));
            }
        }

        /// <summary>
        /// Raises the <see cref="ZoneChanged"/> event.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The event data.</param>
        private void RaiseZoneChanged(object sender, AudienceZoneChangedEventArgs2 e)
        {
            if (this.zoneChanged != null)
            {
                this.zoneChanged(sender, e);
            }
        }

        /// <summary>
        /// Registers a zone type.
        /// </summary>
        /// <param name="typedef">The typedef.</param>
        /// <param name="type">The type.</param>
        private static void RegisterZoneType(string typedef, Type type)
        {
            // Dictionary.Add throws if two zone types report the same name.
            zoneTypes.Add(typedef, type);
        }

        /// <summary>
        /// Handles the area changed event of a zone.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="edges">The event data.</param>
        private void HandleCalcZoneRectangleChanged(object sender, EdgeList edges)
        {
            // Drops the cached edges so the Layers call below rebuilds them from all zones.
            this.layers = null;

            if (this.areaListChanged != null)
            {
                // Receivers get a new EdgeList built from the edges of every zone, not the edges
                // passed in by the zone.
                this.areaListChanged(sender, new EdgeList(this.Layers));
            }
        }

        /// <summary>
        /// Returns zone by Guid.
        /// </summary>
        /// <param name="id">The id.</param>
        /// <returns>The appropriate zone.</returns>
        private AudienceZone FindZoneById(Guid id)
        {
            // Returns null when no zone has the id.
            return this.zones.FirstOrDefault(zone => zone.Identifier.Equals(id));
        }

        private void ClearZones()
        {
            // Handlers on the zones are not detached here, so cleared zones can still raise layout
            // events.
            // A copy is enumerated, because listeners (the object list sorts the zones) may change the list.
            foreach (var rectangle in this.zones.ToList())
            {
                this.HandleZoneAdded(false, rectangle);
            }

            this.zones.Clear();
        }
    }
}
