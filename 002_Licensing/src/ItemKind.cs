/*
 * Kinds of item; numbering starts at 1, so Project is 11 and the zero value names no kind.
 */
namespace Licensing
{
    public enum ItemKind
    {
        SoundSource = 1,
        LineArray,
        ColumnArray,
        Subwoofer,
        PointSource,
        Group,
        AudienceArea,
        Venue,
        Filter,
        Annotation,
        Project
    }
}
