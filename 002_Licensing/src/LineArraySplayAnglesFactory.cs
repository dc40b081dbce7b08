/*
 * Stateless MEF export that wraps each mechanics model in a new LineArraySplayAngleAdapter on
 * every call.
 */
namespace Licensing
{
  using BRASATRA.Plugin;
  using BRASATRA.Plugin.LineArraySplayAngles;

  using System.ComponentModel.Composition;

  [Export]
  internal class LineArraySplayAnglesFactory : ISplayAnglesProvider
  {
    public ILineArraySplayAngles CreateSplayAngles(IMechanicsModel model)
    {
      return new LineArraySplayAngleAdapter(model);
    }
  }
}
