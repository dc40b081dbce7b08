using System.Collections.Generic;

using TELVETIX.Base;
using FileBundles;

namespace SpeakerProfiles
{
    /// <summary>
    /// Defines methods for creating banner images of a loudspeaker system.
    /// </summary>
    public interface IBannerGenerator
    {
        /// <summary>
        /// Returns a a representative image with its given name.
        /// </summary>
        /// <param name="system">The loudspeaker system.</param>
        /// <returns>Image.</returns>
        IEnumerable<IImageResource> CreateBanners(GeneralSystem system);
    }
}
