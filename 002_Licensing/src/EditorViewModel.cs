/*
 * Mirrors one sound source item and its project's timed samples, source placements and optional
 * paired source list as frames, entries and groups for an editor. Each sample becomes a SourceItem
 * frame, and when the item has no external handles each non-origin sample also gets a
 * HandleBinding entry. Edits to the layout's position or orientation are written back to the
 * item's End and Start and recorded as a pending stage. A 20 ms timer turns that stage into a drag
 * notification. Placement property changes flow the other way through SyncLayout, which detaches
 * the layout handlers while it writes so its own updates do not echo back.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.ComponentModel;
using S4.Core;
using Geometry;
using focus = BRASATRA.Focus.Model;

namespace Licensing
{
    class EditorViewModel : EditorBase, IPanelModel, ITaggable, IKeyHolder, System.IDisposable
    {
        /// <summary>
        /// Timed samples from the project parameters; AddSamples and RemoveSamples keep every other
        /// sample-keyed map in step with this store.
        /// </summary>
        private readonly s4ob.ObservableStore<s4sogll.TimedSample> samples;
        /// <summary>
        /// Set when the item has mouse handles or is a BoxArrayModel; samples then become frames
        /// only, with no entries, origin or focus frame.
        /// </summary>
        private readonly bool hasExternalHandles;
        private readonly s4ob.ObservableStore<s4sogll.SourcePlacement> sources;
        /// <summary>
        /// RemoveSamples reads this map by index, so a removed sample must have been passed to
        /// AddSamples first.
        /// </summary>
        private readonly System.Collections.Generic.Dictionary<s4sogll.TimedSample, IFrameSource> framesBySample = new System.Collections.Generic.Dictionary<s4sogll.TimedSample, IFrameSource>();
        /// <summary>
        /// Ordered by ProgressComparer so the last and second-to-last keys can be used to link each
        /// SourceItem's Owner to the entry that follows it.
        /// </summary>
        private readonly System.Collections.Generic.SortedDictionary<s4sogll.TimedSample, SourceItem> itemsBySample = new System.Collections.Generic.SortedDictionary<s4sogll.TimedSample, SourceItem>(new ProgressComparer());
        /// <summary>
        /// Holds only non-origin samples added while hasExternalHandles is false, which is why
        /// RemoveSamples checks ContainsKey first.
        /// </summary>
        private readonly System.Collections.Generic.Dictionary<s4sogll.TimedSample, IFrameEntry> entriesBySample = new System.Collections.Generic.Dictionary<s4sogll.TimedSample, IFrameEntry>();
        /// <summary>
        /// Its ItemsAdded and ItemsRemoved are forwarded as this class's entry events once
        /// RaiseChanges is called after a batch.
        /// </summary>
        private readonly NotifyingCollection<IFrameEntry, System.Collections.Generic.HashSet<IFrameEntry>> entries = new NotifyingCollection<IFrameEntry, System.Collections.Generic.HashSet<IFrameEntry>>();
        /// <summary>
        /// Union of the lead entries, the sample frames and, with mouse handles, the paired list's
        /// sources.
        /// </summary>
        private readonly System.Collections.Generic.HashSet<IFrameSource> frames = new System.Collections.Generic.HashSet<IFrameSource>();
        private readonly ISourceList sourceList;
        private readonly Paths.PositionOrientation2 layout = new Paths.PositionOrientation2();
        private readonly ISoundSourceItem soundSource;
        private System.Windows.Forms.Timer commitTimer;
        private string lastName;
        /// <summary>
        /// Written by the position and rotation handlers and consumed, then reset to Initial, by
        /// OnTimerTick.
        /// </summary>
        private Stage pendingStage = Stage.Initial;
        /// <summary>
        /// The sample equal to soundSource.Origin; it gets the focus frame instead of an entry and
        /// both are cleared when it is removed.
        /// </summary>
        private s4sogll.TimedSample originSample;
        private IFrameSource focusFrame;
        private System.Action<System.Collections.Generic.IEnumerable<IFrameSource>> framesAdded;
        private System.Action<System.Collections.Generic.IEnumerable<IFrameSource>> framesRemoved;
        private System.Action<System.Collections.Generic.IEnumerable<IFrameEntry>> entriesAdded;
        private System.Action<System.Collections.Generic.IEnumerable<IFrameEntry>> entriesRemoved;
        private System.Action<string> nameChanged;
        private System.Action<System.Collections.Generic.IEnumerable<IPlacement>> groupsAdded;
        private System.Action<System.Collections.Generic.IEnumerable<IPlacement>> groupsRemoved;
        private readonly System.Collections.Generic.HashSet<IPlacement> groups = new System.Collections.Generic.HashSet<IPlacement>();
        public Paths.PositionOrientation2 Layout => layout;
        public System.Collections.Generic.IEnumerable<IFrameSource> Frames => frames;
        public object Tag => soundSource.Tag;
        public System.Collections.Generic.IEnumerable<IFrameEntry> Entries => entries;
        public EventRunner.Point3D Left => new EventRunner.Point3D(1, 0, 0);
        public EventRunner.Point3D Right => new EventRunner.Point3D(0, 0, 1);
        public string Name { get => soundSource.Label; set => soundSource.Label = value; }
        public System.Collections.Generic.IEnumerable<IPlacement> Groups => groups;
        public string Title => soundSource.Owner.DisplayName;
        public IFrameSource Focus => focusFrame;

        /// <summary>
        /// Each event stores handlers in a private delegate that is invoked through
        /// EventRaiser.Raise.
        /// </summary>
        public event System.Action<System.Collections.Generic.IEnumerable<IFrameSource>> FramesAdded { add { framesAdded += value; } remove { framesAdded -= value; } }

        public event System.Action<System.Collections.Generic.IEnumerable<IFrameSource>> FramesRemoved { add { framesRemoved += value; } remove { framesRemoved -= value; } }

        public event System.Action<System.Collections.Generic.IEnumerable<IFrameEntry>> EntriesAdded { add { entriesAdded += value; } remove { entriesAdded -= value; } }

        public event System.Action<System.Collections.Generic.IEnumerable<IFrameEntry>> EntriesRemoved { add { entriesRemoved += value; } remove { entriesRemoved -= value; } }

        public event System.Action<string> NameChanged { add { nameChanged += value; } remove { nameChanged -= value; } }

        public event System.Action<System.Collections.Generic.IEnumerable<IPlacement>> GroupsAdded { add { groupsAdded += value; } remove { groupsAdded -= value; } }

        public event System.Action<System.Collections.Generic.IEnumerable<IPlacement>> GroupsRemoved { add { groupsRemoved += value; } remove { groupsRemoved -= value; } }

        /// <summary>
        /// Sends a position and height change with this view model as sender and the FromGUI stage,
        /// then commits the item.
        /// </summary>
        public void Rebuild()
        {
            soundSource.OnProjectChanged(this, Option.PositionChanged | Option.HeightChanged, focus.ProjectChangedStage.FromGUI);
            soundSource.Commit();
        }

        public s4soas.SearchPhase Theme => (s4soas.SearchPhase)3;

        /// <summary>
        /// Existing samples are processed before subscribing to the store, so the initial set is
        /// handled once and later changes arrive through OnSamplesAdded and OnSamplesRemoved.
        /// </summary>
        public EditorViewModel(ISoundSourceItem item, IListProvider listProvider)
        {
            entries.ItemsAdded += OnEntriesAdded;
            entries.ItemsRemoved += OnEntriesRemoved;
            BRASATRA.SoundSources.DllInterfaceTypes.IMouseHandles mouseHandles = item.MouseHandles;
            if (mouseHandles != null)
            {
                hasExternalHandles = true;
            }
            if (item is BoxArrayModel)
            {
                hasExternalHandles = true;
            }
            soundSource = item;
            lastName = item.Label;
            // Each source definition in the project is added as a LeadEntry frame.
            foreach (var leadSource in soundSource.Project.Parameters.GetCollection<s4sogll.SourceDefinition>().GetItems())
            {
                frames.Add((IFrameSource)new LeadEntry(leadSource as s4sogll.ArraySource));
            }
            sources = soundSource.Project.Parameters.GetCollection<s4sogll.SourcePlacement>();
            samples = soundSource.Project.Parameters.GetCollection<s4sogll.TimedSample>();
            AddSamples(samples.GetItems());
            samples.GetItems();
            samples.ItemsAdded += OnSamplesAdded;
            samples.ItemsRemoved += OnSamplesRemoved;
            sources.ItemsChanged += OnSourcePropertiesChanged;
            sources.GetItems();
            // The paired source list is fetched only when the item exposes mouse handles; its
            // sources join frames and its toggles join groups.
            if (mouseHandles != null)
            {
                sourceList = listProvider.GetList(mouseHandles);
                frames.UnionWith(sourceList.Items.Select<PairedItem, IFrameSource>(paired => paired.Source));
                groups.UnionWith(sourceList.Items.Select<PairedItem, IToggleable>(paired => paired.Toggle));
                sourceList.ItemsAdded += OnSourceItemsAdded;
                sourceList.ItemsRemoved += OnSourceItemsRemoved;
            }
            AttachPositionHandler();
            AttachRotationHandler();
            SubscribeSourceChanged();
            // Seeds the layout from the first source placement, so the store needs at least one
            // placement or First throws.
            SyncLayout(true, true);
            // A Windows Forms timer ticks on the UI thread, so OnTimerTick runs alongside the drag
            // handlers rather than concurrently with them.
            commitTimer = new System.Windows.Forms.Timer()
            {
                Interval = 20
            };
            commitTimer.Tick += OnTimerTick;
            commitTimer.Start();
            soundSource.Target = this;
        }

        /// <summary>
        /// Stops and releases the timer and drops the Changed3 subscription.
        /// </summary>
        public void Dispose()
        {
            soundSource.Changed3 -= OnSourceChanged;
            commitTimer.Stop();
            commitTimer.Tick -= OnTimerTick;
            commitTimer.Dispose();
            commitTimer = null;
        }

        public EventRunner.ObjectId Key => soundSource.Store;

        private void SubscribeSourceChanged()
        {
            soundSource.Changed3 += OnSourceChanged;
        }

        /// <summary>
        /// Raises NameChanged only for a LabelChanged notice whose label differs from the cached
        /// one; a notice that keeps label "A" as "A" is ignored.
        /// </summary>
        private void OnSourceChanged(object sender, ProjectChangeNotice notice)
        {
            if (notice.ChangeType != Option.LabelChanged || soundSource.Label == lastName)
            {
                return;
            }
            lastName = soundSource.Label;
            EventRaiser.Raise(nameChanged, lastName);
        }

        private void AttachPositionHandler()
        {
            ((Paths.IPointTransform)layout.Position).Changed += OnPositionChanged;
        }

        private void DetachPositionHandler()
        {
            ((Paths.IPointTransform)layout.Position).Changed -= OnPositionChanged;
        }

        private void AttachRotationHandler()
        {
            ((Paths.IPointTransform)layout.Orientation).Changed += OnRotationChanged;
        }

        private void DetachRotationHandler()
        {
            ((Paths.IPointTransform)layout.Orientation).Changed -= OnRotationChanged;
        }

        /// <summary>
        /// Copies the layout position's MinX, MaxX and Tolerance into End's X, Y and Z, then queues
        /// a position notice for the next tick.
        /// </summary>
        private void OnPositionChanged()
        {
            soundSource.End.X = layout.Position.MinX;
            soundSource.End.Y = layout.Position.MaxX;
            soundSource.End.Z = layout.Position.Tolerance;
            pendingStage = Stage.Middle;
        }

        /// <summary>
        /// Decomposes the layout orientation into angles and builds the item's Start rotation. When
        /// the item is both muted and solo, the angles pass through unchanged. Otherwise the Roll
        /// and Yaw slots are swapped and the values are constrained by the muted and solo flags.
        /// </summary>
        private void OnRotationChanged()
        {
            var converter = new Paths.RotationDecomposer();
            var angles = converter.DecomposeRotation(layout.Orientation);
            HorVerRotation rotation;
            if (soundSource.IsMuted && soundSource.IsSolo)
            {
                rotation = new HorVerRotation(ToDegrees(angles.Roll), ToDegrees(angles.Pitch), ToDegrees(angles.Yaw));
            }
            else
            {
                // The variable named yaw takes angles.Roll and roll takes angles.Yaw, matching the
                // argument order of the HorVerRotation built in the muted-and-solo branch.
                double pitch = angles.Pitch;
                double yaw = angles.Roll;
                double roll = angles.Yaw;
                if (!soundSource.IsMuted)
                {
                    // Example with the item not muted but solo: roll 2.0, pitch 0.3, yaw 1.0 gives
                    // pitch π/2, yaw 1.0−π ≈ −2.1416 and roll 0, so the rotation is about
                    // (−122.7°, 90°, 0°).
                    if (System.Math.Abs(roll) > System.Math.PI / 2)
                    {
                        pitch = pitch > 0 ? System.Math.PI / 2 : -System.Math.PI / 2;
                        yaw -= System.Math.PI;
                    }

                    roll = 0;
                }
                if (!soundSource.IsSolo)
                {
                    pitch = 0;
                }
                rotation = new HorVerRotation(ToDegrees(yaw), ToDegrees(pitch), ToDegrees(roll));
                // If constraining moved the angles by more than 1e-5 in total, the layout is
                // rewritten to match. The handler is detached around the write so the write does
                // not trigger this method again.
                if (System.Math.Abs(roll - angles.Yaw) + System.Math.Abs(pitch - angles.Pitch) + System.Math.Abs(yaw - angles.Roll) > 1e-5)
                {
                    DetachRotationHandler();
                    layout.Orientation.Assign(converter.ComposeRotation(yaw, pitch, roll));
                    AttachRotationHandler();
                }
            }
            // Runs before Start is updated, on every rotation change, including the muted-and-solo
            // case.
            UpdateTrackDirection();
            soundSource.Start.CopyFrom(rotation);
            pendingStage = Stage.Final;
        }

        /// <summary>
        /// For editable sources, a track direction of Single is switched to Nearest whenever the
        /// rotation changes. Other directions are left as they are.
        /// </summary>
        private void UpdateTrackDirection()
        {
            // Only IEditableSoundSource items have a Track to adjust; others return unchanged.
            if (!(soundSource is IEditableSoundSource))
                return;

            var editable = (IEditableSoundSource)soundSource;
            if (editable.Track.Direction == Direction.Single)
                editable.Track.Direction = Direction.Nearest;
        }

        private static double ToDegrees(double radians)
        {
            return radians * 180 / System.Math.PI;
        }

        /// <summary>
        /// pendingStage holds a single value, so if both handlers fire within one 20 ms interval,
        /// only the stage set last is notified. Each tick sends at most one notice with a null
        /// sender and the Drag stage.
        /// </summary>
        private void OnTimerTick(object sender, System.EventArgs e)
        {
            if (pendingStage == Stage.Initial)
            {
                return;
            }
            if (pendingStage == Stage.Middle)
            {
                soundSource.OnProjectChanged(null, Option.PositionChanged, focus.ProjectChangedStage.Drag);
            }
            if (pendingStage == Stage.Final)
            {
                soundSource.OnProjectChanged(null, Option.AzimuthChanged | Option.TiltChanged, focus.ProjectChangedStage.Drag);
            }
            pendingStage = Stage.Initial;
        }

        /// <summary>
        /// Removes each pair's source and toggle from frames and groups, then raises the removal
        /// events. The same projections are enumerated again to build the event arguments.
        /// </summary>
        private void OnSourceItemsRemoved(System.Collections.Generic.IEnumerable<PairedItem> removed)
        {
            frames.ExceptWith(removed.Select<PairedItem, IFrameSource>(paired => paired.Source));
            groups.ExceptWith(removed.Select<PairedItem, IToggleable>(paired => paired.Toggle));
            EventRaiser.Raise(framesRemoved, removed.Select<PairedItem, IFrameSource>(paired => paired.Source));
            EventRaiser.Raise(groupsRemoved, removed.Select<PairedItem, IToggleable>(paired => paired.Toggle));
        }

        /// <summary>
        /// Mirror of OnSourceItemsRemoved: each pair's source joins frames and its toggle joins
        /// groups before the added events fire.
        /// </summary>
        private void OnSourceItemsAdded(System.Collections.Generic.IEnumerable<PairedItem> added)
        {
            frames.UnionWith(added.Select<PairedItem, IFrameSource>(paired => paired.Source));
            groups.UnionWith(added.Select<PairedItem, IToggleable>(paired => paired.Toggle));
            EventRaiser.Raise(framesAdded, added.Select<PairedItem, IFrameSource>(paired => paired.Source));
            EventRaiser.Raise(groupsAdded, added.Select<PairedItem, IToggleable>(paired => paired.Toggle));
        }

        private void OnSamplesRemoved(System.Collections.Generic.IEnumerable<s4sogll.TimedSample> removed)
        {
            RemoveSamples(removed);
        }

        private void OnSamplesAdded(System.Collections.Generic.IEnumerable<s4sogll.TimedSample> added)
        {
            AddSamples(added);
        }

        /// <summary>
        /// Drops each sample's frame and, if present, its entry, then clears the Owner of the item
        /// that is now last in sort order, since no entry follows it. Frames are collected in
        /// removal order for a single FramesRemoved event.
        /// </summary>
        private void RemoveSamples(System.Collections.Generic.IEnumerable<s4sogll.TimedSample> removed)
        {
            var removedFrames = new System.Collections.Generic.List<IFrameSource>();
            foreach (s4sogll.TimedSample sample in removed)
            {
                frames.Remove(framesBySample[sample]);
                removedFrames.Add(framesBySample[sample]);
                framesBySample.Remove(sample);
                itemsBySample.Remove(sample);
                if (entriesBySample.ContainsKey(sample))
                {
                    entries.Remove(entriesBySample[sample]);
                    entriesBySample.Remove(sample);
                }
                // Removing the origin sample leaves the view model without a focus frame.
                if (sample == originSample)
                {
                    originSample = null;
                    focusFrame = null;
                }
            }
            if (itemsBySample.Count > 0)
            {
                itemsBySample[itemsBySample.Keys.ElementAt(itemsBySample.Count - 1)].Owner = null;
            }
            EventRaiser.Raise(framesRemoved, removedFrames);
            entries.RaiseChanges();
        }

        /// <summary>
        /// Creates a SourceItem for each sample. With no external handles, the origin sample
        /// becomes the focus frame and every other sample gets a HandleBinding entry.
        /// </summary>
        private void AddSamples(System.Collections.Generic.IEnumerable<s4sogll.TimedSample> added)
        {
            var addedFrames = new System.Collections.Generic.List<IFrameSource>();
            foreach (s4sogll.TimedSample sample in added)
            {
                SourceItem sourceItem = new SourceItem(sample, hasExternalHandles);
                framesBySample.Add(sample, sourceItem);
                itemsBySample.Add(sample, sourceItem);
                frames.Add(sourceItem);
                addedFrames.Add(sourceItem);
                if (!hasExternalHandles)
                {
                    if (sample == soundSource.Origin)
                    {
                        focusFrame = sourceItem;
                        originSample = sample;
                    }
                    else
                    {
                        IFrameEntry entry = new HandleBinding(soundSource.Project.Parameters, sample, sourceItem, soundSource);
                        entriesBySample.Add(sample, entry);
                        entries.Add(entry);
                        // Links the second-to-last item in sort order to the new entry. For
                        // example, with sorted items A and B, adding C that sorts last gives Count
                        // 3, so B at index 1 gets C's entry. If C sorts earlier, the link goes to
                        // whichever item is second-to-last.
                        if (itemsBySample.Count > 1)
                        {
                            itemsBySample[itemsBySample.Keys.ElementAt(itemsBySample.Count - 2)].Owner = entry;
                        }
                    }
                }
            }
            // Frame and entry notifications are raised once per batch after the loop, not once per
            // sample.
            EventRaiser.Raise(framesAdded, addedFrames);
            entries.RaiseChanges();
        }

        /// <summary>
        /// Gathers the changed property names across all placements. An empty batch returns early,
        /// and otherwise only "Position" and "Orientation" select what SyncLayout refreshes.
        /// </summary>
        private void OnSourcePropertiesChanged(System.Collections.Generic.IEnumerable<System.Tuple<s4sogll.SourcePlacement, System.ComponentModel.PropertyChangedEventArgs>> changes)
        {
            var propertyNames = changes.Select(change => change.Item2.PropertyName).ToArray();
            if (!propertyNames.Any())
            {
                return;
            }
            SyncLayout(propertyNames.Contains("Position"), propertyNames.Contains("Orientation"));
        }

        /// <summary>
        /// Both handlers are detached even when only one part is refreshed, so neither
        /// OnPositionChanged nor OnRotationChanged fires for these writes. Both values come from
        /// the first placement, turned a quarter counter-clockwise.
        /// </summary>
        private void SyncLayout(bool updatePosition, bool updateOrientation)
        {
            DetachPositionHandler();
            DetachRotationHandler();
            if (updatePosition)
            {
                layout.Position.CopyFrom(new Translation(sources.GetItems().First().Position.RotateQuarterCcw().ToVector()));
            }
            if (updateOrientation)
            {
                layout.Orientation.Assign(sources.GetItems().First().Orientation.ToFrame().RotateFrameCcw());
            }
            AttachPositionHandler();
            AttachRotationHandler();
        }

        /// <summary>
        /// Forwards entry-collection notifications, which arrive when RaiseChanges runs after a
        /// batch.
        /// </summary>
        private void OnEntriesAdded(System.Collections.Generic.IEnumerable<IFrameEntry> added)
        {
            EventRaiser.Raise(entriesAdded, added);
        }

        private void OnEntriesRemoved(System.Collections.Generic.IEnumerable<IFrameEntry> removed)
        {
            EventRaiser.Raise(entriesRemoved, removed);
        }
    }
}
