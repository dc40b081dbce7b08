using System;

namespace s4fgi
{
    public interface grbu
    {
        IImportSystemDefinitionsView pkji(System.Collections.Generic.IEnumerable<grcx> items);
    }
}
