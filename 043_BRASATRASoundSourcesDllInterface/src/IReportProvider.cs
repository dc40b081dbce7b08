/*
 * Exposes AdditionalRiggingInfo as a get-only list of report graphics items.
 */
using System.Collections.Generic;

namespace BRASATRA.SoundSources.DllInterfaceTypes
{
  public interface IReportProvider
  {
    IList<IReportGraphics> AdditionalRiggingInfo { get; }
  }
}
