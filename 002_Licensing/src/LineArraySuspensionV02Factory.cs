/*
 * Stateless MEF export that gives each editable sound source a new LineArraySuspensionAdapter
 * through the V02 creation method.
 */
namespace Licensing
{
  using BRASATRA.Plugin;
  using BRASATRA.Plugin.LineArraySuspension;

  using System.ComponentModel.Composition;

  [Export]
  internal class LineArraySuspensionV02Factory : ILineArraySuspensionProvider
  {
    public ILineArraySuspension CreateSuspensionV02(IEditableSoundSource soundSource)
    {
      return new LineArraySuspensionAdapter(soundSource);
    }
  }
}
