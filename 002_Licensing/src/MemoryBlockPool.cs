/*
 * Splits one memory-mapped file into equally sized blocks and hands them out one per
 * SpectrumResult. Acquire pops a free offset and has the factory write the result there, and
 * Release pushes that block's offset back onto the free stack. Blocks are tracked by reader
 * instance, so Release needs the exact object Acquire returned.
 */
using System;
using System.Collections.Generic;
using System.IO.MemoryMappedFiles;
using System.Linq;

namespace Licensing
{
    class MemoryBlockPool : IBlockPool
    {
        private readonly IBlockFactory resultFactory;
        private readonly Stack<long> freeOffsets;
        private readonly Dictionary<IBlockReader, long> usedOffsets = new Dictionary<IBlockReader, long>();
        private readonly MemoryMappedFile file;

        public MemoryBlockPool(long blockCount, long blockSize, IBlockFactory resultFactory, IMappedFileSource memoryMappedFileProvider)
        {
            Validation.ArgumentGuard.ThrowIfNullNamed(resultFactory, "resultFactory");
            Validation.ArgumentGuard.ThrowIfNullNamed(memoryMappedFileProvider, "memoryMappedFileProvider");

            this.resultFactory = resultFactory;
            file = memoryMappedFileProvider.CreateMappedFile(blockCount * blockSize);
            // Offsets 0, blockSize, 2 × blockSize, … are reversed before being pushed, so offset 0
            // is popped first; for example, 3 blocks of 100 pop as 0, 100, 200.
            freeOffsets = new Stack<long>(Enumerable.Range(0, (int) blockCount).Select(index => (long) (index * blockSize)).Reverse());
        }

        public IBlockReader Acquire(SpectrumResult result)
        {
            if (!freeOffsets.Any())
            {
                throw new InvalidOperationException("There are no free memory blocks in the file system cache.");
            }

            // The offset is popped before Create runs; if Create throws, that offset is not pushed
            // back.
            var offset = freeOffsets.Pop();
            var block = resultFactory.Create(result, file, offset);
            usedOffsets[block] = offset;
            return block;
        }

        public void Release(IBlockReader block)
        {
            if (!usedOffsets.ContainsKey(block))
            {
                throw new InvalidOperationException("This wrapped result is not managed in this instance.");
            }

            // Only the slot is freed; the file contents stay until the next Acquire of this offset
            // writes over them.
            freeOffsets.Push(usedOffsets[block]);
            usedOffsets.Remove(block);
        }
    }
}
