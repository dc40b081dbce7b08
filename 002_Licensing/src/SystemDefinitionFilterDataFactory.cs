/*
 * Exported factory whose constructor receives a transfer function extractor and a signal
 * processing converter by MEF injection. Every license passed to CreateFilterData gets a new
 * SystemDefinitionFilterData2 that uses both services.
 */
namespace Licensing
{
  using eaba;

  using BRASATRA.Plugin;
  using BRASATRA.Plugin.SystemDefinitionFilterData;

  using s4sogll;

  using System.ComponentModel.Composition;

  using global::Geometry;

  [Export]
  internal class SystemDefinitionFilterDataFactory : ISystemFilterProvider
  {
    private readonly ExtractTransferFunctionFromGenericFilterBank transferFunctionExtractor;
    private readonly SignalProcS3ToS4Converter signalProcConverter;

    [ImportingConstructor]
    public SystemDefinitionFilterDataFactory(ExtractTransferFunctionFromGenericFilterBank transferFunctionExtractor, SignalProcS3ToS4Converter signalProcConverter)
    {
      // Both guards run before either field is set, so a null service stops construction instead
      // of failing at the first CreateFilterData call.
      ArgumentGuard.ThrowIfNullNamed(transferFunctionExtractor, "extractTransferFunctionFromGenericFilterBank");
      ArgumentGuard.ThrowIfNullNamed(signalProcConverter, "signalProcS3ToS4Converter");
      this.transferFunctionExtractor = transferFunctionExtractor;
      this.signalProcConverter = signalProcConverter;
    }

    public ISystemDefinitionFilterData CreateFilterData(License license)
    {
      return new SystemDefinitionFilterData2(license, transferFunctionExtractor, signalProcConverter);
    }
  }
}
