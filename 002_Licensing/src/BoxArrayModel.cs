/*
 * Wraps a loaded box-array channel as a sound source that can be positioned, rotated, drawn and
 * saved. The constructor loads the channel from the item's bundle and subscribes to its box-array
 * and timed-sample collections and to the delay properties of the session timeline and the
 * network. It then builds the processor, session model, editor and viewer. Setters for position,
 * orientation and box positions convert coordinates with a quarter-turn rotation and push records
 * through GllProject.Parameters.Apply under sourceLock. Store notifications come back through
 * OnArraysChanged and OnSamplesChanged, which raise view property notifications and
 * OnProjectChanged.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using BRASATRA.Focus.Model;
using VectorND = s3.Point3D;
using VectorSpherical = s3.Vector3;

namespace Licensing
{
    internal class BoxArrayModel : SoundSourceBase, IDocumentView, IDisposable
    {
        private readonly s4sogll.Channel gllProject;
        private readonly s4ob.ObservableStore<s4sogll.BoxArray> arrayObserver;
        private readonly s4ob.ObservableStore<s4sogll.TimedSample> sampleObserver;
        private bool selectedInTopview;
        /// <summary>
        /// Set by ApplyPosition and ApplyOrientation for the span of their Apply call when asked to
        /// suppress; OnArraysChanged drops every notification batch while it is true.
        /// </summary>
        private bool isUpdating;
        /// <summary>
        /// Sum of the network delay and the session timeline delay, kept current by
        /// UpdateVirtualEqDelay.
        /// </summary>
        private double virtualEqDelay;

        /// <summary>
        /// Leaves the channel, observers and editor unset, so members that read GllProject need an
        /// instance from the full constructor.
        /// </summary>
        public BoxArrayModel()
        {
        }

        public BoxArrayModel(PlainSystemItem item, IMetrics metrics, s4sin.SignalBuffer settings, s4sin.SignalBuffer defaultSettings, GlobalNetwork globalNetwork, ITransactionFactory transactionFactory) : base(item, globalNetwork, transactionFactory)
        {
            // The channel is loaded first because every later step reads it through GllProject.
            gllProject = LoadProject(item);
            Owner = item;
            this.metrics = metrics;
            soundSource = GllProject;
            // Changes to box arrays and timed samples in the channel's parameters are routed to
            // OnArraysChanged and OnSamplesChanged.
            arrayObserver = GllProject.Parameters.GetCollection<s4sogll.BoxArray>();
            arrayObserver.ItemsChanged += OnArraysChanged;
            arrayObserver.GetItems();
            sampleObserver = GllProject.Parameters.GetCollection<s4sogll.TimedSample>();
            sampleObserver.ItemsChanged += OnSamplesChanged;
            sampleObserver.GetItems();
            processor = new SoundSourceProcessor(GllProject);
            soundProject = new SoundSourceNetworkModel(processor, metrics.MinimumPoint);
            // Session returns soundProject, so this subscription depends on soundProject having
            // been built on the line before.
            Session.Timeline.PropertyChanged += OnDelayPropertyChanged;
            network.Network.PropertyChanged += OnDelayPropertyChanged;
            SetOrigin(metrics.MinimumPoint);
            this.settings = settings;
            displaySettings = defaultSettings;
            // Initialize runs before the editor is built, because the editor takes
            // renderer.Canvas.
            Initialize();
            editor = new SourceEditor(soundProject, settings, renderer.Canvas, this);
            viewer = new SourceViewer(network, soundProject);
            editor.Result.Ended += OnEditorChanged;
        }

        /// <summary>
        /// Reads and writes the horizontal start angle in radians. Writing an unchanged value
        /// returns early; otherwise the new orientation is pushed to the channel with array
        /// notifications left on.
        /// </summary>
        public virtual double ProjectDelay
        {
            get { return Start.Horizontal.Radians; }
            set
            {
                if (Start.Horizontal.Radians == value) return;
                lock (sourceLock)
                {
                    Start.Horizontal.Radians = value;
                    ApplyOrientation(false);
                }
            }
        }

        /// <summary>
        /// Volume and Pan are not supported by this source and throw; mute and solo always report
        /// false.
        /// </summary>
        public override double Volume => throw new NotSupportedException();

        public override bool IsMuted => false;

        public override double Pan => throw new NotSupportedException();

        /// <summary>
        /// Vertical extent of the first element's outline: the wall nodes built from it are scanned
        /// for the lowest and highest Z. For example, nodes at Z 0.2, 1.0 and 3.4 give 3.2.
        /// </summary>
        public double Height
        {
            get
            {
                var arrayDescsSorted = MeshPathBuilder.BuildWallNodes(GllProject.Definition.Elements[0].Definition.Outline);
                var minZ = double.MaxValue;
                var maxZ = double.MinValue;
                foreach (var patArrayDesc in arrayDescsSorted)
                {
                    if (patArrayDesc.Z < minZ) minZ = patArrayDesc.Z;
                    if (patArrayDesc.Z > maxZ) maxZ = patArrayDesc.Z;
                }

                return maxZ - minZ;
            }
        }

        public s4sogll.Channel GllProject => gllProject;

        public override bool IsSolo => false;

        internal virtual int BoxCount => GllProject.Definition.ElementCount;

        public override IAudioProject Parent => null;

        public override ISoundProject Session => soundProject;

        /// <summary>
        /// Writing End stores it in the base and pushes the rotated point into the channel as the
        /// array position, with notifications left on.
        /// </summary>
        public override global::Geometry.Point3D End
        {
            get { return base.End; }
            set
            {
                lock (sourceLock)
                {
                    base.End = value;
                    ApplyPosition(false);
                }
            }
        }

        /// <summary>
        /// Element positions, converted between the channel's frame and the caller's frame by a
        /// quarter turn: the getter applies RotateQuarterCcw and the setter applies
        /// RotateQuarterCw.
        /// </summary>
        public virtual List<EventRunner.Point3D> Positions
        {
            get
            {
                lock (sourceLock)
                {
                    var positions = new List<EventRunner.Point3D>();
                    var number = GllProject.Definition.ElementCount;

                    for (var i = 0; i < number; i++)
                    {
                        var point = GeometryExtensions.RotateQuarterCcw(GllProject.Definition.Elements[i].Position);
                        positions.Add(new EventRunner.Point3D(point[0], point[1], point[2]));
                    }

                    return positions;
                }
            }
            set
            {
                lock (sourceLock)
                {
                    // The incoming list is matched against existing elements by index. With 5
                    // elements and 3 values, 3 are updated and 2 removed; with 3 elements and 5
                    // values, 3 are updated and boxes 3 and 4 are added.
                    var existingnCount = GllProject.Definition.ElementCount;
                    var updateCount = Math.Min(existingnCount, value.Count);
                    var newCount = Math.Max(0, value.Count - existingnCount);
                    var removeCount = Math.Max(0, existingnCount - value.Count);

                    var boxIndex = 0;
                    var updates = new List<s4ob.Record>();
                    for (var i = 0; i < updateCount; i++)
                    {
                        var position =
                            GeometryExtensions.RotateQuarterCw(new VectorND(value[boxIndex].X, value[boxIndex].Y, value[boxIndex].Z));
                        updates.Add(GllProject.Definition.Elements[boxIndex].WithPosition(position));
                        boxIndex++;
                    }

                    for (var i = 0; i < newCount; i++)
                    {
                        var position =
                            GeometryExtensions.RotateQuarterCw(new VectorND(value[boxIndex].X, value[boxIndex].Y, value[boxIndex].Z));
                        // New boxes get a generated name, zero aiming, no splay and a level of 0 dB.
                        updates.Add(GllProject.Definition.WithElement($"Box {boxIndex}", position, new VectorSpherical(0, 0, 0), 0, 0));
                        boxIndex++;
                    }

                    // Removal goes from the last index downwards; for 5 existing elements and 2 to
                    // remove, indices 4 and then 3 are removed.
                    for (var i = 0; i < removeCount; i++)
                    {
                        updates.Add(GllProject.Definition.WithoutElement(existingnCount - 1 - i));
                        boxIndex++;
                    }

                    // All updates, additions and removals go to the store in a single Apply call.
                    GllProject.Parameters.Apply(updates);
                }

                // Raised outside the lock so handlers that read Positions do not run while the lock is
                // held.
                OnProjectChanged(null, Option.MaskA, ProjectChangedStage.Drag);
            }
        }


        public double VirtualEqDelay
        {
            get { return virtualEqDelay; }
            private set { virtualEqDelay = value; }
        }

        /// <summary>
        /// Raises SelectedInTopview only when the stored flag actually changes.
        /// </summary>
        public void SetSelectedInTopview(bool selected)
        {
            if (selectedInTopview == selected) return;
            selectedInTopview = selected;
            OnPropertyChanged("SelectedInTopview");
        }

        /// <summary>
        /// A change in either the timeline or the network recomputes VirtualEqDelay.
        /// </summary>
        private void OnDelayPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            UpdateVirtualEqDelay();
        }

        /// <summary>
        /// Removes the two delay subscriptions made in the constructor before the base disposal
        /// runs.
        /// </summary>
        public override void Dispose()
        {
            network.Network.PropertyChanged -= OnDelayPropertyChanged;
            Session.Timeline.PropertyChanged -= OnDelayPropertyChanged;
            base.Dispose();
        }

        /// <summary>
        /// One entry per output of the channel definition, holding the number of boxes in that
        /// output.
        /// </summary>
        public List<int> GetBoxCounts()
        {
            return GllProject.Definition.GetOutputs().Select(boxes => boxes.Count).ToList();
        }

        /// <summary>
        /// Keys are the prefix and a name joined by a dot, so prefix "src" gives
        /// "src.SoundSourceType" with value 4 and "src.Type" with value "Linearray". Network state
        /// is saved after them.
        /// </summary>
        public override void WriteState(Persistence2.IValueStore store, string prefix)
        {
            base.WriteState(store, prefix);
            store.SetValue(string.Format("{0}.{1}", prefix, "SoundSourceType"), 4);
            store.SetValue(string.Format("{0}.{1}", prefix, "Type"), "Linearray");
            SaveNetworkState(store, prefix);
        }

        /// <summary>
        /// Base state is read first, then LoadFrom restores the rest under the same prefix.
        /// </summary>
        public override void ReadState(Persistence2.IValueStore store, string prefix)
        {
            base.ReadState(store, prefix);
            LoadFrom(store, prefix);
        }

        public override object SaveState()
        {
            throw new NotSupportedException();
        }

        public override object Snapshot()
        {
            return GllProject;
        }

        /// <summary>
        /// Position and azimuth flags are checked separately, so a call carrying both pushes
        /// position and orientation. Both pushes suppress, so OnArraysChanged ignores the
        /// notifications they cause. The base handler runs last.
        /// </summary>
        public override void OnProjectChanged(object sender, Option option, ProjectChangedStage stage)
        {
            if ((option & Option.PositionChanged) == Option.PositionChanged)
            {
                lock (sourceLock)
                {
                    ApplyPosition(true);
                }
            }

            if ((option & Option.AzimuthChanged) == Option.AzimuthChanged)
            {
                lock (sourceLock)
                {
                    ApplyOrientation(true);
                }
            }

            base.OnProjectChanged(sender, option, stage);
        }

        public void SetPositions(List<double> values)
        {
            soundProject.SetValues(values);
        }

        public string SourceName => GllProject.Definition.Elements[0].Definition.Name;

        /// <summary>
        /// The highlighted flag does not affect the result; drawing always uses the current
        /// horizontal start angle.
        /// </summary>
        public override List<GraphicsPath> BuildPaths(double width, double height, bool highlighted)
        {
            return BuildPaths(width, height, Start.Horizontal);
        }

        public override List<GraphicsPath> BuildOutline(double width, double height)
        {
            return new List<GraphicsPath>();
        }

        /// <summary>
        /// The fill is built from the same paths as the unhighlighted drawing.
        /// </summary>
        public override List<GraphicsPath> BuildFill(double width, double height)
        {
            return BuildPaths(width, height, false);
        }

        /// <summary>
        /// Paths are rebuilt only when no cache exists or when the size or the angle in degrees
        /// differs from the cached values. The outlines of all elements are then appended to the
        /// base paths as one extra path.
        /// </summary>
        public override List<GraphicsPath> BuildPaths(double width, double height, global::Geometry.Angle2 angle)
        {
            if (cachedPaths == null || cachedX != width || cachedY != height || cachedAngle.Degrees != angle.Degrees)
            {
                cachedPaths = base.BuildPaths(width, height, angle);

                var multiPath = new GraphicsPath();

                for (var i = 0; i < GllProject.Definition.Elements.Count; i++)
                {
                    var arrayDesc = GllProject.Definition.Elements[i];
                    var arrayDescsSorted = MeshPathBuilder.BuildWallNodes(arrayDesc.Definition.Outline);
                    var arrayPosition = arrayDesc.Position;
                    // Element orientation is held in radians and converted to degrees here; for
                    // example, π/2 gives 90.
                    var angleHor = new global::Geometry.Angle2(arrayDesc.Orientation[0] / 2 / Math.PI * 360);
                    var angleVer = new global::Geometry.Angle2(arrayDesc.Orientation[1] / 2 / Math.PI * 360);
                    var boxPaths = MeshPathBuilder.BuildOffsetPaths(arrayDescsSorted, arrayPosition, angleHor, angleVer, End, Start.Horizontal,
                        Start.Vertical, width, height, angle);
                    foreach (var boxPath in boxPaths)
                    {
                        // Passing false for connect keeps each box outline as its own figure
                        // instead of joining it to the previous one.
                        multiPath.AddPath(boxPath, false);
                    }
                }

                cachedPaths.Add(multiPath);
            }

            return cachedPaths;
        }

        public override List<GraphicsPath> GetPathsAt(double limit)
        {
            return new List<GraphicsPath>();
        }

        public override void MoveTo(PointF location)
        {
            throw new NotSupportedException();
        }

        public override IEnumerable<EventRunner.Point3D> GetKeys()
        {
            return SystemGeometry.GetSystemPoints(this);
        }

        public override s4ob.ObjectExtent Extent => gllProject.Parameters;

        /// <summary>
        /// Writes the item's bundle into its cache directory, loads the box-array file found there
        /// at the item's relative file path, and creates the channel from it.
        /// </summary>
        private static s4sogll.Channel LoadProject(PlainSystemItem item)
        {
            var tassproject = item.Source;
            var patc = new BundleCache();
            var lokadir = patc.GetBundleCachePath(tassproject);
            patc.WriteBundleFiles(tassproject, lokadir);

            return s4sogll.BoxArrayFile.Load(new System.IO.FileInfo(System.IO.Path.Combine(lokadir, tassproject.FilePath))).CreateSource();
        }

        /// <summary>
        /// Passing true for suppress makes OnArraysChanged ignore notifications raised during
        /// Apply; the flag is cleared afterwards either way.
        /// </summary>
        private void ApplyPosition(bool suppress)
        {
            isUpdating = suppress;
            var point = GeometryExtensions.RotateQuarterCw(new VectorND(End.X, End.Y, End.Z));
            var update = GllProject.Definition.WithPosition(point);
            GllProject.Parameters.Apply(update);
            isUpdating = false;
        }

        private void ApplyOrientation(bool suppress)
        {
            isUpdating = suppress;
            // The vertical angle is negated and the rotation is passed unchanged when the channel
            // orientation is built.
            var orientation = new VectorSpherical(Start.Horizontal.Radians, -Start.Vertical.Radians, Start.Rotation.Radians);
            var update = GllProject.Definition.WithOrientation(orientation);
            GllProject.Parameters.Apply(update);
            isUpdating = false;
        }

        /// <summary>
        /// Maps changed channel properties to view notifications: a box-count change raises
        /// BoxCount and BoxPositions, an orientation change raises BoxPositions and HorAngle, and a
        /// position change raises Position. OnProjectChanged is raised for every batch that passes
        /// the isUpdating check, even when none of these properties changed.
        /// </summary>
        private void OnArraysChanged(IEnumerable<Tuple<s4sogll.BoxArray, PropertyChangedEventArgs>> changes)
        {
            if (isUpdating)
                return;

            var propertyNames = changes.Select(change => change.Item2.PropertyName).ToArray();
            if (propertyNames.Any(name => name == "NumberOfBoxes"))
            {
                OnPropertyChanged(nameof(BoxCount));
            }

            if (propertyNames.Any(name => name == "NumberOfBoxes" || name == "Orientation"))
            {
                OnPropertyChanged("BoxPositions");
            }

            if (propertyNames.Any(name => name == "Orientation"))
            {
                OnPropertyChanged("HorAngle");
            }

            if (propertyNames.Any(name => name == "Position"))
            {
                OnPropertyChanged("Position");
            }

            OnProjectChanged(null, Option.MaskA, ProjectChangedStage.Drag);
        }

        /// <summary>
        /// Unlike OnArraysChanged, this handler has no isUpdating check. BoxPositions is raised at
        /// most once per batch however many samples moved, and OnProjectChanged is raised for every
        /// batch.
        /// </summary>
        private void OnSamplesChanged(IEnumerable<Tuple<s4sogll.TimedSample, PropertyChangedEventArgs>> changes)
        {
            var positionsChanged = false;

            foreach (var change in changes)
            {
                if (change.Item2.PropertyName == "PositionInSoundsystemCoordinates")
                {
                    positionsChanged = true;
                }
            }

            if (positionsChanged)
            {
                OnPropertyChanged("BoxPositions");
            }

            OnProjectChanged(null, Option.MaskA, ProjectChangedStage.Drag);
        }

        /// <summary>
        /// Recomputed from both sources each time; for example, a network delay of 2.0 and a
        /// timeline delay of 1.5 give 3.5. The notification goes out only when the sum differs from
        /// the stored value.
        /// </summary>
        private void UpdateVirtualEqDelay()
        {
            var patydelay1 = 0.0;
            patydelay1 += network.Network.Delay;
            patydelay1 += Session.Timeline.Delay;
            if (VirtualEqDelay == patydelay1) return;
            VirtualEqDelay = patydelay1;
            OnPropertyChanged("VirtualEQDelay");
        }
    }
}
