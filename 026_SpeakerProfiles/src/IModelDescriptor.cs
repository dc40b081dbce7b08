namespace SpeakerProfiles
{
    /// <summary>
    /// Defines the descriptor of a loudspeaker model.
    /// </summary>
    public interface IModelDescriptor
    {
        /// <summary>
        /// Value of the descriptor.
        /// </summary>
        string Value { get; }

        /// <summary>
        /// Display text of the descriptor.
        /// </summary>
        string Text { get; }

        /// <summary>
        /// Label of the descriptor.
        /// </summary>
        string Label { get; }

        /// <summary>
        /// Units of the descriptor.
        /// </summary>
        string Units { get; }
    }
}
