/*
 * Holds one object and raises ValueChanged with the new value whenever it changes. Assign replaces
 * the value, Accept releases it only when called with the object currently held, and Clear drops
 * whatever is held. Values are compared with the object == operator, so by reference, and each
 * change is passed to EventRaiser.Raise after the field is updated.
 */
using System;
using S4.Core;

namespace Licensing
{
    /// <summary>
    /// Holds a single value and notifies about changes of it.
    /// </summary>
    internal class ObservableValue : IValueHolder3
    {
        /// <summary>
        /// The held value.
        /// </summary>
        private object current;

        /// <summary>
        /// Delegate backing event <see cref="ValueChanged"/>.
        /// </summary>
        private Action<object> valueChanged;

        public object Value
        {
            get
            {
                return current;
            }
        }

        public void Assign(object sender)
        {
            // Assigning the instance already held raises nothing; a different instance replaces it
            // and raises, even if the two are equal by value.
            if (current == sender)
            {
                return;
            }

            current = sender;
            EventRaiser.Raise(valueChanged, current);           
        }

        public void Accept(object sender)
        {
            // Only the current holder can release the value, and any other object leaves it
            // untouched. When both are null the method goes on and raises ValueChanged with null.
            if (current != sender)
            {
                return;
            }

            current = null;
            EventRaiser.Raise(valueChanged, current);
        }

        public void Clear()
        {
            // Raises only when a value was actually held, so repeated Clear calls notify once.
            if (current == null)
            {
                return;
            }

            current = null;
            EventRaiser.Raise(valueChanged, current);
        }

        public event Action<object> ValueChanged
        {
            add
            {
                var handler = valueChanged;
                Action<object> assumed;
                // Lock-free subscribe: combine with a snapshot and publish it only if no other
                // thread replaced the delegate in between; otherwise retry with the delegate
                // CompareExchange returned.
                do
                {
                    assumed = handler;
                    var newHandler = (Action<object>)Delegate.Combine(assumed, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref valueChanged, newHandler, assumed);
                }
                while (handler != assumed);
            }

            remove
            {
                // Same retry loop as add, so a concurrent add is never lost by a remove.
                var handler = valueChanged;
                Action<object> assumed;
                do
                {
                    assumed = handler;
                    var newHandler = (Action<object>)Delegate.Remove(assumed, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref valueChanged, newHandler, assumed);
                }
                while (handler != assumed);
            }
        }
    }
}
