using System;

namespace s4fgi
{
    public interface ChartGui
    {
        void cqst(object value);
        void cqsu(object value);
        void cqsv(object value);
        void cqsw(object value);
        object cqsx();
    }
}
