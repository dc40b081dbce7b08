/*
 * Pascal times SecondUnit over square millimetre, whose denominator factor is 0.000001.
 */
namespace Measurement {
    public class PressureFlowPerArea : RatioUnit<TwoUnitProduct<Pascal, SecondUnit>, TwoUnitProduct<Millimetre, Millimetre>> { }
}
