/*
 * Holds one FIR's sample rate and tap count as a FirSize, checked against the limits its schema
 * gives for the current rate, plus an enabled flag bound by the schema's availability. The limits
 * are fetched again whenever the rate changes, and every later tap-count check uses them. Each
 * accepted change raises Changed with bit flags that name what moved. ChannelBlock drives the rate
 * through the internal SampleRate setter.
 */
namespace DspConfiguration {
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using BRASATRA.VirtualDSP.Schema;
    using s4si;

    /// <summary>
    /// A FIR filter whose sample rate and tap count are checked against the limits of its schema.
    /// </summary>
    public class FirFilter {
        private readonly FirSchema schema;
        private bool enabled;
        private FirSize fir;
        /// <summary>
        /// Limits for the current rate. A tap count is valid when any of them allows it.
        /// </summary>
        private IEnumerable<FirLimit> limits;

        public FirFilter(FirSchema schema, SampleRate sampleRate){
            this.schema = schema;
            this.enabled = resolveEnabled(true, this.schema.Availability);
            this.limits = this.schema.LimitsAt(sampleRate);
            // Starts at the largest tap count of the first limit. LINQ First throws if the schema
            // has no limits at this rate.
            int tapCount = limits.First().LargestTapCount();
            this.fir = new FirSize(sampleRate, tapCount);
        }

        public FirSchema Schema {
            get { return schema; }
        }

        internal SampleRate SampleRate {
            get { return fir.SampleRate; }
            set {
                // Rates within 1e-06 of each other count as equal, so setting the same rate again
                // raises no event.
                if (SampleRate.Distance(value, fir.SampleRate) < 1e-06){
                    return;
                }
                limits = schema.LimitsAt(value);
                if (limits.Count() == 0){
                    throw new Exception("Invalid sample rate set to fir.");
                }
                // A tap count that is still allowed at the new rate is kept. Otherwise it resets
                // to the first limit's largest count, and the event carries 1|2|4 = 7 instead of
                // 2|4 = 6.
                if (!isValidTapCount(fir.TapCount)){
                    int tapCount = limits.First().LargestTapCount();
                    fir = new FirSize(value, tapCount);
                    onChanged(FirChange.TapsChanged | FirChange.RateChanged | FirChange.FirChanged);
                    return;
                }
                fir = new FirSize(value, fir.TapCount);
                onChanged(FirChange.RateChanged | FirChange.FirChanged);
            }
        }

        public int TapCount {
            get { return fir.TapCount; }
            set {
                // The same value is a no-op. A new value must be allowed by a current limit, or
                // this throws before anything changes.
                if (fir.TapCount != value){
                    if (!isValidTapCount(value)){
                        throw new Exception("Tried to set invalid tap count.");
                    }
                    fir = fir.WithTapCount(value);
                    onChanged(FirChange.TapsChanged | FirChange.FirChanged);
                }
            }
        }

        public bool Enabled {
            get { return enabled; }
            set {
                bool resolved = resolveEnabled(value, schema.Availability);
                if (resolved != enabled){
                    enabled = resolved;
                    onChanged(FirChange.EnabledChanged);
                }
            }
        }

        public FirSize Fir {
            get { return fir; }
            set {
                // The replacement must keep the current rate within 1e-06, so rate changes go
                // through SampleRate instead.
                if (SampleRate.Distance(fir.SampleRate, value.SampleRate) > 1e-06){
                    throw new Exception("IR set with invalid sample rate");
                }
                if (!isValidTapCount(value.TapCount)){
                    throw new Exception("Tried to set FIR with invalid tap count.");
                }
                // FirChanged (4) fires even when the new FirSize matches the old one. TapsChanged
                // is added, giving 5, only when the count differs.
                bool tapsChanged = fir.TapCount != value.TapCount;
                fir = value;
                if (tapsChanged){
                    onChanged(FirChange.TapsChanged | FirChange.FirChanged);
                    return;
                }
                onChanged(FirChange.FirChanged);
            }
        }

        public event Action<FirChange> Changed;

        private bool resolveEnabled(bool requested, BlockAvailability availability){
            switch (availability){
                case BlockAvailability.AlwaysOn:
                    return true;
                case BlockAvailability.NotAvailable:
                    return false;
                case BlockAvailability.Switchable:
                    return requested;
                default:
                    throw new Exception("Unknown availability: " + schema.Availability);
            }
        }

        private bool isValidTapCount(int tapCount){
            bool valid = false;
            // Empty limits leave valid false, so every count is rejected.
            foreach (FirLimit limit in limits){
                valid |= limit.Allows(tapCount);
            }
            return valid;
        }

        private void onChanged(FirChange change){
            if (change == FirChange.None){
                return;
            }
            Changed?.Invoke(change);
        }

        [Flags]
        public enum FirChange {
            None = 0,
            TapsChanged = 1,
            RateChanged = 2,
            FirChanged = 4,
            EnabledChanged = 8,
        }
    }
}
