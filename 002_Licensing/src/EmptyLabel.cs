/*
 * A label whose text is always the empty string. It keeps TextChanged subscriptions with the same
 * compare-and-swap loop as the other labels, but nothing here raises the event, so stored handlers
 * are never called.
 */
using System;


namespace Licensing {

internal class EmptyLabel : IKeyedBinding, IDisposable {

    private System.Action<string> textChanged;



    public string Text {
        get { return ""; }
    }

    /// <summary>
    /// Add and remove retry until no other thread has changed the delegate between the read and the
    /// swap.
    /// </summary>
    public event System.Action<string> TextChanged {
        add {
            var handler = textChanged;
            System.Action<string> comparand;

            do {
                comparand = handler;
                var newValue = System.Delegate.Combine(comparand, value) as System.Action<string>;
                handler = System.Threading.Interlocked.CompareExchange(ref textChanged, newValue, comparand);
            }
            while (handler != comparand);
        }

        remove {
            var handler = textChanged;
            System.Action<string> comparand;

            do {
                comparand = handler;
                var newValue = System.Delegate.Remove(comparand, value) as System.Action<string>;
                handler = System.Threading.Interlocked.CompareExchange(ref textChanged, newValue, comparand);
            }
            while (handler != comparand);
        }
    }

    /// <summary>
    /// The label can not change. This method does nothing.
    /// </summary>
    public void Dispose() {
    }


}

}
