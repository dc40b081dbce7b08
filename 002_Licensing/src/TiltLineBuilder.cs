/*
 * Fills a view model with the numbered cabinet names of a line array, the audience zones in front
 * of it and a receiver selection, taking start values from stored layout settings, and shows it as
 * a window. How tilt can be kept or edited depends on the array's Status and the stored TiltMode.
 * On apply, the view's choices are written back to the settings. The samples of the selected
 * receivers along a line from the array in its heading are then gathered and passed to a
 * PathResampler job, and the window is hidden. Closing only hides the window, so choices are saved
 * only through apply.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using S4.Core;
using Point3D = S4.Core.Point3D;
using Geometry;
using s4fgi;
using s4soas;

namespace Licensing
{
    /// <summary>
    /// Presents the array settings for the receivers in front of the line array and starts the calculation.
    /// </summary>
    internal class TiltLineBuilder
    {
        private readonly IDocumentState project;
        private readonly ISearchContext lineArray;
        /// <summary>
        /// Read when the view is built and overwritten by SaveSettings on each apply, so the next
        /// builder starts from the last applied choices.
        /// </summary>
        private readonly ArrayLayoutState settings;
        private readonly ChartViewModel viewModel;

        /// <summary>
        /// Initializes a new instance of the <see cref="TiltLineBuilder"/> class.
        /// </summary>
        /// <param name="project">The project.</param>
        /// <param name="lineArray">The line array.</param>
        /// <param name="settings">The stored settings.</param>
        /// <param name="viewFactory">The factory of the view.</param>
        internal TiltLineBuilder(IDocumentState project, ISearchContext lineArray, ArrayLayoutState settings, AutoSplayViewFactory viewFactory)
        {
            ArgumentGuard.ThrowIfNullNamed(project, "project");
            ArgumentGuard.ThrowIfNullNamed(lineArray, "lineArray");
            ArgumentGuard.ThrowIfNullNamed(settings, "settings");
            ArgumentGuard.ThrowIfNullNamed(viewFactory, "viewFactory");

            this.project = project;
            this.lineArray = lineArray;
            this.settings = settings;

            this.viewModel = viewFactory.CreateView();

            List<string> speakerNames = GetSpeakerNames();
            int speakerCount = speakerNames.Count;

            this.viewModel.CabinetNames = speakerNames;

            int selectedCabinet;

            // IsActive is set by SaveSettings when the last cabinet was chosen, so the selection
            // then follows the array's current end even if cabinets were added. Otherwise the
            // stored LastBox is clamped to the last index, e.g. LastBox 7 with 5 cabinets gives 4.
            if (this.settings.IsActive)
            {
                selectedCabinet = speakerCount - 1;
            }
            else
            {
                selectedCabinet = Math.Min(this.settings.LastBox, speakerCount - 1);
            }

            // The first cabinet is the smallest of the stored FirstBox, the second-to-last index
            // and the chosen last cabinet, so it lies before the array's last index and not after
            // the last cabinet. Example: FirstBox 6, 5 cabinets, last cabinet 4 gives min(6, 3, 4)
            // = 3.
            int selectedSpeaker = new[] { this.settings.FirstBox, speakerCount - 2, selectedCabinet }.Min();

            this.viewModel.FirstCabinet = selectedSpeaker;

            this.viewModel.LastCabinet = selectedCabinet;

            List<IReceiverSite> receivingPosSets = GetReceiverSites();
            this.viewModel.ReceiverSites = receivingPosSets;

            List<ulong> frontSideReceivers = new List<ulong>();
            List<ulong> backSideReceivers = new List<ulong>();

            // Every receiver of every site goes into the fallback list, and those whose id is
            // among the stored SelectedAreas also go into the first list. If no stored id matches
            // any receiver, all receivers are selected. Example: receivers 1, 2, 3 with stored {2,
            // 9} select [2]; stored {9} selects [1, 2, 3].
            foreach (IReceiverEntry receiver in receivingPosSets.SelectMany(site => site.Receivers))
            {
                if (this.settings.SelectedAreas.Contains(receiver.Id))
                {
                    frontSideReceivers.Add(receiver.Id);
                }

                backSideReceivers.Add(receiver.Id);
            }

            this.viewModel.SelectedReceivers = frontSideReceivers.Count > 0 ? frontSideReceivers : backSideReceivers;

            this.viewModel.Strategy = this.settings.Strategy;
            this.viewModel.eghc = false;

            // The tilt controls are set from the array's Status before the section states are
            // copied and before the apply and close handlers are attached.
            ApplySkin();

            this.viewModel.StrategySectionExpanded = this.settings.StrategySectionExpanded;
            this.viewModel.TargetAreasSectionExpanded = this.settings.TargetAreasSectionExpanded;

            this.viewModel.ApplyRequested += OnApply;
            this.viewModel.CloseRequested += Hide;
        }

        private void Hide()
        {
            this.viewModel.HideWindow();
        }

        /// <summary>
        /// Fixed status keeps tilt on and Mechanical keeps it off, and neither lets the user edit
        /// it. GroundShared and ControlCableLength make tilt editable and start from the stored
        /// TiltMode. Any other status throws, which stops the constructor.
        /// </summary>
        private void ApplySkin()
        {
            switch (this.lineArray.Status)
            {
                case SearchPhase.Fixed:
                    EnableTilt();
                    break;
                case SearchPhase.Mechanical:
                    DisableTilt();
                    break;
                case SearchPhase.GroundShared:
                    ApplyTiltOption(false);
                    break;
                case SearchPhase.ControlCableLength:
                    ApplyTiltOption(true);
                    break;
                default:
                    throw new Exception("Unknown tilt handling: " + this.lineArray.Status.ToString());
            }
        }

        private void ApplyTiltOption(bool show)
        {
            // Relative and Fixed decide KeepTilt on their own. The show argument only matters when
            // TiltMode is None, so GroundShared starts unchecked and ControlCableLength starts
            // checked. Any other TiltMode value leaves KeepTilt unchanged.
            switch (this.settings.TiltMode)
            {
                case ArrayLayoutState.TiltOption.Relative:
                    this.viewModel.KeepTilt = false;
                    break;

                case ArrayLayoutState.TiltOption.Fixed:
                    this.viewModel.KeepTilt = true;
                    break;

                case ArrayLayoutState.TiltOption.None:
                    this.viewModel.KeepTilt = show;
                    break;
            }

            this.viewModel.TiltEditable = true;
        }

        private void DisableTilt()
        {
            this.viewModel.KeepTilt = false;
            this.viewModel.TiltEditable = false;
        }

        private void EnableTilt()
        {
            this.viewModel.KeepTilt = true;
            this.viewModel.TiltEditable = false;
        }

        /// <summary>
        /// Creates a list of the numbered names of all cabinets of the line array.
        /// </summary>
        /// <returns>Names, as strings.</returns>
        private List<string> GetSpeakerNames()
        {
            List<string> names = new List<string>();

            int index = 0;
            // Example: entries A and B, where A has a Parent P, give "1: A", "2: P", "3: B". The
            // count of names matches the count made in SaveSettings, which walks the chains the
            // same way.
            foreach (ICandidate next in this.lineArray.Candidates)
            {
                ICandidate loopCopy = next;

                // Each entry starts a chain followed through Parent, so a chained cabinet counts on
                // its own; numbering runs from 1 across all chains.
                do
                {
                    names.Add(string.Format("{0}: {1}", index + 1, loopCopy.Label));
                    index++;
                    loopCopy = loopCopy.Parent;
                }
                while (loopCopy != null);
            }

            return names;
        }

        public void Show()
        {
            this.viewModel.ShowWindow();
        }

        /// <summary>
        /// Creates a list of the audience zones that are hit in front of the line array.
        /// </summary>
        /// <returns>The receiver sites</returns>
        private List<IReceiverSite> GetReceiverSites()
        {
            List<IReceiverSite> sites = new List<IReceiverSite>();

            // The position's MinX and MaxX are used as the x and y of the start point handed to
            // CollectPaths; GetSelectedSamples uses the same pair as its line start.
            double x = this.lineArray.Model.Position.MinX;
            double y = this.lineArray.Model.Position.MaxX;

            // The first Euler angle is used as the heading. It is treated as radians: it is
            // converted to degrees for Angle2 below and fed to Math.Cos and Math.Sin in
            // GetSelectedSamples.
            double angle = Paths.OrientationMath.ToEulerAngles(this.lineArray.Model.Orientation).Item1;

            foreach (AudienceZone zone in this.project.AudienceZoneManager.Strokes)
            {
                List<System.Drawing.Drawing2D.GraphicsPath> paths = zone.Geometry.CollectPaths(x, y, new Angle2(angle / Math.PI * 180.0), zone, false);

                if (paths.Count > 0)
                {
                    // A zone becomes a site only if it yields at least one path and at least one
                    // point of those paths has X >= 0. Zones whose points all have negative X, or
                    // that yield no path, are left out.
                    bool arrayPath = true;

                    foreach (System.Drawing.Drawing2D.GraphicsPath path in paths)
                    {
                        foreach (System.Drawing.PointF point in path.PathPoints)
                        {
                            if (point.X >= 0)
                            {
                                arrayPath = false;
                            }
                        }
                    }

                    if (!arrayPath)
                    {
                        sites.Add(new ReceiverSite(zone));
                    }
                }

                // The paths of every zone are disposed, whether or not the zone was kept, because
                // each GraphicsPath holds a native resource.
                paths.ForEach(path => path.Dispose());
            }

            return sites;
        }

        /// <summary>
        /// Creates a list of the selected receivers on the line in front of the line array.
        /// </summary>
        /// <returns>The samples of the selected receivers</returns>
        private List<Sample> GetSelectedSamples()
        {
            double x1 = this.lineArray.Model.Position.MinX;
            double y1 = this.lineArray.Model.Position.MaxX;

            double angle = Paths.OrientationMath.ToEulerAngles(this.lineArray.Model.Orientation).Item1;

            // The end point lies 1,000,000 units from the start along the heading, so the sampled
            // line reaches across any realistic venue.
            double x2_02 = this.lineArray.Model.Position.MinX + 1000000.0 * Math.Cos(angle);
            double y2_02 = this.lineArray.Model.Position.MaxX + 1000000.0 * Math.Sin(angle);

            List<Sample> points = this.project.GetSoundSourceFrames(x1, y1, x2_02, y2_02, ViewFlags2.OptionE, MainForm.Settings2.HighestLevelInterval);

            IList<ulong> intersected = this.viewModel.SelectedReceivers;

            List<Sample> selectedPoints = new List<Sample>();

            // A sample is kept when the store value of its tag equals a selected receiver id. The
            // result follows the order of the sampled points, not the order of the selection.
            foreach (Sample sample in points)
            {
                foreach (ulong id in intersected)
                {
                    if (id == (sample.Tag as AreaComparer).Store.Value)
                    {
                        selectedPoints.Add(sample);
                    }
                }
            }

            return selectedPoints;
        }

        private void OnApply()
        {
            // Settings are saved first, so the choices persist even if building the job or
            // resampling throws.
            SaveSettings();
            List<Sample> points = GetSelectedSamples();

            // The options hold the array, the sample positions as vectors, the first and last
            // cabinet, the strategy mapped to a system kind, the keep-tilt choice, and the highest
            // level interval multiplied by the step count for the same view option used when
            // sampling.
            PathResampler job = new PathResampler(new ResampleOptions(this.lineArray, points.ConvertAll(sample => new global::Geometry.Vector3(sample.Position.X, sample.Position.Y, sample.Position.Z)), this.viewModel.FirstCabinet, this.viewModel.LastCabinet, SystemKindMap.ToSystemKind(this.viewModel.Strategy), this.viewModel.KeepTilt, MainForm.Settings2.HighestLevelInterval * SpectrumExtensions.GetStepCount(ViewFlags2.OptionE)));

            // The wait cursor is not reset if Resample throws.
            Cursor.Current = Cursors.WaitCursor;
            job.Resample();
            Cursor.Current = Cursors.Default;

            this.viewModel.HideWindow();
        }

        private void SaveSettings()
        {
            this.settings.FirstBox = this.viewModel.FirstCabinet;
            this.settings.LastBox = this.viewModel.LastCabinet;

            // count all cabinets
            int speakerCount = 0;
            // Cabinets are counted with the same chain walk as GetSpeakerNames, so speakerCount -
            // 1 is the index of the last name shown in the view.
            foreach (ICandidate next in this.lineArray.Candidates)
            {
                ICandidate loopCopy = next;

                do
                {
                    speakerCount++;
                    loopCopy = loopCopy.Parent;
                }
                while (loopCopy != null);
            }

            // check if the selected cab is the last cab
            this.settings.IsActive = this.viewModel.LastCabinet == speakerCount - 1;

            this.settings.Strategy = this.viewModel.Strategy;

            // Only Fixed or Relative is ever stored here, so after one apply the None case in
            // ApplyTiltOption no longer applies for these settings.
            if (this.viewModel.KeepTilt)
            {
                this.settings.TiltMode = ArrayLayoutState.TiltOption.Fixed;
            }
            else
            {
                this.settings.TiltMode = ArrayLayoutState.TiltOption.Relative;
            }

            this.settings.StrategySectionExpanded = this.viewModel.StrategySectionExpanded;
            this.settings.TargetAreasSectionExpanded = this.viewModel.TargetAreasSectionExpanded;

            // A new list is stored, so later changes to the view's list do not alter the saved
            // selection.
            this.settings.SelectedAreas = new List<ulong>(this.viewModel.SelectedReceivers);
        }

        /// <summary>
        /// Receiver site wrapping an audience zone
        /// </summary>
        private class ReceiverSite : IReceiverSite
        {
            /// <summary>
            /// Reference to the audience zone.
            /// </summary>
            private readonly AudienceZone zone;

            /// <summary>
            /// Initializes a new instance of the <see cref="ReceiverSite"/> class.
            /// </summary>
            /// <param name="zone">The audience zone.</param>
            internal ReceiverSite(AudienceZone zone)
            {
                this.zone = zone;
            }

            /// <summary>
            /// Gets the name of the zone.
            /// </summary>
            public string Name
            {
                get
                {
                    return this.zone.Label;
                }
            }

            /// <summary>
            /// Gets the receivers of the zone.
            /// </summary>
            public IEnumerable<IReceiverEntry> Receivers
            {
                get
                {
                    // A new list of wrappers is built on each read, one per area of the zone
                    // geometry. The constructor reads it once per site through SelectMany.
                    List<IReceiverEntry> entries = new List<IReceiverEntry>();

                    foreach (AreaComparer receiver in this.zone.Geometry.Areas)
                    {
                        entries.Add(new ReceiverEntry(receiver));
                    }

                    return entries;
                }
            }

            /// <summary>
            /// Receiver entry wrapping a single receiver
            /// </summary>
            private class ReceiverEntry : IReceiverEntry
            {
                /// <summary>
                /// The wrapped receiver
                /// </summary>
                private readonly AreaComparer receiver;

                /// <summary>
                /// Initializes a new instance of the <see cref="ReceiverEntry"/> class.
                /// </summary>
                /// <param name="receiver">The receiver.</param>
                internal ReceiverEntry(AreaComparer receiver)
                {
                    this.receiver = receiver;
                }

                /// <summary>
                /// Gets the label of the receiver.
                /// </summary>
                public string Label
                {
                    get
                    {
                        return this.receiver.Label;
                    }
                }

                /// <summary>
                /// The id is the receiver's store value, the same value that SelectedAreas holds
                /// and that GetSelectedSamples compares against sample tags.
                /// </summary>
                public ulong Id
                {
                    get
                    {
                        return this.receiver.Store.Value;
                    }
                }
            }
        }
    }
}
