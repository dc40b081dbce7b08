/*
 * Groups the FIR filters of a FIR block schema under one enabled flag bound by the block's
 * availability. Each member filter starts at its own schema's StrongestSampleRate and keeps its
 * own Changed event. This class reports only its own Enabled changes.
 */
namespace DspConfiguration {
    using System;
    using System.Collections.Generic;
    using BRASATRA.VirtualDSP.Schema;

    /// <summary>
    /// A set of FIR filters built from a FIR block schema.
    /// </summary>
    public class MultiFirFilter {
        private readonly List<FirFilter> firs;
        private readonly FirBlockSchema schema;
        private bool enabled;

        public MultiFirFilter(FirBlockSchema schema){
            this.schema = schema;
            this.enabled = resolveEnabled(true, Schema.Availability);
            this.firs = new List<FirFilter>();
            // The order follows the block schema's HashSet enumeration, which is not guaranteed to
            // match the order in which the schemas were supplied.
            foreach (FirSchema firSchema in schema.GetFirs()){
                firs.Add(new FirFilter(firSchema, firSchema.StrongestSampleRate()));
            }
        }

        public bool Enabled {
            get { return enabled; }
            set {
                bool resolved = resolveEnabled(value, Schema.Availability);
                // A request that the availability overrides, such as false on AlwaysOn, raises no
                // event.
                if (resolved != enabled){
                    enabled = resolved;
                    onChanged(MultiFirChange.Changed);
                }
            }
        }

        public IEnumerable<FirFilter> Firs {
            get { return firs; }
        }

        public FirBlockSchema Schema {
            get { return schema; }
        }

        public event Action<MultiFirChange> Changed;

        private bool resolveEnabled(bool requested, BlockAvailability availability){
            switch (availability){
                case BlockAvailability.AlwaysOn:
                    return true;
                case BlockAvailability.NotAvailable:
                    return false;
                case BlockAvailability.Switchable:
                    return requested;
                default:
                    throw new Exception("Unknown availability: " + Schema.Availability);
            }
        }

        private void onChanged(MultiFirChange change){
            if (change == MultiFirChange.None){
                return;
            }
            Changed?.Invoke(change);
        }

        [Flags]
        public enum MultiFirChange {
            None = 0,
            Changed = 1,
        }
    }
}
