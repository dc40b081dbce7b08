/*
 * Keeps plugin instances in lists keyed by a string, each entry holding the scope names it was
 * registered with. Register appends to the key's list and creates the list on first use, so the
 * same instance may be listed twice. Scope lookups filter that list. Unregister disposes every
 * instance under the key and then drops the key.
 */
namespace Licensing
{
  using System;
  using System.ComponentModel.Composition;
  using System.Collections.Generic;
  using System.Linq;

  using BRASATRA.Plugin;

  [Export]
  // Bevat generieke plugins die vanaf een specifieke plaats kunnen worden beheerd
  internal class PluginInstanceRegistry : IPluginRegistry
  {
    private readonly Dictionary<string, IList<RegistryEntry>> entries = new Dictionary<string, IList<RegistryEntry>>();

    public void Unregister(string key)
    {
      // Each instance is cast to IDisposable, so an instance that does not implement it throws
      // InvalidCastException before the key is removed.
      foreach (var v in this.GetAllInstances(key))
      {
        ((System.IDisposable)v).Dispose();
      }
      this.entries.Remove(key);
    }

    public void Register(string key, IPluginInstance instance, IEnumerable<String> scopes)
    {
      if (!this.entries.ContainsKey(key))
      {
        this.entries.Add(key, new List<RegistryEntry>());
      }
      this.entries[key].Add(new RegistryEntry(instance, scopes));
    }

    public IEnumerable<IPluginInstance> GetInstancesForScope(string key, string scope)
    {
      if (this.entries.ContainsKey(key))
      {
        // The query is lazy: it reads the key's list only when enumerated, so entries registered
        // later under the same key also appear.
        return (from a in this.entries[key] where a.Scopes.Contains(scope) select a.Instance);
      }
      // An unknown key yields an empty sequence instead of throwing.
      return new IPluginInstance[0];
    }

    private IEnumerable<IPluginInstance> GetAllInstances(string key)
    {
      if (this.entries.ContainsKey(key))
      {
        return (from a in this.entries[key] select a.Instance);
      }
      return new IPluginInstance[0];
    }

    private class RegistryEntry
    {
      private IPluginInstance instance;
      private IEnumerable<String> scopes;
      public RegistryEntry(IPluginInstance instance, IEnumerable<String> scopes)
      {
        Instance = instance;
        Scopes = scopes;
      }

      public IPluginInstance Instance
      {
        get
        {
          return instance;
        }
        private set
        {
          instance = value;
        }
      }

      public IEnumerable<String> Scopes
      {
        get
        {
          return scopes;
        }
        private set
        {
          scopes = value;
        }
      }
    }
  }
}
