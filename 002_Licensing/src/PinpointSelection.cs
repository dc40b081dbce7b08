/*
 * Exposes the pinpoints of a sound source's track as the selection for line-array suspension. The
 * list is built from the track's direction, channel, name, level and label when the object is
 * made. It is rebuilt on every Changed3 notice, replacing the stored list and raising
 * SelectedPinpointsChanged only when its count or any Id or Label differs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BRASATRA.Plugin.LineArraySuspension;

namespace Licensing
{
    /// <inheritdoc />
    internal class PinpointSelection : ILineArraySuspension
    {
        private readonly IEditableSoundSource soundSource;
        private List<Pinpoint> selectedPinpoints;

        /// <inheritdoc />
        public PinpointSelection(IEditableSoundSource soundSource)
        {
            s4ut.ArgumentGuard.ThrowIfNullNamed(soundSource, "soundSource");
            this.soundSource = soundSource;
            // The first list is built before subscribing, so HasChanged always has a list to
            // compare against.
            selectedPinpoints = CreatePinpoints();
            this.soundSource.Changed3 += OnSoundSourceChanged;
        }

        /// <inheritdoc />
        public IEnumerable<Pinpoint> SelectedPinpoints => selectedPinpoints;

        /// <inheritdoc />
        public event Action SelectedPinpointsChanged;

        private List<Pinpoint> CreatePinpoints()
        {
            var pinpoints = new List<Pinpoint>();
            // Any mode other than None exposes the first pinpoint; only Dual adds the second, so
            // the list holds zero, one or two entries.
            if (soundSource.Track.Direction != Direction.None)
            {
                pinpoints.Add(new Pinpoint(soundSource.Track.Channel, soundSource.Track.Name));
            }
            if (soundSource.Track.Direction == Direction.Dual)
            {
                pinpoints.Add(new Pinpoint(soundSource.Track.Level, soundSource.Track.Label));
            }
            return pinpoints;
        }

        private void OnSoundSourceChanged(object sender, ProjectChangeNotice notice)
        {
            var pinpoints = CreatePinpoints();
            if (HasChanged(pinpoints))
            {
                selectedPinpoints = pinpoints;
                s4co.EventRaiser.Raise(SelectedPinpointsChanged);
            }
        }

        private bool HasChanged(IReadOnlyList<Pinpoint> newPinpoints)
        {
            if (selectedPinpoints.Count != newPinpoints.Count)
            {
                return true;
            }
            // Pinpoints are compared by position: the same two pinpoints in swapped order count as
            // a change.
            return selectedPinpoints.Where((pinpoint, index) => AreDifferent(pinpoint, newPinpoints[index])).Any();
        }

        private static bool AreDifferent(Pinpoint first, Pinpoint second)
        {
            // Only Id and Label are compared; other Pinpoint members do not trigger a change.
            return first.Id != second.Id || first.Label != second.Label;
        }
    }
}
