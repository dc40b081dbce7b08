/*
 * Models a linear array as a frame (Current) and an ordered chain of boxes, with one connector per
 * box in Segments so that connector i links box i to box i-1, or to the frame for i = 0. Setting
 * Mode, Current or Index rebuilds that chain from the filter resolver's presets, linking keys
 * through Mode.Connect with its two key arguments swapped for a hidden frame. Clear then places
 * the boxes in space, and Load and Save keep the state under keys built from a prefix. Most
 * members need Current and Mode set first.
 */
namespace Licensing {
    internal class LinearArrayModel : Persistence2.IPersistable, IPatchTrack {
        /// <summary>
        /// Source being modelled: its Clock is the block for each box collection, its Kind and
        /// Owner supply system data for presets, and RaiseChanged notifies it.
        /// </summary>
        private readonly IEditableSoundSource linearray;
        private readonly IAsyncRunnerFactory boxFactory;
        private readonly IFilterResolver filterResolver;
        private ElementCollection2 boxes;
        private IPatchSegment frame;
        private SystemView system;
        private int primaryPinpoint;
        /// <summary>
        /// Starts at -1, below any point index, and Current only caps it from above, so it can
        /// remain -1.
        /// </summary>
        private int secondaryPinpoint;
        private Direction pinpointMode;
        private global::Geometry.Point3D center;
        private System.Collections.Generic.List<IPatchMarker> connectors;

