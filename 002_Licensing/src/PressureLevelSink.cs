/*
 * An agent that reacts when its dependencies or the transfer function settings buffer report
 * updates. It builds a level signal from the network feeding the gain stage and assigns it to the
 * stage. A successful update pauses the result sink; an oversized signal or an exception during
 * the build resets it.
 */
using System.Collections.Generic;
using S4.Core.Data.Objects;
using Signals;
using ProcessorArrays;

namespace Licensing
{
  class PressureLevelSink : Agents.Agent
  {
    private readonly int inputUpdateThreshold = 10;

    private readonly ChangeableGain gainStage;
    private readonly ProcessorArrays.SignalBuffer sourceSettings;
    private readonly SinkDataObject sink;

    public PressureLevelSink(ChangeableGain target, SinkDataObject projectSignalsCombineResult, ProcessorArrays.SignalBuffer transferFunctionSettings, List<Agents.IWorkItem> dependencies)
                                                                              : base(projectSignalsCombineResult)
    {
      gainStage = target;

      sink = projectSignalsCombineResult;
      sourceSettings = transferFunctionSettings;

      foreach (var item in dependencies)
        this.AddSource(item);

      this.AddSource(sourceSettings);

      // Uses inputUpdateThreshold, fixed at 10, as the poll interval.
      this.SetPollInterval(inputUpdateThreshold);

      this.InitializeScheduler();
    }

    protected override void Terminate()
    { }

    protected override void UpdateSink(IList<Agents.IWorkItem> updatedSources)
    {
      sink.CanStart();

      // This is read outside the try, so an input node without connections makes UpdateSink fail
      // instead of resetting the sink.
      var signalNetwork = gainStage.InputNode.Connections[0].Source.Network;

      try
      {
        DecibelLevel eqSignal = SignalFactory.CreateWithNormalizedFrequencyScale(signalNetwork, signalNetwork.SamplingRates[0], sourceSettings.Totals[0]);

        // A signal with RealLength above 1e6 is rejected: the gain is left unchanged and the sink
        // is reset.
        if (eqSignal.RealLength > 1e6)
        {
          sink.Reset();
        }
        else
        {
          gainStage.EquediffusiveLevel = new GainValue(1d) * eqSignal;
          sink.Pause();
        }
      }
      catch
      {
        sink.Reset();
      }
    }
  }
}
