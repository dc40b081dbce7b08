using System;

namespace s4fgi
{
    public interface IManageSystemDefinitionsView
    {
        event Action ExportRequested;
        event Action RemoveRequested;
        event Action CloseRequested;
        void SetSearchBox(object value);
        void SetManufacturerFilter(object value);
        void SetResults(object value);
        void EnableExport();
        void EnableRemove();
        void DisableExport();
        void DisableRemove();
        object ViewHost { get; }
    }
}
