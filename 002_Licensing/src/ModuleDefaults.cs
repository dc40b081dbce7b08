/*
 * Supplies fixed count-range values: Priority 1 and Offset 0.
 */
using System.ComponentModel.Composition;

namespace Licensing
{

    /// <inheritdoc />
    [Export]
    internal class ModuleDefaults : ICountRange
    {
        private readonly int priority;
        private readonly int offset;

        /// <inheritdoc />
        public ModuleDefaults()
        {
            // Both values are set once here and never change.
            priority = 1;
            offset = 0;
        }

        /// <inheritdoc />
        public int Priority => priority;
        /// <inheritdoc />
        public int Offset => offset;
    }
}
