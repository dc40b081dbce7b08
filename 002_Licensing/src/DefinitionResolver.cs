/*
 * Resolves a media item to its License by handing its Data to
 * SystemDefinitionService.GetOrParseDefinition.
 */
using eaba;

namespace Licensing;

internal class DefinitionResolver : IReferenceResolver
{
    public License ResolveReference(IMediaInfo soundSourceBase)
    {
        return SystemDefinitionService.GetOrParseDefinition(soundSourceBase.Data);
    }
}
