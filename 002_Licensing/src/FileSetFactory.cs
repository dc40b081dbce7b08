/*
 * Builds a file set from a list of paths by handing them, together with the injected file system,
 * key lookup and query factory, to a new SourceFileImporter on each call.
 */
using System.IO.Abstractions;

namespace Licensing
{
    internal class FileSetFactory : ITextSource
    {
        private readonly IFileSystem fileSystem;
        private readonly IKeyLookup keyLookup;
        private readonly s4sy.IStandardQueryFactory queryFactory;

        public FileSetFactory(IFileSystem fileSystem, IKeyLookup keyLookup, s4sy.IStandardQueryFactory queryFactory)
        {
            this.fileSystem = fileSystem;
            this.keyLookup = keyLookup;
            this.queryFactory = queryFactory;
        }

        public s4sy.IFileSet BuildText(System.Collections.Generic.IEnumerable<string> paths)
        {
            return new SourceFileImporter(fileSystem, paths, keyLookup, queryFactory);
        }
    }
}
