/*
 * Persistable wrapper exposing a system definition's main bytes and the bytes of its named
 * dependency files.
 */
using System.Collections.Generic;
using s4lo;

namespace FileBundles
{
    public interface ISystemDefinitionWrapper : IPersistable, IColorDescribable, IColorPersistable, IColorWriter
    {
        byte[] Data { get; }

        Dictionary<string, byte[]> Dependencies { get; }
    }
}
