using System;
using System.Collections.Generic;
using System.Linq;
using Shared;

namespace Agents {
    /// <summary>
    /// Consumer object -> product object association which keeps neither side alive.
    /// The consumer is some object which just stores the key to the 
    /// product object, the product is stored within the association table as a weak link.
    /// </summary>
    /// <typeparam name="TConsumer">Consumer type</typeparam>
    /// <typeparam name="TProduct">Product type</typeparam>
    public class WeakPairMap<TConsumer, TProduct> : IKeyedStore<TConsumer, TProduct> where TConsumer : class where TProduct : class {
        /// <summary>
        /// Consumers are grouped by hash code; entries in a bucket are told apart by Equals on the
        /// live consumer.
        /// </summary>
        private readonly Dictionary<int, HashSet<KeyValuePair<WeakReference, WeakReference>>> buckets = new();

        private int putsSincePurge;

        /// <summary>
        /// Adds an association. When the consumer gets disposed by the GC, 
        /// the product goes to the garbage collector together with the link object.
        /// </summary>
        /// <param name="consumer">Consumer object to make the association for</param>
        /// <param name="product">Product to link to the consumer</param>
        public void Put(TConsumer consumer, TProduct product) {
            var hashCode = consumer.GetHashCode();

            if (!buckets.ContainsKey(hashCode)) {
                buckets[hashCode] = new HashSet<KeyValuePair<WeakReference, WeakReference>>();
            }
            // Entries are new WeakReference pairs, and WeakReference compares by reference, so
            // any earlier entry for the same consumer is removed before the new one is added.
            buckets[hashCode].RemoveWhere(pair => consumer.Equals(pair.Key.Target));
            buckets[hashCode].Add(
                new KeyValuePair<WeakReference, WeakReference>(new WeakReference(consumer), new WeakReference(product)));
            PurgeIfDue();
        }

        private void PurgeIfDue() {
            // Purges once there have been as many Puts since the last purge as there are buckets,
            // so purges grow rarer as the map fills and still run when Puts only renew entries.
            if (++putsSincePurge >= buckets.Count) {
                putsSincePurge = 0;
                Purge();
            }
        }

        private void Purge() {
            var list = new List<int>();
            foreach (var keyValuePair in buckets)
            {
                RemoveDead(keyValuePair.Value);
                if (!keyValuePair.Value.Any())
                {
                    list.Add(keyValuePair.Key);
                }
            }

            foreach (var key in list) {
                buckets.Remove(key);
            }
        }

        private static void RemoveDead(HashSet<KeyValuePair<WeakReference, WeakReference>> pairs) {
            pairs.ExceptWith(CollectDead(pairs));
        }

        private static HashSet<KeyValuePair<WeakReference, WeakReference>> CollectDead(HashSet<KeyValuePair<WeakReference, WeakReference>> pairs)
        {
            var sets = new HashSet<KeyValuePair<WeakReference, WeakReference>>();
            foreach (var arg in pairs) {
                if (IsDead(arg)) {
                    sets.Add(arg);
                }
            }

            return sets;
        }

        private static bool IsDead(KeyValuePair<WeakReference, WeakReference> pair) {
            // An entry dies as soon as either side has been collected.
            return !pair.Key.IsAlive || !pair.Value.IsAlive;
        }

        /// <summary>
        /// Queries the product associated with the consumer object
        /// </summary>
        /// <param name="consumer">Consumer object</param>
        /// <returns>Product object or null</returns>
        public OperationResult<TProduct> Get(TConsumer consumer) {
            WeakReference value = null;
            TProduct product;
            product = default;
            var hashCode = consumer.GetHashCode();
            var found = buckets.TryGetValue(hashCode, out var hashSet);
            if (found)
            {
                found = false;
                foreach (var keyValuePair in hashSet) {
                    // Checking against the live target skips dead consumers, because a null Target
                    // never equals a live key; the first matching entry wins.
                    if (consumer.Equals(keyValuePair.Key.Target)) {
                        value = keyValuePair.Value;
                        found = true;
                        break;
                    }
                }
            }
            if (!found) {
                return new OperationResult<TProduct>(default);
            }

            // The consumer can be alive while the product has already been collected; both cases
            // give the default result.
            if (!TryGetTarget(ref product, value)) {
                return new OperationResult<TProduct>(default);
            }

            return new OperationResult<TProduct>(product);
        }

        private static bool TryGetTarget(ref TProduct product, WeakReference reference) {
            var target = reference.Target;
            if (target == null) {
                return false;
            }

            product = (TProduct)target;
            return true;
        }

        /// <summary>
        /// Removes all associations between consumers and their products.
        /// </summary>
        public void Reset()
        {
            buckets.Clear();
        }
    }
}
