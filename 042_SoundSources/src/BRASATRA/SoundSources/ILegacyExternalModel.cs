using BRASATRA.SoundSources.DllInterfaceTypes;

namespace BRASATRA.SoundSources
{

  /// <summary>
  /// The model parts of the older plug-in interface set that a plug-in instance still offers: the
  /// source's properties, the line array's pin points, the messages and the report.
  /// </summary>
  public interface ILegacyExternalModel
  {
    ISourceProperties SourceProperties { get; }

    ILinearrayPinPoints LinearrayPinPoints { get; }

    IMessages Messages { get; }

    IReportProvider ReportProvider { get; }
  }
}
