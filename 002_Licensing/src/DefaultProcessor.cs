/*
 * Three factories each return a new default processor item on every CreateItem call. Two return
 * parameterless delays and gains. The third returns an output filter whose response has three
 * listed points, each with value 1+0i.
 */
namespace Licensing
{
    using System.Collections.Generic;
    using System.Numerics;

    using BRASATRA.Focus.Model;

    using BRASATRA.Sync;

    using global::Geometry;

    /// <summary>
    /// The factory for default delay processors.
    /// </summary>
    public class DelayProcessorFactory : IItemFactory2<s4sin.ChangeableDelay>
    {
        public s4sin.ChangeableDelay CreateItem()
        {
            return new s4sin.ChangeableDelay();
        }
    }

    public class OutputFilterFactory : IItemFactory2<s4sin.ChangeableFilter>
    {
        public s4sin.ChangeableFilter CreateItem()
        {
            // Each call builds a fresh filter, transfer function and extrapolator, so no two
            // created items share state. With 1+0i at all three points the response passes the
            // signal at unity.
            return new s4sin.ChangeableFilter(new s4sin.ResamplingFilterProcessor(new s4si.TransferFunction(new s4si.SignalContext(new List<double> { 1.0, 1000.0, 20000.0 }), new List<Complex> { new Complex(1.0, 0.0), new Complex(1.0, 0.0), new Complex(1.0, 0.0) }), new s4si.Extrapolator()));
        }
    }

    public class GainProcessorFactory : IItemFactory2<s4sin.ChangeableGain>
    {
        public s4sin.ChangeableGain CreateItem()
        {
            return new s4sin.ChangeableGain();
        }
    }
}
