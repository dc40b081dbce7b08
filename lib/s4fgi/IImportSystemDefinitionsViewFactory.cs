using System;

namespace s4fgi
{
    public interface IImportSystemDefinitionsViewFactory
    {
        IImportSystemDefinitionsView CreateView(System.Collections.Generic.IEnumerable<SystemDefinitionRow> items);
    }
}
