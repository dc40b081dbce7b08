using System.Collections.Generic;

namespace s4vd
{
    /// <summary>
    /// A DSP driver's schemas and the processing configurations sent to it (051's SchemaRepository).
    /// </summary>
    public interface ISchemaRepository
    {
        IEnumerable<DspInfo> GetDspSchemas();

        void SetProcessingConfigurations(IList<ProcessingConfigInfo> configurations);
    }
}
