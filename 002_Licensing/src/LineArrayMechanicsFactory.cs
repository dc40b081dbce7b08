/*
 * Stateless MEF export that wraps each mechanics model in a new LineArrayMechanicsAdapter on every
 * call.
 */
namespace Licensing
{
  using BRASATRA.Plugin;
  using BRASATRA.Plugin.LineArrayMechanics;

  using System.ComponentModel.Composition;

  [Export]
  internal class LineArrayMechanicsFactory : IMechanicsProvider
  {
    public ILineArrayMechanics CreateMechanics(IMechanicsModel model)
    {
      return new LineArrayMechanicsAdapter(model);
    }
  }
}
