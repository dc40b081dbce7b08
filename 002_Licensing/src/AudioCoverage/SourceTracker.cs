/*
 * Presents a sound source as a panel model. It mirrors the project's timed samples as frame
 * sources and frame entries, keeps a local position and orientation layout in step with the
 * project's source placement, and reports label changes. Samples arrive and leave through the
 * store's events, and each one gets one SourceItem and one HandleBinding, held in three lookups.
 * Items are chained through their Owner links in ProgressComparer order. Layout edits made through
 * this model are pushed to the source's target, while placement changes flow the other way into
 * the layout.
 */
using System.Collections.Generic;
using System.Linq;
using S4;
using Licensing;

namespace AudioCoverage
{
    internal class SourceTracker : IPanelModel, ITaggable, IKeyHolder
    {
        private readonly s4ob.ObservableStore<s4sogll.TimedSample> samples;
        private readonly s4ob.ObservableStore<s4sogll.SourcePlacement> placements;
        private readonly ISoundSourceItem soundSource;
        
        /// <summary>
        /// Label last reported, so NameChanged fires only when the label really differs.
        /// </summary>
        private string lastName;
        /// <summary>
        /// Sample equal to the source's Origin; it is cleared together with Focus when that sample
        /// is removed.
        /// </summary>
        private s4sogll.TimedSample originSample;
        /// <summary>
        /// Set only when the project defines exactly one SourceDefinition; otherwise it stays null
        /// and no lead frame is added.
        /// </summary>
        private readonly LeadEntry leadEntry;

        public SourceTracker(ISoundSourceItem soundSource)
        {
            // The entries collection comes from a field initializer, so it already exists here.
            // Its events are forwarded as EntriesAdded and EntriesRemoved.
            entries.ItemsAdded += OnEntriesAdded;
            entries.ItemsRemoved += OnEntriesRemoved;
            this.soundSource = soundSource;
            lastName = soundSource.Label;

            var nglSources = this.soundSource.Project.Parameters.GetCollection<s4sogll.SourceDefinition>().GetItems();
            if (nglSources.Count == 1)
            {
                // The lead entry also goes into frames, so Frames lists it next to one SourceItem
                // per sample.
                leadEntry = new LeadEntry(nglSources.Single() as s4sogll.ArraySource);
                frames.Add(leadEntry);
            }

            placements = this.soundSource.Project.Parameters.GetCollection<s4sogll.SourcePlacement>();
            samples = this.soundSource.Project.Parameters.GetCollection<s4sogll.TimedSample>();

            // Existing samples are loaded first; later additions and removals arrive through the
            // store events subscribed just after.
            AddSamples(samples.GetItems());
            samples.GetItems();
            samples.ItemsAdded += OnSamplesAdded;
            samples.ItemsRemoved += OnSamplesRemoved;
            placements.ItemsChanged += OnPlacementsChanged;
            placements.GetItems();
            SubscribeNameChanges();
            SubscribePosition();
            SubscribeOrientation();
            // Reads both layout parts from the first placement so the layout starts from the
            // project's values; this needs at least one placement, or First throws.
            UpdateTransform(true, true);
        }

        private void SubscribePosition()
        {
            ((Paths.IPointTransform)layout.Position).Changed += PushPosition;
        }

        private void UnsubscribePosition()
        {
            ((Paths.IPointTransform)layout.Position).Changed -= PushPosition;
        }

        private void SubscribeOrientation()
        {
            ((Paths.IPointTransform)layout.Orientation).Changed += PushOrientation;
        }

        private void UnsubscribeOrientation()
        {
            ((Paths.IPointTransform)layout.Orientation).Changed -= PushOrientation;
        }

        /// <summary>
        /// Layout edits flow out to the source's target; when the source has no target, these
        /// pushes do nothing.
        /// </summary>
        private void PushPosition()
        {
            soundSource.Target?.Layout.Position.CopyFrom(layout.Position);
        }

        private void PushOrientation()
        {
            soundSource.Target?.Layout.Orientation.Assign(layout.Orientation);
        }

