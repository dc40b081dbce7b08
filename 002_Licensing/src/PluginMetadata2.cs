namespace Licensing
{
  using System.Collections.Generic;
  using System.ComponentModel.Composition;

  using BRASATRA.Plugin;

  [Export]
  internal class PluginMetadata2 : IAudienceMap
  {
    private readonly IDictionary<LoopMode, IEnumerable<string>> channelScopes;
    private readonly IEnumerable<string> defaultScopes;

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
