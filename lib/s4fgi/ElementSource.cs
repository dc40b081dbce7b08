using System;

namespace s4fgi
{
    public interface ElementSource
    {
        event Action pkom;
        event Action pkon;
        event Action pkoo;
        System.Collections.Generic.IEnumerable<object> seef();
    }
}
