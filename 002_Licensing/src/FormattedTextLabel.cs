/*
 * Labels an executable node with a formatted string built from its Priority. Text is computed from
 * the current Priority on each read. The label attaches to no event of the node, so TextChanged is
 * never raised, and a reader must read Text again to see a new priority.
 */
using BRASATRA.Focus;
using BRASATRA.Focus.Model;
using System;


namespace Licensing {

internal class  FormattedTextLabel : IKeyedBinding, IDisposable {

    private readonly IExecutableNode node;


    private System.Action<string> textChanged;


    public FormattedTextLabel(IExecutableNode node) {
        this.node = node;
    }



    public string Text {
        get {
            // Priority is the only format argument, and the format string comes from the Strings
            // resources.
            return string.Format(BRASATRA.Focus.Strings.DefaultNameReceiverX, node.Priority);
        }
    }

    public event Action<string> TextChanged {
        add {
            var handler = textChanged;
            Action<string> comparand;

            // On contention CompareExchange returns the newer delegate, and the combination is
            // rebuilt from it until the swap succeeds.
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


    /// <summary>
    /// The label can not change. This method does nothing.
    /// </summary>
    public void Dispose() {
    }

}

}
