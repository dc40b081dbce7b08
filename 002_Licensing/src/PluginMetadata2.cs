namespace Licensing
{
  using System.Collections.Generic;
  using System.ComponentModel.Composition;
  using System.Linq;

  using BRASATRA.Plugin;

  [Export]
  internal class PluginMetadata2 : IAudienceMap
  {
    private readonly IDictionary<LoopMode, IEnumerable<string>> channelScopes;
    private readonly IEnumerable<string> defaultScopes;

    /// <summary>
    /// The host modules by kind of system (Once a loudspeaker, Repeat a line array, Hold a cluster), named as the plugins
    /// name them: every kind has those that the module handlers give sound sources and documents alike, a line array also
    /// those that they give line arrays only. Every plugin of a kind is registered under all of its modules, so the
    /// scopes in which the host asks each plugin for a model of its own ("Notifications", "AdditionalReportContent")
    /// are not among them.
    /// </summary>
    public PluginMetadata2()
    {
      this.defaultScopes = new[] { "UndoHistory", "UnitSystem", "PositionOrientation", "VirtualDSP.OutputFilterAccess", "VirtualDSP.OutputChannelsAccess", "Persistence", "SecondaryProperties" };
      IEnumerable<string> lineArray = this.defaultScopes.Concat(new[] { "SystemDefinitionFilterData", "LineArrayMechanics", "LineArraySplayAngles", "LineArraySuspension", "LineArrayElements" }).ToArray();
      this.channelScopes = new Dictionary<LoopMode, IEnumerable<string>> { { LoopMode.Once, this.defaultScopes }, { LoopMode.Repeat, lineArray }, { LoopMode.Hold, this.defaultScopes } };
    }

    public IDictionary<LoopMode, IEnumerable<string>> ChannelScopes
    {
      get
      {
        return this.channelScopes;
      }
    }

    public IEnumerable<string> DefaultScopes
    {
      get
      {
        return this.defaultScopes;
      }
    }
  }
}