        /// <summary>
        /// Every added sample goes into all three lookups. itemsBySample is kept sorted by
        /// ProgressComparer, and that order drives the Owner chaining.
        /// </summary>
        private readonly Dictionary<s4sogll.TimedSample, IFrameSource> framesBySample =
            new Dictionary<s4sogll.TimedSample, IFrameSource>();
        private readonly SortedDictionary<s4sogll.TimedSample, SourceItem> itemsBySample =
            new SortedDictionary<s4sogll.TimedSample, SourceItem>(new ProgressComparer());
        private readonly Dictionary<s4sogll.TimedSample, IFrameEntry> entriesBySample =
            new Dictionary<s4sogll.TimedSample, IFrameEntry>();

        private readonly NotifyingCollection<IFrameEntry, HashSet<IFrameEntry>> entries = new NotifyingCollection<IFrameEntry, HashSet<IFrameEntry>>();
        private readonly HashSet<IFrameSource> frames = new HashSet<IFrameSource>();
        private readonly HashSet<IPlacement> groups = new HashSet<IPlacement>();
        private readonly Paths.PositionOrientation2 layout = new Paths.PositionOrientation2();

        public Paths.PositionOrientation2 Layout => layout;

        public IEnumerable<IFrameSource> Frames => frames;


        public object Tag => soundSource;

        public IEnumerable<IFrameEntry> Entries => entries;
        /// <summary>
        /// Fixed axes, built anew on each read.
        /// </summary>
        public EventRunner.Point3D Left =>
            new EventRunner.Point3D(1, 0, 0);

        public EventRunner.Point3D Right =>
            new EventRunner.Point3D(0, 0, 1);

        public string Name
        {
            get => soundSource.Label;
            // Assignment is rejected; the name always follows the source's Label and is reported
            // through NameChanged.
            set => throw new System.ArgumentException("Readonly!");
        }

        public IEnumerable<IPlacement> Groups => groups;

        public string Title => soundSource.Owner.DisplayName;

        private IFrameSource focus;
        public IFrameSource Focus
        {
            get => focus;
            private set => focus = value;
        }


        public event System.Action<IEnumerable<IFrameSource>> FramesAdded;

        public event System.Action<IEnumerable<IFrameSource>> FramesRemoved;

        public event System.Action<IEnumerable<IFrameEntry>> EntriesAdded;

        public event System.Action<IEnumerable<IFrameEntry>> EntriesRemoved;

        public event System.Action<string> NameChanged;

        public event System.Action<IEnumerable<IPlacement>> GroupsAdded;

        public event System.Action<IEnumerable<IPlacement>> GroupsRemoved;

        public void Rebuild()
        {
            // Rebuilding is not supported; every call throws.
            throw new System.ArgumentException("Readonly!");
        }

        public s4soas.SearchPhase Theme =>
            s4soas.SearchPhase.Fixed;

        public EventRunner.ObjectId Key => soundSource.Store;

        private void SubscribeNameChanges()
        {
            soundSource.Changed3 += OnSourceChanged;
        }

        private void OnSourceChanged(object sender, ProjectChangeNotice notice)
        {
            // Other change types are ignored, and so is a label notice whose label equals the last
            // one reported, so each new label is raised once.
            if (notice.ChangeType != Option.LabelChanged || soundSource.Label == lastName)
                return;

            lastName = soundSource.Label;
            EventRunner.EventRaiser.Raise(NameChanged, lastName);
        }

        private void OnSamplesRemoved(IEnumerable<s4sogll.TimedSample> removed)
        {
            RemoveSamples(removed);
        }

        private void OnSamplesAdded(IEnumerable<s4sogll.TimedSample> added)
        {
            AddSamples(added);
        }

