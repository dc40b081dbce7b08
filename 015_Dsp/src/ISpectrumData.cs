/*
 * Exposes a count plus frequency and amplitude arrays through get-only properties.
 */
namespace s3
{
    public interface ISpectrumData
    {

        int Count
        {
            get;
        }

        double[] Frequencies
        {
            get;
        }

        double[] Amplitudes
        {
            get;
        }
    }
}
