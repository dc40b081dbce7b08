namespace Licensing
{
  using System.Linq;

  using Mono.Cecil;

  using System.Collections.Generic;
  using System.IO;
  using System.Reflection;
  using System;
  using global::Geometry;

  /// <summary>Loads plugin types from a renamed copy of an assembly written with Mono.Cecil.</summary>
  internal class AssemblyTypeLoader : IPluginScope, IDisposable
  {
    /// <summary>Initialize a new instance of the <c>AssemblyTypeLoader</c> class.</summary>
    /// +<param name="assemblyPath">Path to the assembly to load at runtime.</param>
    public AssemblyTypeLoader(string assemblyPath)
    {
      // Nothing is read until types are requested.
      AssemblyPath = assemblyPath;
    }

    /// <summary>Writes a copy of the assembly with its assembly name set to the file name, unless an up-to-date copy exists.</summary>
    /// +<param name="copy">File of the copy.</param>
    private void WriteRenamedCopy(FileInfo copy)
    {
      // An existing copy is reused unless the source assembly was written after it.
      if (!copy.Exists || copy.LastWriteTimeUtc < File.GetLastWriteTimeUtc(AssemblyPath))
      {
        var assembly = AssemblyDefinition.ReadAssembly(AssemblyPath);
        // Giving the copy a different assembly name lets it load next to an assembly that has the
        // original name.
        assembly.Name.Name = copy.Name;
        assembly.Write(copy.FullName);
      }
    }

    /// <summary>Create an equivalent filename for the copy of the assembly being loaded.</summary>
    /// +<returns>Equivalent filename.</returns>
    private FileInfo GetCopyFileInfo()
    {
      FileInfo original = new FileInfo(AssemblyPath);
      // Prefixes the file name with the path's hash code, for example "123456789Plugin.dll" next
      // to "Plugin.dll"; the hash is not stable across runtimes, so copies can pile up.
      return new FileInfo(original.DirectoryName + Path.DirectorySeparatorChar + AssemblyPath.GetHashCode() + original.Name);
    }

    /// <summary>List all types in the assembly that implement all specified interfaces.</summary>
    /// +<param name="types">The interfaces that the class must implement.</param>
    /// +<returns>List of types that satisfy all conditions.</returns>
    private IEnumerable<TypeDefinition> FindTypes(IEnumerable<Type> types)
      => AssemblyDefinition.ReadAssembly(AssemblyPath).MainModule.Types.Where(type => AssemblyTypeLoader.ImplementsAll(type, types));

    /// <summary>Returns whether or not the class directly implements all interfaces.</summary>
    /// +<param name="type">Assembly type definition.</param>
    /// +<param name="interfaces">Interface types to check.</param>
    /// +<returns>Whether the type implements the interfaces.</returns>
    private static bool ImplementsAll(TypeDefinition type, IEnumerable<Type> interfaces)
      => interfaces.All(interfaceType => AssemblyTypeLoader.Implements(type, interfaceType));

    /// <summary>Returns whether or not the class directly implements the interface.</summary>
    /// +<param name="type">Assembly type definition.</param>
    /// +<param name="interfaceType">Interface type to check.</param>
    /// +<returns>Whether the type implements the interface.</returns>
    private static bool Implements(TypeDefinition type, Type interfaceType)
      => type.Interfaces.Any(reference => reference.FullName == interfaceType.FullName);

    /// <summary>Full path to the assembly.</summary>
    public string AssemblyPath { get; private set; }

    public void Dispose()
    {
      // Nothing to do
    }

    public bool TryLoadTypes(IEnumerable<Type> types)
    {
      // Stops at the first matching type.
      return this.FindTypes(types).Any();
    }

    public IEnumerable<object> GetInstances(IEnumerable<Type> types, object state)
    {
      // First throws when no type matches, so callers should check TryLoadTypes first.
      TypeDefinition type = this.FindTypes(types).First();

      var instance = this.CreateInstance(type.FullName);
      // The same single object is returned once per requested interface, so the count matches what
      // the callers expect.
      return Enumerable.Repeat(instance, types.Count());
    }

    private object CreateInstance(String typeName)
    {
      FileInfo copy = this.GetCopyFileInfo();
      this.WriteRenamedCopy(copy);
      return Activator.CreateInstance(Assembly.LoadFrom(copy.FullName).GetType(typeName));
    }
  }
}
