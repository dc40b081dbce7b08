/*
 * Keeps a single numeric setting described by a delay schema, with an enabled flag bound by the
 * schema's availability. Writes to Value are snapped to the schema's resolution and then clamped
 * between zero and Maximum. Changed fires with a flag only when the stored value or flag actually
 * changes.
 */
namespace DspConfiguration {
    using System;
    using BRASATRA.VirtualDSP.Schema;

    /// <summary>
    /// A control with a continuous value, described by a delay schema.
    /// </summary>
    public class ContinuousControl {
        private readonly DelaySchema definition;
        private bool enabled;
        private double currentValue;

        public ContinuousControl(DelaySchema definition){
            this.definition = definition;
            // Asking for true means AlwaysOn and Switchable start enabled, and NotAvailable starts
            // disabled.
            this.enabled = resolveEnabled(true, Definition.Availability);
            this.currentValue = 0d;
        }

        public bool Enabled {
            get { return enabled; }
            set {
                bool resolved = resolveEnabled(value, Definition.Availability);
                if (resolved != enabled){
                    enabled = resolved;
                    onChanged(ControlChange.EnabledChanged);
                }
            }
        }

        public double Value {
            get { return currentValue; }
            set {
                double newValue = value;
                // A resolution at or below double.Epsilon turns snapping off. For example, with
                // resolution 0.5, input 1.3 gives Round(2.6) = 3, so 1.5. Input 1.25 gives
                // Round(2.5) = 2 under Math.Round's default to-even rule, so 1.0.
                if (Definition.Resolution > double.Epsilon){
                    newValue = Math.Round(newValue / Definition.Resolution) * Definition.Resolution;
                }
                // Clamping comes after snapping, so a Maximum that is not a multiple of the
                // resolution is stored as is; with Maximum 1.2, a snapped 1.5 becomes 1.2.
                // Negative results become 0.
                newValue = Math.Max(0d, Math.Min(newValue, Definition.Maximum));
                if (newValue != currentValue){
                    currentValue = newValue;
                    onChanged(ControlChange.ValueChanged);
                }
            }
        }

        public DelaySchema Definition {
            get { return definition; }
        }

        public event Action<ControlChange> Changed;

        /// <summary>
        /// Switchable keeps the request, AlwaysOn gives true and NotAvailable gives false, whatever
        /// is asked for.
        /// </summary>
        private bool resolveEnabled(bool requested, BlockAvailability availability){
            switch (availability){
                case BlockAvailability.AlwaysOn:
                    return true;
                case BlockAvailability.NotAvailable:
                    return false;
                case BlockAvailability.Switchable:
                    return requested;
                default:
                    // Reached only for values outside the enum, such as a cast integer.
                    throw new Exception("Unknown availability: " + Definition.Availability);
            }
        }

        private void onChanged(ControlChange change){
            if (change == ControlChange.None){
                return;
            }
            Changed?.Invoke(change);
        }

        [Flags]
        public enum ControlChange {
            None = 0,
            ValueChanged = 1,
            EnabledChanged = 2,
        }
    }
}
