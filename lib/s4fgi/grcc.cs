using System;

namespace s4fgi
{
    public interface grcc
    {
        IFilterSetsView arnv();
    }
}
