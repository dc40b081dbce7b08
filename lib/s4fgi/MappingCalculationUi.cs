using System;

namespace s4fgi
{
    public interface MappingCalculationUi
    {
        event Action gvml;
        event Action gvmk;
        void snky(object value0, object value1, object value2, object value3, object value4, object value5, object value6);
        void snkz();
        void snla();
        bool qsod { get; }
        object qsoe { get; }
        object qsof { get; }
        object qsog { get; }
        object qsoh { get; }
        object qsob { get; }
        object qsoc { get; }
    }
}
