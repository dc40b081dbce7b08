/*
 * An MEF-exported factory. Each Create call returns a new SoundPathCalculator that shares the one
 * radiation calculator passed to the constructor.
 */
using System.ComponentModel.Composition;

namespace Licensing
{
  [Export]
  class SoundPathCalculatorFactory : ISolverFactory
  {
    private readonly IFormulaEvaluator radiationCalculator;

    public SoundPathCalculatorFactory(IFormulaEvaluator radiationCalculator)
    {
      this.radiationCalculator = radiationCalculator;
    }

    public ISolver Create()
    {
      return new SoundPathCalculator(this.radiationCalculator);
    }
  }
}
