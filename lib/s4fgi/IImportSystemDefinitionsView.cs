using System;

namespace s4fgi
{
    public interface IImportSystemDefinitionsView
    {
        event Action<string> ImportRequested;
        event Action ImportAllRequested;
        event Action apsp;
        void bvrl();
        object vsft { get; }
    }
}
