using BRASATRA.ObjectModel.Interfaces;
using S4.Core;

namespace FileBundles
{
    /// <summary>
    ///     Defines the interface for loading the supported file bundle types (s. <see cref="KnownDataTypes"/>).
    /// </summary>
    public interface IBundleFinder
    {
        /// <summary>
        /// Loads a file bundle from the given filename. In case that configured overloads return more than one Option (<see cref="Optional{T}"/>)
        /// with values, an <see cref="System.InvalidOperationException"/> is thrown.
        /// </summary>
        /// <param name="fileName">
        /// File name of the file whose contents should be loaded. Its data type is inferred from this file name.
        /// </param>
        /// <param name="log">Log where a message is saved whether no suitable file-bundle has been found.</param>
        /// <returns>
        /// Optional value which contains the loaded file bundle, if the user loaded any of the supported file bundle types.
        /// </returns>
        Optional<IFileBundle> FindBundle(string fileName, ILog log);
    }
}
