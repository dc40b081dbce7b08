/*
 * Validates a metadata string under a LoopMode.
 */
namespace Licensing
{
    internal interface ITextMatcher
    {
        bool ValidateMetadata(string metadata, Licensing.LoopMode mode);
    }
}
