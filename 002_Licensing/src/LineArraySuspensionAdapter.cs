/*
 * Exposes the suspension pinpoints of a sound source's track to a plugin and reports when they
 * change. The constructor builds the first list from the track's direction, then subscribes to
 * Changed3. Each notification rebuilds the list, but the stored list is replaced and
 * SelectedPinpointsChanged raised only when the count or any entry's Id or Label differs at the
 * same position.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BRASATRA.Plugin.LineArraySuspension;

namespace Licensing
{
    internal class LineArraySuspensionAdapter : ILineArraySuspension
    {
        private readonly IEditableSoundSource soundSource;
        /// <summary>
        /// Replaced as a whole on change and not altered afterwards; the public property returns
        /// this list.
        /// </summary>
        private List<Pinpoint> selectedPinpoints;

        public LineArraySuspensionAdapter(
            IEditableSoundSource soundSource
        )
        {
            Validation.ArgumentGuard.
                ThrowIfNullNamed(
                    soundSource,

                    "soundSource"
                );

            this.soundSource = soundSource;
            // The list is built before the handler is attached, so the first notification is
            // compared against the state at construction.
            selectedPinpoints = this.CollectPinpoints();

            this.soundSource.Changed3 +=
                this.OnSoundSourceChanged;
        }

        public IEnumerable<Pinpoint> SelectedPinpoints => selectedPinpoints;

        public event Action SelectedPinpointsChanged;

        private List<Pinpoint> CollectPinpoints()
        {
            List<Pinpoint> pinpoints = new List<Pinpoint>();
            // Both suspension modes produce the first pinpoint. The Dual mode adds a second one,
            // so the list holds zero, one or two entries.
            if (this.HasSuspensionMode(Direction.Single) || this.HasSuspensionMode(Direction.Dual)
            )
            {
                pinpoints.Add(
                    new Pinpoint(
                        soundSource.Track.Channel,
                        soundSource.Track.Name
                    )
                );
            }

            // Dual adds a second pinpoint from Level and Label after the first one from Channel
            // and Name, giving two entries in that order.
            if (this.HasSuspensionMode(Direction.Dual))
            {
                pinpoints.Add(
                    new Pinpoint(
                        soundSource.Track.Level,
                        soundSource.Track.Label
                    )
                );
            }

            return pinpoints;
        }

        private bool HasSuspensionMode(Direction suspensionMode)
        {
            // Any direction other than Single or Dual matches neither check, which leaves the list
            // empty.
            return soundSource.Track.Direction == suspensionMode;
        }

        private void OnSoundSourceChanged(object sender, ProjectChangeNotice notice)
        {
            List<Pinpoint> pinpoints = this.CollectPinpoints();
            // Skips notifications that leave the pinpoints as they were. For example, a Single
            // track that keeps its channel and name raises no event.
            if (this.HasChanged(pinpoints))
            {
                selectedPinpoints = pinpoints;
                EventRunner.EventRaiser.Raise(SelectedPinpointsChanged);
            }
        }

        private bool HasChanged(IReadOnlyList<Pinpoint> other)
        {
            // A count change, for example from Single (one entry) to Dual (two), counts as
            // different without comparing entries.
            if (selectedPinpoints.Count != other.Count)
            {
                return true;
            }

            // Counts are equal at this point, so other[i] is always in range while entries are
            // paired by index.
            return selectedPinpoints.Where((pinpoint, i) => IsDifferent(pinpoint, other[i])).Any();
        }

        private static bool IsDifferent(Pinpoint first, Pinpoint second)
        {
            // Pinpoints are compared only by Id and Label.
            return first.Id != second.Id ||
                   first.Label != second.Label;
        }
    }
}
