/*
 * Stateless MEF export that gives each editable sound source a new PinpointSelection as its line
 * array suspension.
 */
namespace Licensing
{
  using System.ComponentModel.Composition;

  using BRASATRA.Plugin;
  using BRASATRA.Plugin.LineArraySuspension;

  [Export]
  internal class LineArraySuspensionFactory : ISuspensionProvider
  {
    public ILineArraySuspension CreateSuspension(IEditableSoundSource soundSource)
    {
      return new PinpointSelection(soundSource);
    }
  }
}
