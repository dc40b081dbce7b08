/*
 * Publishes, in degrees, the AngleToNextElement of every element of a line array except the last.
 * Construction subscribes Update to the array's ElementsChanged and runs it once. Update unhooks
 * from the elements it held before, reloads the list, then reads each angle while hooking that
 * element's AngleChanged back to Update, and raises ValuesChanged. Any element or array change
 * therefore rebuilds the whole list.
 */
using BRASATRA.Plugin.LineArrayMechanics;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;

namespace Geometry
{
    internal class ElementAngleTracker : IValueSource
    {
        private readonly ILineArrayMechanics lineArray;

        /// <summary>
        /// Elements currently hooked to AngleChanged; Unsubscribe relies on this still holding the
        /// previous set when Update runs.
        /// </summary>
        private List<IElement> elements = new List<IElement>();

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private IEnumerable<double> values;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private Action valuesChanged;

        public IEnumerable<double> Values
        {
            get
            {
                return this.values;
            }
            private set
            {
                this.values = value;
            }
        }

        public event Action ValuesChanged
        {
            // Lock-free add: if another thread replaced the delegate between the read and the
            // exchange, CompareExchange returns that newer value and the loop retries with it.
            add
            {
                Action action = this.valuesChanged;
                Action action2;
                do
                {
                    action2 = action;
                    Action value2 = (Action)Delegate.Combine(action2, value);
                    action = Interlocked.CompareExchange<Action>(ref this.valuesChanged, value2, action2);
                }
                while (action != action2);
            }
            remove
            {
                Action action = this.valuesChanged;
                Action action2;
                do
                {
                    action2 = action;
                    Action value2 = (Action)Delegate.Remove(action2, value);
                    action = Interlocked.CompareExchange<Action>(ref this.valuesChanged, value2, action2);
                }
                while (action != action2);
            }
        }

        public ElementAngleTracker(ILineArrayMechanics mechanics)
        {
            this.lineArray = mechanics;
            this.lineArray.ElementsChanged += this.Update;
            this.Update();
            return;
        }

        private void Update()
        {
            // Unhooking before reloading keeps an element that stays in the array from collecting
            // a second handler and triggering Update twice per change.
            this.Unsubscribe();
            this.LoadElements();
            this.CollectAngles();
            // Raised on every Update, even when no angle differs from before.
            DelegateExtensions.InvokeIfSetNoArgs(this.valuesChanged);
        }

        private void CollectAngles()
        {
            List<double> angles = new List<double>();
            foreach (IElement element in this.elements)
            {
                // Radians to degrees, e.g. 0.0873 rad gives about 5.0.
                angles.Add(element.AngleToNextElement.Value * 180.0 / Math.PI);
                element.AngleChanged += this.Update;
            }
            this.Values = angles;
        }

        private void LoadElements()
        {
            this.elements = (from x in this.lineArray.Elements
                             select x).ToList<IElement>();
            if (this.elements.Count > 0)
            {
                // Drops the last element, so four elements yield three angles; an empty array
                // yields an empty list.
                this.elements.RemoveAt(this.elements.Count - 1);
            }
        }

        private void Unsubscribe()
        {
            foreach (IElement element in this.elements)
            {
                element.AngleChanged -= this.Update;
            }
        }
    }
}
