/*
 * An agent that recomputes summedLevels whenever the level list or any path source updates. It
 * adds the combined level of all non-coherent path sources to every entry of the level list, then
 * pauses summedLevels. If anything throws, it resets summedLevels instead.
 */
using System.Collections.Generic;
using Equalizer.Model;
using S4.Core.Data.Objects;
using ProcessorArrays;
using BRASATRA.ObjectModel.Interfaces;

namespace Licensing
{
  class SummedLevelSink : Agents.Agent
  {
    private readonly List<IPathSource> pathSources;
    private readonly IProcessorList<ChangeableDelay> levels;
    private readonly ThreadSafeDoubleList summedLevels;

    public SummedLevelSink(IProcessorList<ChangeableDelay> levels, IEnumerable<IPathSource> pathSources, ThreadSafeDoubleList summedLevels)
      : base(summedLevels)
    {
      // Copied once, so the set of path sources watched and summed is fixed at construction.
      this.pathSources = new List<IPathSource>(pathSources);
      this.levels = levels;
      this.summedLevels = summedLevels;

      this.AddSource(new SinkDataObject(this.levels, DataObjectType.StandardObject));
      foreach (var item in this.pathSources)
      {
        this.AddSource(new SinkDataObject(item, DataObjectType.StandardObject));
      }

      this.InitializeScheduler();
    }

    protected override void Terminate()
    { }

    protected override void UpdateSink(IList<Agents.IWorkItem> updatedSources)
    {
      this.summedLevels.CanStart();

      try
      {
        // Example: paths at 3 (non-coherent) and 5 (coherent) give a sum of 3, so output levels 80
        // and 82 become 83 and 85.
        double uncoherentVelocity = 0;
        foreach (var item in pathSources)
          if (!item.IsCoherent)
            uncoherentVelocity += item.Level;

        int numberOfOutputs = levels.Count;
        summedLevels.Count = numberOfOutputs;
        for (int i = 0; i < numberOfOutputs; i++)
        {
          summedLevels[i] = levels[i].Level + uncoherentVelocity;
        }
        summedLevels.Pause();
      }
      catch
      {
        this.summedLevels.Reset();
      }
    }
  }
}
