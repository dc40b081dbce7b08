using TELVETIX.Base;
using S4.Core;

namespace SpeakerProfiles
{
    /// <summary>
    /// Defines the result of GenericDecoder translation.
    /// </summary>
    public interface ILoadResult
    {
        /// <summary>
        /// The resulting translation of the GenericDecoder object.
        /// </summary>
        Optional<GeneralSystem> Model { get; }

        /// <summary>
        /// GenericDecoder Instantation state.
        /// </summary>
        LoadStatus Status { get; }

        /// <summary>
        /// Description of GenericDecoder Error State.
        /// </summary>
        string Message { get; }
    }

    /// <summary>
    /// Defines the Error States of <see cref="ILoadResult">GenericDecoderMetadata</see>.
    /// </summary>
    public enum LoadStatus
    {
        /// <summary>
        /// Ok is the only status that carries a model; every other status comes with a null model
        /// and the file name in Message.
        /// </summary>
        Ok,
        DllNotFound,
        BadImageFormat,
        InstantiationFailed,
        UnknownError
    }
}
