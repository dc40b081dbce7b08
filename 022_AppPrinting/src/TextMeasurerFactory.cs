using s4dtg;

namespace App.Printing
{
    /// <summary>
    /// Creates a new TextMeasurer, with its own bitmap and Graphics, on each call.
    /// </summary>
    public class TextMeasurerFactory : ephf
    {
        public IBoundsSource CreateMeasurer()
        {
            return new TextMeasurer();
        }
    }
}
