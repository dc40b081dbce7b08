/*
 * Exported factory that builds a MappedResult; the given result is written into the file at the
 * given offset during construction.
 */
using System.ComponentModel.Composition;
using System.IO.MemoryMappedFiles;

namespace Licensing
{
    [Export(typeof(IBlockFactory))]
    class MappedResultFactory : IBlockFactory
    {
        public IBlockReader Create(SpectrumResult inputResult, MemoryMappedFile file, long offset)
        {
            return new MappedResult(inputResult, file, offset);
        }
    }
}
