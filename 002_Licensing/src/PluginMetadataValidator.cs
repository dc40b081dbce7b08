/*
 * Decides whether serialized plugin metadata is usable for a given loop mode. Empty or null text
 * passes, and text that fails to deserialize fails. Otherwise every plugin record must pass
 * IsSupported. A plugin passes at once when it is not required for this product. If it is
 * required, all its mandatory modules must be in the scopes for the mode, and all its optional
 * modules must be in some mode's scopes or in the default scopes.
 */
namespace Licensing
{
    using BRASATRA.Focus.Sync;
    using global::Geometry;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using System.Linq;

    [Export]
    internal class PluginMetadataValidator : ITextMatcher
    {
        private const string ProductKey="Focus";
        private readonly IAudienceMap pluginModules;

        public PluginMetadataValidator(IAudienceMap pluginModules){
            ArgumentGuard.ThrowIfNullNamed(pluginModules, "pluginModules");
            this.pluginModules=pluginModules;
        }

        public bool ValidateMetadata(string metadata, LoopMode mode){
            if(string.IsNullOrEmpty(metadata)){
                return true;
            }

            IEnumerable<PersistedPluginMetadata> source;
            try{
                source=PersistedPluginMetadata.Deserialize(metadata);
            }
            catch(Exception){
                return false;
            }
            return source.All(item => this.IsSupported(item, mode));
        }

        private bool IsSupported(PersistedPluginMetadata metadata, LoopMode mode){
            // A plugin counts as required when NecessaryForGll differs from whether "Focus" is
            // listed as an exception. For example, true with no exception is required, while true
            // with "Focus" listed is not.
            bool notRequired=metadata.NecessaryForGll==metadata.ExceptionsFromNecessityForGll.Contains(ProductKey);
            bool result;
            if(notRequired){
                result=true;
            }
            else{
                // A required plugin that lists no modules at all fails.
                bool hasNoModules=!metadata.MandatoryModules.Any<string>()&&!metadata.OptionalModules.Any<string>();
                if(hasNoModules){
                    result=false;
                }
                else{
                    bool lacksMandatory=!metadata.MandatoryModules.All<string>(module => this.pluginModules.ChannelScopes[mode].Contains(module));
                    if(lacksMandatory){
                        result=false;
                    }
                    else{
                        // Optional modules are checked against the scopes of every mode together
                        // with the defaults, not just the current mode.
                        var knownScopes=this.pluginModules.ChannelScopes.SelectMany(entry => entry.Value).ToList<string>();
                        knownScopes.AddRange(this.pluginModules.DefaultScopes);
                        result=metadata.OptionalModules.All<string>(module => knownScopes.Contains(module));
                    }
                }
            }
            return result;
        }
    }
}
