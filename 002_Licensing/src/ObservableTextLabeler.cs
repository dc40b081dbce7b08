/*
 * Labels editable items by name. The nested label subscribes to the item's NameChanged event when
 * it is created and unsubscribes in Dispose, so the item keeps the label reachable until it is
 * disposed. Each name change raises TextChanged with the label's current Text. Subscriptions to
 * TextChanged are kept with a lock-free compare-and-swap loop.
 */
using System.Collections.Generic;


namespace  Licensing {

internal class ObservableTextLabeler : LabelerBase<IEditableItem> {


    protected override IKeyedBinding Label(IEditableItem item) {
        // This check covers calls that reach the typed overload without going through
        // Label(object), which already rejects null.
        if (item == null) {
            throw new System.ArgumentNullException("anInstance");
        }
        return new ObservableTextLabel(item);
    }


    private class ObservableTextLabel : IKeyedBinding, System.IDisposable {
        readonly          IEditableItem  source;

        private System.Action<string>        textChanged;

        public ObservableTextLabel(IEditableItem item) {
            source = item;
            source.NameChanged += OnNameChanged;
        }


        /// <summary>
        /// Read from the item on every access and never cached.
        /// </summary>
        public string Text => source.Name;

        public event System.Action<string> TextChanged {
            add {
                var handler = textChanged;
                System.Action<string> comparand;

                // Retries until the field still holds the delegate the combination was built from,
                // so concurrent adds are not lost.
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
            source.NameChanged -= OnNameChanged;
        }


        private void OnNameChanged(string name) {
            // Reads the field once into a local for both the null test and the call, so a
            // concurrent removal cannot leave a null delegate to invoke.
            var handler = textChanged;
            if(handler == null) { return; }
            // The name argument is ignored, and Text reads source.Name again.
            handler(Text);
        }

    }


}

}
