using System.Threading;

namespace S4.Core
{
    /// <summary>
    /// Identity of one object for the life of the process: every instance gets the next number, so
    /// stores can tell whether two references are the same object (002, 016, 018, 050; 016, 018
    /// and 050 call it Identifier).
    /// </summary>
    public class ObjectId
    {
        private static long lastValue;

        private readonly ulong value = (ulong)Interlocked.Increment(ref lastValue);

        /// <summary>
        /// The number of this identity; no two instances share it.
        /// </summary>
        public ulong Value => value;

        /// <summary>
        /// The number as text: the key under which stores and plugin registries find the object.
        /// </summary>
        public override string ToString() => value.ToString();
    }
}
