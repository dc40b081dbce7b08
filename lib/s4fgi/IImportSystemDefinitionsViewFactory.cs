using System;

namespace s4fgi
{
    public interface IImportSystemDefinitionsViewFactory
    {
        IImportSystemDefinitionsView pkji(System.Collections.Generic.IEnumerable<grcx> items);
    }
}
