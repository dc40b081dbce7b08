/*
 * Labels a preset source with its Label property and refreshes on the source's parameterless
 * Opened event. The constructor subscribes OnOpened and Dispose removes it, so the source
 * references the label until it is disposed.
 */
using System;


namespace Licensing {

internal class ParameterlessEventLabel : IKeyedBinding, IDisposable {

    private readonly IPresetSource source;

    private System.Action<string> textChanged;



    public ParameterlessEventLabel(IPresetSource presetSource) {
        source = presetSource;
        source.Opened += OnOpened;
    }


    private void OnOpened() {
        // Opened carries no value, so the current Label is read here and handed to the TextChanged
        // handlers.
        EventRunner.EventRaiser.Raise(textChanged, Text);
    }


    public string Text {
        get {
            return source.Label;
        }
    }

    public event Action<string> TextChanged {
        add {
            var handler = textChanged;
            Action<string> comparand;

            // On contention CompareExchange returns the newer delegate, and the combination is
            // rebuilt from it.
            do {
                comparand = handler;
                var newValue = System.Delegate.Combine(comparand, value) as Action<string>;
                handler = System.Threading.Interlocked.CompareExchange(ref textChanged, newValue, comparand);
            }
            while (handler != comparand);
        }

        remove {
            var handler = textChanged;
            Action<string> comparand;

            do {
                comparand = handler;
                var newValue = System.Delegate.Remove(comparand, value) as Action<string>;
                handler = System.Threading.Interlocked.CompareExchange(ref textChanged, newValue, comparand);
            }
            while (handler != comparand);
        }
    }
    public void Dispose() {
        source.Opened -= OnOpened;
    }

}

}
