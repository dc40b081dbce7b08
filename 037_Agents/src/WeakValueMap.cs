using System;
using System.Collections.Generic;
using Shared;

namespace Agents {
    /// <summary>
    /// Key -> value association which holds the values as weak links only.
    /// </summary>
    /// <typeparam name="TKey">Key type</typeparam>
    /// <typeparam name="TValue">Value type</typeparam>
    public class WeakValueMap<TKey, TValue> : IValueStore<TKey, TValue> where TValue : class {
        private readonly Dictionary<TKey, WeakReference> entries = new();

        /// <summary>
        /// Stores the value for the key as a weak link.
        /// </summary>
        public void Store(TKey key, TValue value) {
            // Storing again under a key replaces the old weak link.
            entries[key] = new WeakReference(value);
            PurgeIfDue();
        }

        private void PurgeIfDue() {
            var count = entries.Count;
            // Purges when the count reaches 1, 2, 4, 8 and so on, which keeps the total purge work
            // roughly in line with the number of stores.
            if ((count & count - 1) == 0) {
                Purge();
            }
        }

        private void Purge() {
            var list = new List<TKey>();
            foreach (var keyValuePair in entries) {
                // A dead link keeps its key until the next purge; Fetch still reports it as
                // missing in the meantime.
                if (!keyValuePair.Value.IsAlive) {
                    list.Add(keyValuePair.Key);
                }
            }

            foreach (var key in list) {
                entries.Remove(key);
            }
        }

        /// <summary>
        /// Queries the value stored for the key.
        /// </summary>
        /// <returns>Value object or null</returns>
        public OperationResult<TValue> Fetch(TKey key) {
            TValue value;
            value = default;
            if (!entries.TryGetValue(key, out var reference)) {
                return new OperationResult<TValue>(default);
            }

            if (!TryGetTarget(ref value, reference)) {
                return new OperationResult<TValue>(default);
            }

            return new OperationResult<TValue>(value);
        }

        private static bool TryGetTarget(ref TValue value, WeakReference reference) {
            var target = reference.Target;
            if (target == null) {
                return false;
            }

            value = (TValue)target;
            return true;
        }

        /// <summary>
        /// Removes all stored values.
        /// </summary>
        public void Discard() {
            entries.Clear();
        }
    }
}
