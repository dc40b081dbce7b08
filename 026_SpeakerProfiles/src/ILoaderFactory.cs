using FileBundles;

namespace SpeakerProfiles
{
    /// <summary>
    /// Defines a method for converting an object from GenericDecoder to the GenericDecoderMetadata
    /// for further void translation.
    /// </summary>
    public interface ILoaderFactory
    {
        /// <summary>
        /// Specifies a method which translates a file content containing a GenericDecoder
        /// for further void resolution.
        /// </summary>
        /// <param name="file">The file content which should contain a GenericDecoder.</param>
        /// <returns>A valid GenericDecoderMetadata class.</returns>
        ILoadResult CreateLoader(IFileBundle file);
    }
}
