/*
 * Horizontal text anchoring taken by the aligned DrawText overloads of IGraphicsContext.
 */
namespace s3
{
    public enum HorizontalAlign
    {
        Left,

        Center,

        Right
    }
}
