/*
 * Optimizer contract: the host supplies filter sets as ulong id and string pairs and sets or reads
 * the selected id, while events report a new optimization and remove, edit or select requests by
 * id.
 */
using System;
using System.Collections.Generic;

namespace BRASATRA.SoundSources.DllInterfaceTypes
{
  public interface IOptimizer
  {
    IList<Tuple<ulong, string>> FilterSets { set; }
    ulong SelectedSet { set; get; }
    event NewOptimizationEvent NewOptimization;
    event RemoveFilterSetEvent RemoveFilterSet;
    event EditFilterSetEvent EditFilterSet;
    event FilterSetSelectedEvent FilterSetSelected;
  }
}