        private void RemoveSamples(IEnumerable<s4sogll.TimedSample> removed)
        {
            // Collects the removed frame sources so they are reported in one FramesRemoved batch.
            List<IFrameSource> addedSources = new List<IFrameSource>();
            foreach (s4sogll.TimedSample item in removed)
            {
                // Each removed sample must have been added before; the indexer throws for an
                // unknown sample.
                frames.Remove(framesBySample[item]);
                addedSources.Add(framesBySample[item]);
                framesBySample.Remove(item);
                itemsBySample.Remove(item);
                if (entriesBySample.ContainsKey(item))
                {
                    entries.Remove(entriesBySample[item]);
                    entriesBySample.Remove(item);
                }
                // Removing the origin sample leaves the model without a focus.
                if (item == originSample)
                {
                    originSample = null;
                    Focus = null;
                }
            }
            // The item now last in ProgressComparer order gets a null Owner, which ends the chain.
            // When the lookup is empty, nothing changes. ElementAt walks the keys, so this step
            // takes linear time.
            if (itemsBySample.Count > 0)
                itemsBySample[itemsBySample.Keys.ElementAt(itemsBySample.Count - 1)].Owner = null;
            // Listeners get one batch per call, after all lookups are updated, and the entry
            // changes are flushed after that.
            EventRunner.EventRaiser.Raise(FramesRemoved, addedSources);
            entries.RaiseChanges();
        }

        private void AddSamples(IEnumerable<s4sogll.TimedSample> added)
        {
            var addedSources = new List<IFrameSource>();
            foreach (s4sogll.TimedSample item in added)
            {
                // Each sample gets one SourceItem shared by the frame lookups. Add throws if the
                // same sample arrives twice.
                var src = new SourceItem(item, false);
                framesBySample.Add(item, src);
                itemsBySample.Add(item, src);
                frames.Add(src);
                addedSources.Add(src);

                IFrameEntry line = new HandleBinding(soundSource.Project.Parameters, item, src, soundSource);

                // Uses the running count, so only the item stored while the lookup holds exactly
                // one item becomes the lead entry's Owner source.
                if (itemsBySample.Count == 1 && leadEntry != null)
                    leadEntry.Owner = line;

                // The sample equal to the source's Origin becomes the Focus.
                if (item == soundSource.Origin)
                {
                    this.Focus = src;
                    originSample = item;
                }
                entriesBySample.Add(item, line);

                entries.Add(line);
                // Links the item now second-to-last in ProgressComparer order to the new entry.
                // Example: with sorted samples A and B present, adding C that sorts last sets B's
                // Owner to C's entry. If C sorted first, the order would be C, A, B, and A would
                // get it instead.
                if (itemsBySample.Count > 1)
                    itemsBySample[itemsBySample.Keys.ElementAt(itemsBySample.Count - 2)].Owner = line;
            }
            EventRunner.EventRaiser.Raise(FramesAdded, addedSources);
            entries.RaiseChanges();
        }

        private void OnPlacementsChanged(IEnumerable<System.Tuple<s4sogll.SourcePlacement, System.ComponentModel.PropertyChangedEventArgs>> changes)
        {
            // Gathers the property names of the whole batch. Each flag below is true when any
            // change in the batch names that property.
            var changedPropertyNames = changes.Select(change => change.Item2.PropertyName).ToArray();
            // An empty batch changes nothing.
            if (!changedPropertyNames.Any())
                return;

            UpdateTransform(changedPropertyNames.Contains(nameof(s4sogll.SourcePlacement.Position)),
                 changedPropertyNames.Contains(nameof(s4sogll.SourcePlacement.Orientation)));
        }

        private void UpdateTransform(bool positionChanged, bool orientationChanged)
        {
            // PushPosition is detached during the write, so copying the placement into the layout
            // does not run it.
            if (positionChanged)
            {
                UnsubscribePosition();
                // Only the first placement is read, and its position goes through ToRotatedVector
                // before reaching the layout.
                layout.Position.CopyFrom(new Paths.Translation(GeometryExtensions.ToRotatedVector(placements.GetItems().First().Position)));
                SubscribePosition();
            }

            if (orientationChanged)
            {
                UnsubscribeOrientation();
                // The orientation is turned into a frame and rotated counter-clockwise before
                // assignment; PushOrientation is detached around this write for the same reason as
                // above.
                layout.Orientation.Assign(GeometryExtensions.RotateFrameCcw(GeometryExtensions.ToFrame(placements.GetItems().First().Orientation)));
                SubscribeOrientation();
            }
        }

        private void OnEntriesAdded(IEnumerable<IFrameEntry> added)
        {
            EventRunner.EventRaiser.Raise(EntriesAdded, added);
        }

        private void OnEntriesRemoved(IEnumerable<IFrameEntry> removed)
        {
            EventRunner.EventRaiser.Raise(EntriesRemoved, removed);
        }
    }
}
