/*
 * Builds the pluginMetadata flag for a license by reading the plugins it lists and serializing
 * them as a JSON array of PersistedPluginMetadata records. Each plugin is mapped field by field:
 * its enabled state becomes the necessity flag, its requirements the exception list, its
 * dependencies the mandatory modules and its tags the optional modules. Any failure while reading
 * or serializing is turned into an error text that becomes the flag value, so nothing is thrown.
 */
namespace Licensing
{
    using BRASATRA.Focus.Sync;
    using s4fs;
    using global::Geometry;
    using System;
    using System.ComponentModel.Composition;
    using System.Linq;

    [Export]
    internal class PluginMetadataProvider : INameProvider
    {
        private readonly IRecordStream pluginReader;

        public PluginMetadataProvider(IRecordStream pluginReader){
            ArgumentGuard.ThrowIfNullNamed(pluginReader, "pluginInfoFactory");
            this.pluginReader=pluginReader;
        }

        public ItemFlag GetMetadataEntry(eaba.License license){
            return new ItemFlag(this.MetadataKey, this.ReadMetadata(license));
        }

        public string MetadataKey{get{
            return "pluginMetadata";
        }
        }

        private string ReadMetadata(eaba.License license){
            string result;
            try{
                // The query is lazy, so plugin reading actually runs inside Serialize, and its
                // exceptions are caught below too.
                result=PersistedPluginMetadata.Serialize(from plugin in this.pluginReader.ReadPlugins(license)select new PersistedPluginMetadata{
                        DefaultName = plugin.Name,
                        Version = plugin.Version,
                        NecessaryForGll = plugin.IsEnabled,
                        ExceptionsFromNecessityForGll = plugin.Requirements.ToArray<string>(),
                        MandatoryModules = plugin.Dependencies.ToArray<string>(),
                        OptionalModules = plugin.Tags.ToArray<string>()
                    });
            }
            catch(Exception exception){
                result=string.Format("Error retrieving metadata from Gll: {0}", exception.Message);
            }
            return result;
        }
    }
}
