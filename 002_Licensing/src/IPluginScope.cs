/*
 * Disposable scope for an assembly path; it tries to load types, reporting a bool, and creates
 * instances of types given a context object.
 */
using System;
using System.Collections.Generic;

namespace Licensing
{
    public interface IPluginScope : IDisposable
    {
        string AssemblyPath { get; }
        bool TryLoadTypes(System.Collections.Generic.IEnumerable<System.Type> types);
        System.Collections.Generic.IEnumerable<object> GetInstances(System.Collections.Generic.IEnumerable<System.Type> types, object context);
    }
}
