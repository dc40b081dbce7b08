using TELVETIX.Base;
using S4.Core;

namespace SpeakerProfiles
{
    /// <summary>
    /// Defines a method for converting an object from System to the GenericDecoder.
    /// </summary>
    public interface IModelLoader
    {
        /// <summary>
        /// Specifies a method which translates a file content containing a System
        /// for further GenericDecoder resolution.
        /// </summary>
        /// <param name="content">The file content which should contain a System.</param>
        /// <returns>A valid <see cref="GeneralSystem">GenericDecoder</see> class.</returns>
        Optional<GeneralSystem> LoadModel(byte[] content);
    }
}
