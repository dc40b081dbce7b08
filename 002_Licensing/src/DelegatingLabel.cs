/*
 * Builds a text binding from three delegates: one reads the current text, one attaches a handler
 * to the source's change notification, and one detaches it. The constructor attaches OnChanged at
 * once, so the source holds this object from construction until Dispose detaches it. Each
 * notification reads the text again and raises TextChanged with it.
 */
using System;


namespace Licensing {

internal class DelegatingLabel : IKeyedBinding, IDisposable {

    private readonly Func<string>    getText;
    private readonly Action<Action<string>>  unsubscribeFromChanges;

    private Action<string>    textChanged;


    public DelegatingLabel(Func<string> getText, Action<Action<string>> subscribeToChanges, Action<Action<string>> unsubscribeFromChanges) {
        if (getText == null) {
            throw new ArgumentNullException("getText");
        }
        if (subscribeToChanges == null) {
            throw new ArgumentNullException("subscribeToChanges");
        }
        if (unsubscribeFromChanges == null) {
            throw new ArgumentNullException("unsubscribeFromChanges");
        }
        this.getText = getText;
        this.unsubscribeFromChanges = unsubscribeFromChanges;
        // Subscribing last means all three checks have passed and both fields are set before any
        // notification can arrive.
        subscribeToChanges(OnChanged);
    }

    /// <summary>
    /// The text passed in by the source is ignored. Text is read again through getText, so handlers
    /// get the same value a caller would read.
    /// </summary>
    private void OnChanged(string text) {
        EventRunner.EventRaiser.Raise(textChanged, Text);
    }

    // (get) Text
    public string  Text {
        get { return getText(); }
    }


    public event System.Action<string>  TextChanged {
        add {
            var handler = textChanged;
            System.Action<string> comparand;

            // The combined delegate is stored only if the field still holds the value it was built
            // from. Otherwise CompareExchange returns the newer value and the loop retries with
            // it.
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




    public void Dispose() {
        // A new delegate for the same method and instance compares equal to the one given in the
        // constructor, so it can be matched for removal.
        unsubscribeFromChanges(OnChanged);
    }

}



}
