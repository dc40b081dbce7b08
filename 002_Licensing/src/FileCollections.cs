/*
 * Holds two sequences of FileInfo objects that are set once by the constructor and exposed through
 * read-only properties.
 */
using System.Collections.Generic;
using System.IO;

namespace Licensing
{
    internal class FileCollections
    {
        private IEnumerable<FileInfo> firstFiles;
        private IEnumerable<FileInfo> secondFiles;

        /// <summary>
        /// Both arguments are stored as given, without null checks or enumeration, so any deferred
        /// query inside them runs only when a caller iterates the property.
        /// </summary>
        public FileCollections(IEnumerable<FileInfo> first, IEnumerable<FileInfo> second)
        {
            FirstFiles = first;
            SecondFiles = second;
        }

        public IEnumerable<FileInfo> FirstFiles
        {
            get { return firstFiles; }
            private set { firstFiles = value; }
        }

        public IEnumerable<FileInfo> SecondFiles
        {
            get { return secondFiles; }
            private set { secondFiles = value; }
        }
    }
}
