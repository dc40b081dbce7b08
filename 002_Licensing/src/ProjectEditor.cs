namespace Licensing
{
    using System.Collections.Generic;

    /// <summary>
    /// Writes a snapshot's parts into a line array; box lists are applied up to the shorter
    /// of the two arrays.
    /// </summary>
    internal class ProjectEditor : ISnapshotWriter
    {
        private readonly IEditableSoundSource target;

        public ProjectEditor(IEditableSoundSource target)
        {
            this.target = target;
        }

        public double OriginX { set { target.End.X = value; } }

        public double OriginY { set { target.End.Y = value; } }

        public double OriginZ { set { target.End.Z = value; } }

        public double Horizontal { set { target.Start.Horizontal.Degrees = value; } }

        public double Tilt { set { target.Start.Vertical.Degrees = value; } }

        public ScaleLimits HeightLimits { set { value.CopyTo(target.Layer); } }

        public IList<double> SplayAngles
        {
            set
            {
                for (int i = 0; i < value.Count && i < target.Track.Segments.Count; i++)
                {
                    target.Track.Segments[i].Shift(value[i]);
                }
            }
        }

        public IList<SpeakerElement> Filters
        {
            set
            {
                for (int i = 0; i < value.Count && i < target.Track.Items.Count; i++)
                {
                    target.Track.Items[i].Name = value[i].Name;
                    target.Track.Items[i].Path = new List<string>(value[i].Path);
                }
            }
        }

        public ISettingsSource2 Layout { set { target.ChangeRange(value.Settings, value.Rows, value.Columns); } }

        /// <summary>
        /// The frame and boxes are looked up by name in the target's own system, as
        /// LinearArrayModel.Load does.
        /// </summary>
        public void AssignBoxes(IPatchSegment frame, int count, IList<IPatchItem> boxes)
        {
            target.Track.Current = target.Track.Mode.Inputs[frame.Name];
            target.Track.Index = count;
            for (int i = 0; i < boxes.Count && i < target.Track.Index; i++)
            {
                target.Track.Contains(i, target.Track.Mode.Outputs[boxes[i].Name]);
            }
        }

        /// <summary>
        /// Unlocked while the gains are set, as LinearArrayModel.Load does, so the gain group does
        /// not hold them back.
        /// </summary>
        public void ApplyGains(IList<double> gains, bool grouped, int groupSize)
        {
            target.Track.IsLocked = false;
            for (int i = 0; i < gains.Count && i < target.Track.Items.Count; i++)
            {
                target.Track.Items[i].Level = gains[i];
            }

            target.Track.IsLocked = grouped;
            target.Track.Count = groupSize;
        }

        /// <summary>
        /// Loads the whole saved network of the source, as a source copy does.
        /// </summary>
        public void ReplaceSettings(SoundSourceNetworkModel settings)
        {
            var packed = new s4lo.BinaryStore();
            settings.Save(packed, "Network", new s4lo.SaveState());
            target.Session.Load(packed, "Network", new s4lo.LoadState());
        }

        public void CopySettings(SoundSourceNetworkModel settings)
        {
            target.Session.Apply(settings);
        }

        public void SetSelection(eaba.Preset selection)
        {
            target.Insert(selection);
        }
    }
}
