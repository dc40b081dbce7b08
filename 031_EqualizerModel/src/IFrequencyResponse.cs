/*
 * Exposes a filter's frequency response and its decibel magnitude at a frequency.
 */
namespace Equalizer.Model
{
    public interface IFrequencyResponse
    {
        s4si.IFrequencyFilter Response { get; }

        double MagnitudeDb(double frequency);

        double MagnitudeDbRounded(double frequency, int decPlaces);
    }
}
