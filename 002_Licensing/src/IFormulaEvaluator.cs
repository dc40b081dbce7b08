namespace Licensing
{
    public interface IFormulaEvaluator
    {
        /// <summary>
        /// Combines a spectrum with a filter set template.
        /// </summary>
        s4si.Spectrum Multiply(s4si.Spectrum spectrum, s4si.SignalContext filterSet);
    }
}
