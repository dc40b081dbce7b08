/*
 * Exported provider that creates a new MemoryBlockPool on each call, sized from the configuration.
 * SecondId is passed as the block count and FirstId as the block size, so the backing file is
 * SecondId × FirstId bytes.
 */
using System.ComponentModel.Composition;

namespace Licensing
{
    [Export(typeof(IBlockPoolProvider))]
    class MemoryBlockPoolFactory : IBlockPoolProvider
    {
        private readonly IBlockFactory resultFactory;
        private readonly IMappedFileSource fileProvider;
        private readonly IMetricSet configuration;

        public MemoryBlockPoolFactory(IBlockFactory resultFactory, IMappedFileSource fileProvider, IMetricSet configuration)
        {
            this.resultFactory = resultFactory;
            this.fileProvider = fileProvider;
            this.configuration = configuration;
        }

        public IBlockPool CreatePool()
        {
            return new MemoryBlockPool(configuration.SecondId, configuration.FirstId, resultFactory, fileProvider);
        }
    }
}
