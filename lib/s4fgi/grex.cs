using System;

namespace s4fgi
{
    public interface grex
    {
        System.Collections.Generic.IEnumerable<System.Collections.Generic.KeyValuePair<string, string>> okae { get; }
        string okaf { get; set; }
    }
}
