using BRASATRA.ObjectModel.Interfaces;
using S4.Core;

namespace FileBundles
{
    /// <summary>
    ///     Defines the interface for loading specific file bundle types belonging to the <see cref="KnownDataTypes"/> types.
    ///     The type is read from the given filename.
    /// </summary>
    public interface ISpecificBundleLoader
    {
        /// <summary>
        /// Loads a file bundle from the given filename. Should the loaded file bundle not have the type of the current instance of <see cref="ISpecificBundleLoader"/>, 
        /// then a None option (<see cref="Optional{T}"/>) is returned. Therefore when receiving multiple overloads of the 
        /// <see cref="IBundleFinder.FindBundle(string, ILog)"/> function, each one having a different type of <see cref="ISpecificBundleLoader"/>
        /// exactly one overload must have a value. All others must be empty options.
        /// In fact the <see cref="BundleFinder.FindBundle(string, ILog)"/> uses this functionality in order to determine the 
        /// correct file bundle type. 
        /// </summary>
        /// <param name="fileName">
        /// File name of the file whose contents should be loaded. Its data type is inferred from this file name.
        /// </param>
        /// <param name="log">Logs if the file with fileName could not be loaded.</param>
        /// <returns>
        /// Optional value which contains the loaded file bundle, if the user loaded any of the supported file bundle types.
        /// </returns>
        Optional<IFileBundle> TryLoad(string fileName, ILog log);
    }
}
