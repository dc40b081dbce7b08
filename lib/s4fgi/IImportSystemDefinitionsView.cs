using System;

namespace s4fgi
{
    public interface IImportSystemDefinitionsView
    {
        event Action<string> ImportRequested;
        event Action ImportAllRequested;
        event Action CloseRequested;
        void DisableImport();
        object ViewHost { get; }
    }
}
