/*
 * Resets a segment, or sets or clears its proportion, which is given as a numerator and a
 * denominator.
 */
namespace Licensing
{
    internal interface IDrawer
    {
        void Reset(Segment segment);
        void SetProportion(Segment segment, int numerator, int denominator);
        void ClearProportion(Segment segment);
    }
}
