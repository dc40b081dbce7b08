/*
 * Keeps SpectrumResults in memory in least-recently-used order in front of an inner IBlockStore.
 * Reads check the local dictionary first and refresh the entry's recency; on a miss they fall
 * through to the inner store without adding the hit locally. Writes replace any existing entry,
 * then trim the oldest entries until the total number of transfer functions held is within
 * MaxCapacity. Evicted entries are written back to the inner store only if they were still fairly
 * recent. Both public methods take one lock, so every private helper assumes it is held.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using S4.Core;

namespace Licensing
{
    class LruCache : IBlockStore
    {
        /// <summary>
        /// The limit counts transfer functions summed over all entries, not entries.
        /// </summary>
        public const int MaxCapacity = 50000;
        /// <summary>
        /// An evicted entry is written back when its sequence number lies within WriteBackFactor
        /// times the queue length of the newest sequence number.
        /// </summary>
        private const int WriteBackFactor = 2;
        private readonly Dictionary<long, SpectrumResult> cacheItems = new Dictionary<long, SpectrumResult>();
        /// <summary>
        /// Maps an ever-increasing sequence number to a key; the smallest number is the least
        /// recently used entry.
        /// </summary>
        private readonly SortedList<long, long> cacheQueue = new SortedList<long, long>();
        /// <summary>
        /// Reverse index, so a key's queue slot can be removed without scanning the queue.
        /// </summary>
        private readonly Dictionary<long, long> queueIndexByKey = new Dictionary<long, long>();
        private readonly IBlockStore innerCache;
        private readonly object syncRoot = new object();

        /// <summary>
        /// Running sum of the TransferFunctions counts of the cached results.
        /// </summary>
        private int count;
        private long nextIndex;

        public LruCache(IBlockStore innerCache)
        {
            Validation.ArgumentGuard.ThrowIfNullNamed(innerCache, "innerCache");

            this.innerCache = innerCache;
        }

        public Optional<SpectrumResult> Get(long key) // read
        {
            lock (syncRoot)
            {
                return TryGet(key, out var result) ? Optional<SpectrumResult>.Some(result) : Optional<SpectrumResult>.None();
            }
        }

        public void Set(long key, SpectrumResult result) // save
        {
            lock (syncRoot)
            {
                Store(key, result);
            }
        }

        private bool TryGet(long key, out SpectrumResult result)
        {
            // returns null if not available
            if (cacheItems.TryGetValue(key, out result))
            {
                Touch(key);
                return true;
            }
            else
            {
                var inner = innerCache.Get(key);
                // Inner-store hits are returned but not copied into this cache.
                result = inner.HasValue ? inner.Value : null;
                return inner.HasValue;
            }
        }

        private void Store(long key, SpectrumResult result)
        {
            if (cacheItems.ContainsKey(key))
            {
                // Removing first adjusts count and queue, so storing a key again moves it to
                // newest instead of making Add throw on a duplicate key.
                Remove(key);
            }

            Add(key, result);
            Trim();
        }

        private void Touch(long key)
        {
            RemoveFromQueue(key);
            Enqueue(key);
        }

        private void RemoveFromQueue(long key)
        {
            var index = queueIndexByKey[key];
            queueIndexByKey.Remove(key);
            cacheQueue.Remove(index);
        }

        private void Enqueue(long key)
        {
            cacheQueue.Add(nextIndex, key);
            queueIndexByKey.Add(key, nextIndex);
            nextIndex++;
        }

        private void Trim()
        {
            // Trim runs after Add, so an entry is evicted as soon as the sum exceeds the limit,
            // even the one just added.
            while (count > MaxCapacity)
            {
                var key = OldestKey();
                WriteBackIfRecent(key);
                Remove(key);
            }
        }

        private void Remove(long key)
        {
            // Subtracts the stored result's count, the same amount Add added, so the sum stays
            // consistent.
            count -= cacheItems[key].TransferFunctions.Count();
            cacheItems.Remove(key);
            RemoveFromQueue(key);
        }

        private void WriteBackIfRecent(long key)
        {
            // Example: newest sequence number 100 and 40 queued entries give a bound of 80; an
            // evicted entry at 30 (distance 70) is written back, one at 10 (distance 90) is
            // dropped.
            if (cacheQueue.Last().Key - queueIndexByKey[key] < WriteBackFactor * cacheQueue.Count)
            {
                innerCache.Set(key, cacheItems[key]);
            }
        }

        private void Add(long key, SpectrumResult result)
        {
            cacheItems.Add(key, result);
            Enqueue(key);
            count += result.TransferFunctions.Count();
        }

        private long OldestKey()
        {
            return cacheQueue.First().Value;
        }
    }
}