        private LinearArrayModel(IEditableSoundSource source, s4sogll.LinearrayBlock block, IAsyncRunnerFactory factory, IFilterResolver resolver) {
            if (source == null) {
                throw new System.Exception("linearray must not be null");
            }
            linearray = source;
            boxFactory = factory;
            filterResolver = resolver;
            boxes = factory.CreateRunner(new System.Action(RaiseChanged), true, block);
            Segments = new System.Collections.Generic.List<IPatchMarker>();
            primaryPinpoint = 0;
            secondaryPinpoint = -1;
            pinpointMode = Direction.Single;
        }
        public LinearArrayModel(SystemView view, IEditableSoundSource source, IAsyncRunnerFactory factory, IFilterResolver resolver) : this(source, source.Clock, factory, resolver) {
            boxes.SetSpeakerDef(linearray.Clock);
            // Writes the field rather than Mode, skipping the Mode setter's checks and its Clear;
            // setting Current then builds the boxes of the first frame.
            if (view != null) {
                system = view;
                Current = Mode.FindFirstItem();
            }
        }
        public bool IsLocked {
            get {
                return boxes.GroupCabinetGainsEnabled;
            }
            set {
                boxes.GroupCabinetGainsEnabled = value;
            }
        }
        /// <summary>
        /// Forwarded to the collection's Code, which Load and Save store as GainGroupSize.
        /// </summary>
        public int Count {
            get {
                return boxes.Code;
            }
            set {
                boxes.Code = value;
            }
        }
        public IStatusSource3 Style {
            get {
                return boxes;
            }
        }
        /// <summary>
        /// Number of boxes. Setting it clamps the value, rebuilds the whole chain from the target
        /// preset and carries matching per-box settings over.
        /// </summary>
        public int Index {
            get {
                return boxes.ElementCount;
            }
            set {
                value = ClampBoxCount(value);
                if (boxes.ElementCount == value) {
                    return;
                }
                // Captured before the rebuild; Zip stops at the shorter of boxes and Segments.
                var previous = System.Linq.Enumerable.ToArray(
                    System.Linq.Enumerable.Select(
                        System.Linq.Enumerable.Zip(boxes.Elements, Segments, (box, connector) => new { Box = box, Connector = connector }),
                        pair => new { Key = pair.Box.Output.Name, Gain = pair.Box.Level, InputConfigKey = pair.Box.Name, FilterDefKeys = pair.Box.Path, Index = pair.Connector.Index, Angle = pair.Connector.Position.Value }));
                eaba.Preset target = filterResolver.ResolveTarget(this, linearray.Kind.SystemData);
                target.SetElementCount(linearray.Owner.SystemData.Content, value);
                // Every box and connector is removed and then re-added one per preset element, so
                // connectors follow the new order.
                while (boxes.ElementCount > 0) {
                    RemoveLastBox();
                }
                for (int i = 0; i < target.Elements.Count; i++) {
                    string key = target.Elements[i].GetTypeName();
                    AppendBox(key);
                    // Settings carry over only where a position keeps its output key; e.g. old
                    // keys A,B,C and new A,B,D,D keep boxes 0 and 1.
                    if (i < previous.Length && !(previous[i].Key != key)) {
                        Items[i].Level = previous[i].Gain;
                        Items[i].Path = previous[i].FilterDefKeys;
                        // An empty stored input config key leaves the new box's own name in place.
                        if (!string.IsNullOrEmpty(previous[i].InputConfigKey)) {
                            Items[i].Name = previous[i].InputConfigKey;
                        }
                        Segments[i].Shift(previous[i].Angle);
                    }
                }
            }
        }
        public int Channel {
            get {
                return primaryPinpoint;
            }
            set {
                primaryPinpoint = value;
            }
        }
        public string Name {
            get {
                try {
                    // Pick points carry no names, so a point of the frame is named by its
                    // one-based number.
                    return primaryPinpoint >= 0 && primaryPinpoint < Current.Points.Count ? (primaryPinpoint + 1).ToString() : primaryPinpoint.ToString();
                } catch {
                    // Any exception while reading the frame's points yields the raw zero-based
                    // value.
                    return primaryPinpoint.ToString();
                }
            }
        }
        public int Level {
            get {
                return secondaryPinpoint;
            }
            set {
                if (secondaryPinpoint != value) {
                    secondaryPinpoint = value;
                }
            }
        }
        /// <summary>
        /// Shown like Name but for the secondary point; e.g. 2 with three points gives "3", while
        /// -1 gives "-1".
        /// </summary>
        public string Label {
            get {
                try {
                    // Pick points carry no names, so a point of the frame is named by its
                    // one-based number.
                    return secondaryPinpoint >= 0 && secondaryPinpoint < Current.Points.Count ? (secondaryPinpoint + 1).ToString() : secondaryPinpoint.ToString();
                } catch {
                    return secondaryPinpoint.ToString();
                }
            }
        }
        /// <summary>
        /// Reports None when the frame is hidden or has no points. A default-valued mode is turned
        /// into Single when read.
        /// </summary>
        public Direction Direction {
            get {
                if (!Current.IsVisible || Current.Points.Count == 0) {
                    return Direction.None;
                }
                if (pinpointMode == default(Direction)) {
                    pinpointMode = Direction.Single;
                }
                return pinpointMode;
            }
            set {
                pinpointMode = value;
            }
        }
        public virtual System.Collections.Generic.IList<SpeakerElement> Items {
            get {
                return boxes.Elements;
            }
        }
        /// <summary>
        /// One connector per box at the same index; the private setter lets Merge give a copy its
        /// own list.
        /// </summary>
        public System.Collections.Generic.List<IPatchMarker> Segments {
            get {
                return connectors;
            }
            private set {
                connectors = value;
            }
        }
        public IPatchSegment Current {
            get {
                return frame;
            }
            set {
                if ((object)frame == (object)value) {
                    return;
                }
                // The preset is resolved before anything is cleared, so an exception here leaves
                // the old chain in place.
                eaba.Preset filters = filterResolver.ResolveFilter(linearray.Kind.SystemData, value.Name);
                boxes.Clear();
                Segments.Clear();
                frame = value;
                string previous = value.Name;
                for (int i = 0; i < filters.Elements.Count; i++) {
                    string key = filters.Elements[i].GetTypeName();
                    // A visible frame links (box, previous) and a hidden one (previous, box);
                    // previous starts as the frame name and then follows the last box.
                    CurveCursor connector = new CurveCursor(frame.IsVisible ? Mode.Connect(key, previous, frame.Name) : Mode.Connect(previous, key, frame.Name));
                    connector.Shift(filters.Elements[i].SplayAngle);
                    Segments.Add(connector);
                    IPatchItem box = Mode.Outputs[key];
                    // Index equals the current box count, so each new box is appended at the end.
                    boxes.InsertElement(Index, new SpeakerElement(box));
                    previous = key;
                }
                // Keeps both pinpoints within the new frame's points. With no points they become
                // -1; a frame with points after one without takes its first point again.
                Channel = System.Math.Min(System.Math.Max(Channel, 0), Current.Points.Count - 1);
                // Capped from above only: -1 stays -1, and 4 with three points becomes 2.
                Level = System.Math.Min(Level, Current.Points.Count - 1);
                boxes.SetIsReadOnly(frame.IsVisible);
            }
        }
        public SystemView Mode {
            get {
                return system;
            }
            set {
                if (value == null) {
                    return;
                }
                if (value.SystemType != BRASATRA.Focus.Model.SystemDefinitionType.Linearray) {
                    return;
                }
                if ((object)system == (object)value) {
                    return;
                }
                // Filtered by the current frame's visibility, so Current must already be set.
                System.Collections.Generic.List<IPatchSegment> frames = value.FilterItems(Current.IsVisible);
                // Stored before Current is set, because the Current setter builds connectors and
                // boxes through Mode.
                system = value;
                if (frames.Count > 0) {
                    Current = frames[0];
                } else {
                    Current = Mode.FindFirstItem();
                }
                Clear();
            }
        }
        public global::Geometry.Point3D Start {
            get {
                if (frame == null) {
                    center = new global::Geometry.Point3D();
                } else {
                    // Weighted centroid: the frame start counts with the frame length, each box
                    // anchor with its output duration; e.g. length 2 at the origin plus duration 1
                    // at (3,0,0) gives (1,0,0).
                    double weight = frame.Length;
                    center = frame.Start.Clone() * frame.Length;
                    for (int i = 0; i < Index; i++) {
                        center += boxes.Elements[i].Anchor * boxes.Elements[i].Output.Duration;
                        weight += boxes.Elements[i].Output.Duration;
                    }
                    center /= weight;
                }
                return center;
            }
        }
        public double Duration {
            get {
                if (frame == null) {
                    return 0d;
                }
                double total = frame.Length;
                for (int i = 0; i < boxes.ElementCount; i++) {
                    total += boxes.Elements[i].Output.Duration;
                }
                return total;
            }
        }
        public System.Action Changed {
            get {
                return new System.Action(RaiseChanged);
            }
        }
        public double GetLength() {
            return GetStart(Channel);
        }
        public double GetStart(int index) {
            // Takes the X and Z offset from Start to the given point, passes it to PositiveAngle
            // and subtracts the result from a right angle; Start is recomputed each call.
            global::Geometry.Point3D point = Current.Points[index];
            global::Geometry.Point3D centre = Start;
            return global::Geometry.Angle2.RightAngle.Radians - Paths.GeometryMath.PositiveAngle(point.X - centre.X, point.Z - centre.Z);
        }
        /// <summary>
        /// Picks the point whose GetStart angle is nearest the given angle; -1 when the frame has
        /// no points, and ties keep the lower index because the comparison is strict.
        /// </summary>
        public int GetIndex(global::Geometry.Angle2 angle) {
            double smallest = double.MaxValue;
            int best = -1;
            for (int i = 0; i < Current.Points.Count; i++) {
                double distance = System.Math.Abs(GetStart(i) - angle.Radians);
                if (distance < smallest) {
                    smallest = distance;
                    best = i;
                }
            }
            return best;
        }
        /// <summary>
        /// Builds a model for another source using this model's Clock as block, then copies this
        /// model's state into it through Merge.
        /// </summary>
        public LinearArrayModel CreateItem(IEditableSoundSource source) {
            LinearArrayModel copy = new LinearArrayModel(source, linearray.Clock, boxFactory, filterResolver);
            copy.boxes.SetSpeakerDef(linearray.Clock);
            Merge(copy);
            return copy;
        }
        public void Merge(IPatchTrack target) {
            // target must be a LinearArrayModel; frame and system are assigned to fields, so no
            // preset rebuild runs for the copy.
            LinearArrayModel copy = (object)target as LinearArrayModel;
            copy.frame = frame;
            copy.system = system;
            // The copy gets a new collection, read-only when the frame is visible, filled with a
            // Snapshot of each box.
            copy.boxes = boxFactory.CreateRunner(new System.Action(RaiseChanged), frame.IsVisible, linearray.Clock);
            // Grouping stays off while the snapshots are added; it and Count are copied only
            // afterwards.
            copy.IsLocked = false;
            for (int i = 0; i < boxes.ElementCount; i++) {
                copy.boxes.AddElement(boxes.Elements[i].Snapshot());
            }
            copy.Segments = new System.Collections.Generic.List<IPatchMarker>();
            for (int i = 0; i < Segments.Count; i++) {
                copy.Segments.Add(Segments[i].Clone());
            }
            copy.primaryPinpoint = primaryPinpoint;
            copy.secondaryPinpoint = secondaryPinpoint;
            copy.pinpointMode = pinpointMode;
            copy.IsLocked = IsLocked;
            copy.Count = Count;
        }
        /// <summary>
        /// Counts boxes whose output key equals key; e.g. keys A,B,A with key A give 2.
        /// </summary>
        public int GetChannel(string key) {
            int count = 0;
            for (int i = 0; i < boxes.ElementCount; i++) {
                if (boxes.Elements[i].Output.Name == key) {
                    count++;
                }
            }
            return count;
        }
        /// <summary>
        /// Unfiltered, passes both neighbour keys of position index to CollectMatches; filtered,
        /// passes only the neighbour before it and keeps candidates that pass HasDepthMatch.
        /// </summary>
        public System.Collections.Generic.List<BoxShape> GetSegments(int index, bool filtered) {
            string next, previous;
            GetNeighbourKeys(index, out next, out previous);
            if (!filtered) {
                return Mode.CollectMatches(next, previous, Current.Name);
            }
            // Only the neighbour before index (box index-1 or the frame) is kept, placed in the
            // slot its orientation uses; the other slot is blank.
            BoxShape[] candidates;
            if (Current.IsVisible) {
                candidates = Mode.CollectMatches("", previous, Current.Name).ToArray();
            } else {
                candidates = Mode.CollectMatches(next, "", Current.Name).ToArray();
            }
            System.Collections.Generic.List<BoxShape> result = new System.Collections.Generic.List<BoxShape>();
            for (int i = 0; i < candidates.Length; i++) {
                // The depth passed is the number of boxes after index; e.g. index 1 of 5 boxes
                // passes 3.
                if (Mode.HasDepthMatch(candidates[i].Name, Current, Index - index - 1)) {
                    result.Add(candidates[i]);
                }
            }
            return result;
        }
        /// <summary>
        /// Routes of the link between box index and the box before it, or the frame for index 0,
        /// with keys swapped for a hidden frame; an empty array when no route exists.
        /// </summary>
        public Persistence2.LabeledValue[] GetPoints(int index) {
            string first = Items[index].Output.Name;
            string second = index == 0 ? Current.Name : Items[index - 1].Output.Name;
            if (!Current.IsVisible) {
                string swap = second;
                second = first;
                first = swap;
            }
            IPatchResolver route = Mode.Connect(first, second, Current.Name);
            if (route != null) {
                return route.Routes;
            }
            return new Persistence2.LabeledValue[0];
        }
        /// <summary>
        /// Sets box index's output and relinks the chain. If a link has no route, the box after
        /// index takes the first CollectMatches result for its neighbours, or else recursion pushes
        /// the first FindMatches result for item onward. Returns true on every path.
        /// </summary>
        public bool Contains(int index, IPatchItem item) {
            boxes.Elements[index].Output = item;
            if (!UpdateConnectors()) {
                string next, previous;
                GetNeighbourKeys(index + 1, out next, out previous);
                System.Collections.Generic.List<BoxShape> matches = Mode.CollectMatches(next, previous, Current.Name);
                if (matches.Count > 0) {
                    boxes.Elements[index + 1].Output = matches[0];
                    UpdateConnectors();
                } else {
                    System.Collections.Generic.List<BoxShape> fallback = Mode.FindMatches(item.Name, Current);
                    Contains(index + 1, fallback[0]);
                }
            }
            return true;
        }
        public bool CanEdit() {
            SystemView view = Mode;
            if (view != null) {
                for (int i = 0; i < Index; i++) {
                    if (view.HasMultipleSources(Items[i].Output.Name)) {
                        return true;
                    }
                }
            }
            return false;
        }
        public void Clear() {
            global::Geometry.Point3D anchor;
            global::Geometry.HorVerRotation orientation;
            // A visible frame chains boxes from its end point: each box moves there at the running
            // vertical angle minus its connector angle, and the box just moved gives the next
            // anchor and orientation.
            if (frame.IsVisible) {
                anchor = frame.End;
                orientation = new global::Geometry.HorVerRotation();
                for (int i = 0; i < boxes.ElementCount; i++) {
                    boxes.Elements[i].Move(anchor, orientation.Vertical.Radians - Segments[i].Position.Value);
                    orientation = boxes.Elements[i].Start;
                    anchor = boxes.Elements[i].End;
                }
                return;
            }
            anchor = frame.End;
            orientation = new global::Geometry.HorVerRotation();
            for (int i = 0; i < boxes.ElementCount; i++) {
                SpeakerElement box = boxes.Elements[i];
                // A hidden frame sums connector angles and rotates each output end about the Y
                // axis, e.g. π/2 turns (1,0,0) into about (0,0,1); the box goes to the anchor
                // minus that offset, the next anchor.
                orientation.Vertical.Radians = orientation.Vertical.Radians + Segments[i].Position.Value;
                global::Geometry.Point3D offset = new global::Geometry.Point3D();
                offset.X = box.Output.End.X * orientation.Vertical.Cosine - box.Output.End.Z * orientation.Vertical.Sine;
                offset.Y = box.Output.End.Y;
                offset.Z = box.Output.End.X * orientation.Vertical.Sine + box.Output.End.Z * orientation.Vertical.Cosine;
                global::Geometry.Point3D position = anchor - offset;
                box.Move(position, orientation.Vertical.Radians);
                anchor = position;
            }
        }
        /// <summary>
        /// Label made from the frame key and each box key joined with "|", then hashed by
        /// StringMd5.
        /// </summary>
        public string GetLabel() {
            string key = Current.Name;
            // e.g. frame F with boxes A and B hashes the text F|A|B.
            for (int i = 0; i < Index; i++) {
                key = key + "|" + Items[i].Output.Name;
            }
            return Persistence2.Helpers.StringMd5(key);
        }
        /// <summary>
        /// Same pair checks as UpdateConnectors, without changing connectors; true when every pair
        /// has a route, including when there are no boxes.
        /// </summary>
        public bool CanMove() {
            for (int i = 0; i < Index; i++) {
                string first, second;
                if (frame.IsVisible) {
                    second = i == 0 ? frame.Name : Items[i - 1].Output.Name;
                    first = Items[i].Output.Name;
                } else {
                    second = Items[i].Output.Name;
                    first = i == 0 ? frame.Name : Items[i - 1].Output.Name;
                }
                if (Mode.Connect(first, second, Current.Name) == null) {
                    return false;
                }
            }
            return true;
        }
        public void Insert(IPatchSegment segment, System.Collections.Generic.IEnumerable<IPatchItem> items) {
            System.Collections.Generic.List<IPatchItem> list = System.Linq.Enumerable.ToList(items);
            Insert(segment, list.Count, list);
        }
        /// <summary>
        /// Switches frame, sets the clamped box count, assigns outputs, then relinks and
        /// repositions. items needs at least count entries and the clamped box count must reach
        /// count.
        /// </summary>
        public void Insert(IPatchSegment segment, int count, System.Collections.Generic.IList<IPatchItem> items) {
            Current = segment;
            Index = count;
            for (int i = 0; i < count; i++) {
                Items[i].Output = items[i];
            }
            UpdateConnectors();
            Clear();
        }
        /// <summary>
        /// Reads the keys Save writes; missing entries keep current values, except input config
        /// key, filter keys and gain group enable, which default to empty, none and false.
        /// </summary>
        public virtual void Load(Persistence2.IValueStore store, string prefix) {
            // Grouping stays off while boxes load and is restored from the store near the end.
            IsLocked = false;
            string frameKey = store.GetValue(prefix + ".FrameKey", Current.Name);
            if (system.Inputs.ContainsKey(frameKey)) {
                Current = system.Inputs[frameKey];
            }
            // Read after the frame switch, since the Index setter clamps against and rebuilds from
            // Current.
            Index = store.GetValue(prefix + ".BoxCount", Index);
            for (int i = 0; i < Index; i++) {
                string key = store.GetValue(prefix + ".Box[" + i + "].Key", Items[i].Output.Name);
                Contains(i, system.Outputs[key]);
                Items[i].Level = store.GetValue(prefix + ".Box[" + i + "].Gain", Items[i].Level);
                Items[i].Id = new System.Guid(store.GetValue(prefix + ".Box[" + i + "].Guid", Items[i].Id.ToString()));
                Segments[i].Shift(store.GetValue(prefix + ".Connector[" + i + "].Angle", Segments[i].Position.Value));
                Items[i].Name = store.GetValue(prefix + ".Box[" + i + "].InputConfigKey", "");
                int filterCount = store.GetValue(prefix + ".Box[" + i + "].FilterDefKeys.Count", 0);
                Items[i].Path = new System.Collections.Generic.List<string>();
                for (int j = 0; j < filterCount; j++) {
                    Items[i].Path.Add(store.GetValue(prefix + ".Box[" + i + "].FilterDef[" + j + "]", ""));
                }
            }
            Channel = store.GetValue(prefix + ".PrimaryPinpoint", Channel);
            Level = store.GetValue(prefix + ".SecondaryPinpoint", Level);
            Direction = (Direction)store.GetValue(prefix + ".PinpointMode", (int)Direction);
            IsLocked = store.GetValue(prefix + ".GainGroupEnable", false);
            Count = store.GetValue(prefix + ".GainGroupSize", MainForm.Settings2.GroupCabinetGainsGroupSize);
            Clear();
        }
        /// <summary>
        /// Keys are the prefix plus a suffix; e.g. prefix P gives P.Box[0].Gain and
        /// P.Connector[0].Angle.
        /// </summary>
        public virtual void Save(Persistence2.IValueStore store, string prefix) {
            store.SetValue(prefix + ".GainGroupEnable", IsLocked);
            store.SetValue(prefix + ".GainGroupSize", Count);
            store.SetValue(prefix + ".FrameKey", Current.Name);
            store.SetValue(prefix + ".BoxCount", Index);
            store.SetValue(prefix + ".PrimaryPinpoint", Channel);
            store.SetValue(prefix + ".SecondaryPinpoint", Level);
            // Saved through the getter, so a hidden frame or one without points stores None.
            store.SetValue(prefix + ".PinpointMode", (int)Direction);
            for (int i = 0; i < Index; i++) {
                store.SetValue(prefix + ".Box[" + i + "].Key", Items[i].Output.Name);
                store.SetValue(prefix + ".Box[" + i + "].Gain", Items[i].Level);
                store.SetValue(prefix + ".Box[" + i + "].Guid", Items[i].Id.ToString());
                store.SetValue(prefix + ".Connector[" + i + "].Angle", Segments[i].Position.Value);
                store.SetValue(prefix + ".Box[" + i + "].InputConfigKey", Items[i].Name);
                store.SetValue(prefix + ".Box[" + i + "].FilterDefKeys.Count", Items[i].Path.Count);
                for (int j = 0; j < Items[i].Path.Count; j++) {
                    store.SetValue(prefix + ".Box[" + i + "].FilterDef[" + j + "]", Items[i].Path[j]);
                }
            }
        }
        private void RemoveLastBox() {
            boxes.RemoveElement(boxes.ElementCount - 1);
            Segments.RemoveAt(Segments.Count - 1);
        }
        private void RaiseChanged() {
            if (linearray != null) {
                linearray.OnProjectChanged(this, Option.ConfigurationChanged, BRASATRA.Focus.Model.ProjectChangedStage.FromGUI);
            }
        }
        /// <summary>
        /// Links the new box to the last box, or to the frame when there is none, in the
        /// orientation's key order; the new connector is not shifted.
        /// </summary>
        private void AppendBox(string key) {
            string previous = System.Linq.Enumerable.Any(boxes.Elements) ? System.Linq.Enumerable.Last(boxes.Elements).Output.Name : frame.Name;
            IPatchResolver route = frame.IsVisible ? Mode.Connect(key, previous, frame.Name) : Mode.Connect(previous, key, frame.Name);
            Segments.Add(new CurveCursor(route));
            boxes.AddElement(new SpeakerElement(Mode.Outputs[key]));
        }
        /// <summary>
        /// previous is the key before index (frame name at 0), next the key after (empty at the
        /// last box); both swap for a hidden frame, like the Connect arguments in Current and
        /// AppendBox.
        /// </summary>
        private void GetNeighbourKeys(int index, out string next, out string previous) {
            previous = index == 0 ? Current.Name : boxes.Elements[index - 1].Output.Name;
            next = index >= Index - 1 ? "" : boxes.Elements[index + 1].Output.Name;
            if (!Current.IsVisible) {
                string swap = previous;
                previous = next;
                next = swap;
            }
        }
        /// <summary>
        /// Relinks each connector from the current box types; stops and returns false at the first
        /// pair with no route, leaving earlier connectors updated and later ones as they were.
        /// </summary>
        private bool UpdateConnectors() {
            for (int i = 0; i < Index; i++) {
                string first, second;
                if (frame.IsVisible) {
                    second = i == 0 ? frame.Name : Items[i - 1].Output.Name;
                    first = Items[i].Output.Name;
                } else {
                    second = Items[i].Output.Name;
                    first = i == 0 ? frame.Name : Items[i - 1].Output.Name;
                }
                // The angle is read before the resolver changes and shifted back in after, so each
                // link keeps its angle.
                double angle = Segments[i].Position.Value;
                IPatchResolver route = Mode.Connect(first, second, Current.Name);
                if (route == null) {
                    return false;
                }
                Segments[i].Resolver = route;
                Segments[i].Shift(angle);
            }
            return true;
        }
        /// <summary>
        /// A positive Current.Index caps the count and a positive Current.Count sets a floor,
        /// applied last: Index 3 and Count 4 turn 10 into 4; Index 8 and Count 2 turn 10 into 8.
        /// </summary>
        private int ClampBoxCount(int count) {
            if (Current.Index > 0) {
                count = System.Math.Min(count, Current.Index);
            }
            if (Current.Count > 0) {
                count = System.Math.Max(count, Current.Count);
            }
            return count;
        }
    }
}
