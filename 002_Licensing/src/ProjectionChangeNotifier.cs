/*
 * Exposes three numbers as Left, Top and Angle and raises a single Changed event when any of their
 * sources reports a change. Left is motion's ScaleX, Top is the counter's Count, and Angle is the
 * minimum X of the provider's bounds. The three subscriptions are made in the constructor. No
 * value is cached: readers fetch the current value from its source on each get, typically after
 * Changed fires. The class is exported for composition.
 */
using System;
using System.ComponentModel.Composition;

namespace Licensing {
    [Export] class ProjectionChangeNotifier : IMetricsSource {
        private readonly IMotionInput motion;
        private readonly ICounter counter;
        private readonly IBoundsProvider boundsProvider;
        private Action changed;

        /// <summary>
        /// Lock-free subscribe and unsubscribe: the compare-exchange retries whenever another
        /// thread changed the handler list between the read and the swap.
        /// </summary>
        public event Action Changed {
            add {
                var current = this.changed;
                while (true) {
                    var previous = current;
                    var combined = (Action)Delegate.Combine(previous,value);
                    current = System.Threading.Interlocked.CompareExchange<Action>(ref this.changed,combined,previous);
                    if (current == previous) {
                        break;
                    }
                }
            }
            remove {
                var current = this.changed;
                while (true) {
                    var previous = current;
                    var combined = (Action)Delegate.Remove(previous,value);
                    current = System.Threading.Interlocked.CompareExchange<Action>(ref this.changed,combined,previous);
                    if (current == previous) {
                        break;
                    }
                }
            }
        }

        public ProjectionChangeNotifier(IMotionInput motion, ICounter counter, IBoundsProvider boundsProvider) {
            this.motion = motion;
            this.counter = counter;
            this.boundsProvider = boundsProvider;
            this.counter.CountChanged += this.OnChanged;
            this.motion.ScaleXChanged += this.OnChanged;
            // This handler is attached to the Bounds object returned at construction time, while
            // Angle reads boundsProvider.Bounds again on each call.
            this.boundsProvider.Bounds.Changed += this.OnChanged;
        }

        private void OnChanged() {
            var handler = this.changed;
            if (handler != null) {
                handler();
            }
        }

        public double Left {
            get {
                return this.motion.ScaleX;
            }
        }

        public double Top {
            get {
                return this.counter.Count;
            }
        }

        /// <summary>
        /// Returns the lower X of the bounds, the shown section's left edge, under the name Angle.
        /// </summary>
        public double Angle {
            get {
                return this.boundsProvider.Bounds.Min.X;
            }
        }
    }
}
