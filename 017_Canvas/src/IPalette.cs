/*
 * Read-only set of three colors: primary, secondary and accent.
 */
using System.Drawing;

namespace Canvas
{
    public interface IPalette
    {
        Color Primary { get; }
        Color Secondary { get; }
        Color Accent { get; }
    }
}
