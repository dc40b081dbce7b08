/*
 * Flag update that refreshes the plugin metadata flag on a stored item. Items whose data type the
 * filter rejects are skipped. Otherwise the license is parsed from the wrapped bytes and the
 * provider's serialized metadata is stored under its key.
 */
namespace Licensing
{
    using s4fs;
    using s4sy;
    using System.ComponentModel.Composition;

    [Export]
    internal class PluginMetadataUpdate : IAttributeSource
    {
        private readonly INameProvider metadataProvider;
        private readonly IShapeParser shapeParser;
        private readonly IEntryFilter entryFilter;
        /// <summary>
        /// No dependencies, so this update runs in the first group of OrderedFlagUpdates.
        /// </summary>
        private readonly System.Collections.Generic.IEnumerable<string> dependencies=new string[0];

        public PluginMetadataUpdate(INameProvider metadataProvider, IShapeParser shapeParser, IEntryFilter entryFilter){
            this.metadataProvider=metadataProvider;
            this.shapeParser=shapeParser;
            this.entryFilter=entryFilter;
        }

        public System.Collections.Generic.IEnumerable<string> Dependencies{get{
            return this.dependencies;
        }
        }

        public string Name{get{
            return this.metadataProvider.MetadataKey;
        }
        }

        public bool Apply(IQueryResult item){
            bool isUnsupported=this.entryFilter.IsUnsupportedGll(item.DataType);
            bool result;
            if(isUnsupported){
                result=false;
            }
            else{
                FileBundles.SystemDefinitionWrapper bundle=(FileBundles.SystemDefinitionWrapper)item.Data;
                eaba.License license=this.shapeParser.ParseShape(bundle.Data);
                // On a read error the stored value is the provider's error text, not JSON, and
                // PluginMetadataValidator then rejects it because it fails to deserialize.
                item.Flags[this.Name]=this.metadataProvider.GetMetadataEntry(license).Value;
                result=true;
            }
            return result;
        }
    }
}
