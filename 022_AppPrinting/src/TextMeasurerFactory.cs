/*
 * Hands out a new TextMeasurer per call; the caller owns and disposes it.
 */
using s4dtg;

namespace App.Printing
{
    public class TextMeasurerFactory : ITextMeasurerFactory
    {
        public IBoundsSource CreateMeasurer()
        {
            return new TextMeasurer();
        }
    }
}
