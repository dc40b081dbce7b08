/*
 * Writes a transfer function into one output filter processor of the sound source's session, then
 * reports a configuration change on the source.
 */
namespace Licensing
{
  using System.Linq;

  using BRASATRA.Plugin;
  using BRASATRA.Plugin.TransferFunction;
  using BRASATRA.Plugin.VirtualDSP.OutputFilters;
  using ProcessorArrays;

  internal class OutputFilterAccess : IOutputFilterAccess
  {
    private readonly ISoundSourceItem soundSource;

    public OutputFilterAccess(ISoundSourceItem soundSource)
    {
      Validation.ArgumentGuard.ThrowIfNullNamed(soundSource, "soundSource");
      this.soundSource = soundSource;
    }

    private IProcessorList<ChangeableFilter> OutputFilters
    {
      get
      {
        return soundSource.Session.OutputFilterProcessors;
      }
    }

    public void SetFilter(int index, ITransferFunction transferFunction)
    {
      // Indexes outside 0 to Count - 1 are ignored with no change and no notification. With three
      // filters, for example, index 3 or -1 simply returns.
      if (index < 0)
      {
        return;
      }
      if (index > OutputFilters.Count - 1)
      {
        return;
      }
      // The frequencies and values are copied into new lists, so the filter does not follow later
      // changes to the passed sequences.
      OutputFilters[index].Filter.TransferFunction = new Signals.TransferFunction(new Signals.SignalContext(transferFunction.Frequencies.ToList()), transferFunction.Values.ToList());
      // A changed output filter is a change of the source; the plugin's restore point takes its undo step.
      soundSource.OnProjectChanged(this, Option.ConfigurationChanged, BRASATRA.Focus.Model.ProjectChangedStage.None);
    }
  }
}
