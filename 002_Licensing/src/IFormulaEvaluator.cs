/*
 * Multiplies a filtered spectrum by a signal context and returns a filtered spectrum.
 */
namespace Licensing
{
    public interface IFormulaEvaluator
    {
        s4si.FilteredSpectrum Multiply(s4si.FilteredSpectrum spectrum, s4si.SignalContext filterSet);
    }
}
