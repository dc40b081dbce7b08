namespace Licensing
{
    using System.Collections.Generic;
    using System.Numerics;

    using BRASATRA.Focus.Model;

    using BRASATRA.Sync;

    using S4.Utils;

    /// <summary>
    /// The factory for default delay processors.
    /// </summary>
    public class DelayProcessorFactory : IItemFactory2<s4sin.LevelDataObject>
    {
        /// <summary>
        /// Each call returns a new delay processor, so every output added by the processor set gets
        /// its own instance.
        /// </summary>
        public s4sin.LevelDataObject CreateItem()
        {
            return new s4sin.LevelDataObject();
        }
    }

    public class OutputFilterFactory : IItemFactory2<s4sin.FilterNode>
    {
        public s4sin.FilterNode CreateItem()
        {
            // The default output filter is flat: three frequency points (1 Hz, 1 kHz, 20 kHz),
            // each with a complex response of 1 + 0i.
            return new s4sin.FilterNode(new s4sin.ParameterHolder(new s4si.BeamData(new s4si.FrequencyListTemplate(new List<double> { 1.0, 1000.0, 20000.0 }), new List<Complex> { new Complex(1.0, 0.0), new Complex(1.0, 0.0), new Complex(1.0, 0.0) }), s4si.ComplexFactory.Create()));
        }
    }

    public class GainProcessorFactory : IItemFactory2<s4sin.PowerGainStage>
    {
        /// <summary>
        /// Each call returns a new gain stage, so outputs never share one.
        /// </summary>
        public s4sin.PowerGainStage CreateItem()
        {
            return new s4sin.PowerGainStage();
        }
    }
}
