using BRASATRA.Plugin.TransferFunction;

namespace BRASATRA.Plugin.SystemDefinitionFilterData
{
    public interface IFilter
    {
        string DisplayName { get; }
        string TypeId { get; }
        ITransferFunction TransferFunction { get; }
    }
}
