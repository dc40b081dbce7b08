using System;

namespace BRASATRA.SoundSources.DllInterfaceTypes
{
  /// <summary>
  /// One row of the configuration table that <see cref="IConfiguration.CreateReportTable"/> returns.
  /// Serializable, since it crosses the sandbox boundary; the host hands the rows on and reads no
  /// member of them.
  /// </summary>
  [Serializable]
  public class TableRow
  {
  }
}
