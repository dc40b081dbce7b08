using System.Collections.Generic;

namespace Licensing
{
    /// <summary>
    /// Repaints all registered items on initialization.
    /// </summary>
    [System.ComponentModel.Composition.Export]
    internal class ExtensionRunner : IInitializable
    {
        /// <summary>
        /// The items to repaint on initialization.
        /// </summary>
        private readonly IEnumerable<IRepaintable> items;

        /// <summary>
        /// Initializes a new instance of the <see cref="ExtensionRunner"/> class.
        /// </summary>
        /// <param name="items">
        /// The items to repaint.
        /// </param>
        public ExtensionRunner(IEnumerable<IRepaintable> items)
        {
            this.items = items;
        }

        /// <inheritdoc />
        public void Initialize()
        {
            // Repaints in enumeration order; an exception stops the remaining items.
            foreach (var item in this.items)
            {
                item.Repaint();
            }
        }
    }
}
