namespace Licensing
{
  using BRASATRA.Plugin;
  using BRASATRA.Plugin.LineArraySuspension_v02;

  using System.ComponentModel.Composition;

  [Export]
  internal class LineArraySuspensionV02Factory : ILineArraySuspensionProvider
  {
    /// <summary>
    /// Makes a new suspension adapter for the given source on each call.
    /// </summary>
    public ILineArraySuspension_v02 CreateSuspensionV02(IEditableSoundSource soundSource)
    {
      return new LineArraySuspensionAdapter(soundSource);
    }
  }
}
