/*
 * Caches SpectrumResults in blocks of a memory-mapped file pool and evicts the least recently used
 * keys once the entry count reaches the configured limit. Set acquires a pool block, which writes
 * the result into the file; Get reads the block back into a new SpectrumResult each time and
 * refreshes its recency. Recency is tracked by a sorted list of increasing sequence numbers plus a
 * reverse index per key. One lock guards both public methods. Evicted entries are only released,
 * with no write-back anywhere.
 */
using S4.Core;
using System.Collections.Generic;
using System.Linq;

namespace Licensing
{
    class MemoryMappedCache : IBlockStore
    {
        private readonly Dictionary<long, IBlockReader> blocks = new Dictionary<long, IBlockReader>();
        private readonly SortedList<long, long> queue = new SortedList<long, long>();
        private readonly Dictionary<long, long> queueIndexByKey = new Dictionary<long, long>();
        private readonly IMetricSet configuration;
        private readonly IBlockPool pool;
        private readonly object syncRoot = new object();

        /// <summary>
        /// Number of entries held, one per block; it is compared with configuration.SecondId, the
        /// value MemoryBlockPoolFactory also uses as its block count.
        /// </summary>
        private int count;
        private long nextIndex;

        public MemoryMappedCache(IBlockPoolProvider fileSystemPersistenceWrapperFactory, IMetricSet calculationCachingConfiguration)
        {
            Validation.ArgumentGuard.ThrowIfNullNamed(fileSystemPersistenceWrapperFactory, "fileSystemPersistenceWrapperFactory");
            Validation.ArgumentGuard.ThrowIfNullNamed(calculationCachingConfiguration, "calculationCachingConfiguration");

            configuration = calculationCachingConfiguration;
            pool = fileSystemPersistenceWrapperFactory.CreatePool();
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
            var found = blocks.TryGetValue(key, out var block);
            if (found)
            {
                Touch(key);
            }
            // On a miss, block is null, so result is null and found is false.
            result = block?.ReadBlock();
            return found;
        }

        private void Store(long key, SpectrumResult result)
        {
            if (blocks.ContainsKey(key))
            {
                // Replacing a key frees its block and queue slot first, so the key re-enters as
                // newest with fresh data.
                ReleaseBlock(key);
                RemoveFromQueue(key);
            }

            // Eviction runs before Add so that a block is free for Acquire; with a limit of 3 and
            // 3 entries held, the oldest is released before the fourth is stored.
            EvictWhileFull();
            Add(key, result);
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
            queue.Remove(index);
        }

        private void Enqueue(long key)
        {
            // nextIndex only grows, so the newest entry always has the largest key and the first
            // queue entry is the oldest.
            queue.Add(nextIndex, key);
            queueIndexByKey.Add(key, nextIndex);
            nextIndex++;
        }

        private void EvictWhileFull()
        {
            while (count >= configuration.SecondId)
            {
                var key = OldestKey();
                ReleaseBlock(key);
                RemoveFromQueue(key);
            }
        }

        private void Add(long key, SpectrumResult result)
        {
            blocks.Add(key, pool.Acquire(result));
            Enqueue(key);
            count++;
        }

        private void ReleaseBlock(long key)
        {
            var block = blocks[key];
            // Returns the block to the pool; callers remove the queue entry separately.
            count--;
            pool.Release(block);
            blocks.Remove(key);
        }

        private long OldestKey()
        {
            return queue.First().Value;
        }
    }
}
