/*
 * Holds what is known about one loaded plugin: the assembly path, the plugin instance, the source
 * names and an enabled flag. All four are set once by the constructor because every setter is
 * private. The module handlers take PluginInstance from it to inject their models.
 */
namespace Licensing
{
  using System;
  using System.Collections.Generic;

  using BRASATRA.Plugin;
  using BRASATRA.SoundSources;

  internal class PluginRegistration
  {
    private string assemblyPath;
    private IPluginInstance pluginInstance;
    private IEnumerable<String> sourceNames;
    private bool enabled;
    public PluginRegistration(string assemblyPath, IPluginInstance pluginInstance, IEnumerable<String> sourceNames, bool enabled)
    {
      AssemblyPath = assemblyPath;
      PluginInstance = pluginInstance;
      // The sequence is stored as passed, so later changes made by the caller stay visible through
      // SourceNames.
      SourceNames = sourceNames;
      Enabled = enabled;
    }

    ///<summary>Assembly path.</summary>
    public String AssemblyPath
    {
      get
      {
        return assemblyPath;
      }
      private set
      {
        assemblyPath = value;
      }
    }

    ///<summary>Loaded plugin.</summary>
    public IPluginInstance PluginInstance
    {
      get
      {
        return pluginInstance;
      }
      private set
      {
        pluginInstance = value;
      }
    }

    ///<summary>Source names.</summary>
    public IEnumerable<String> SourceNames
    {
      get
      {
        return sourceNames;
      }
      private set
      {
        sourceNames = value;
      }
    }

    /// <summary>
    /// Set only at construction; nothing in this class changes it afterwards.
    /// </summary>
    public Boolean Enabled
    {
      get
      {
        return enabled;
      }
      private set
      {
        enabled = value;
      }
    }
  }
}
