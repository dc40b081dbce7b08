/*
 * Flag update that recomputes the system-role flag on a stored item. It parses the license from
 * the item's wrapped bytes and writes the mapper's flag value under the mapper's flag name. Items
 * whose data type the filter marks as unsupported are left untouched and reported as not applied.
 */
namespace Licensing
{
    using s4fs;
    using s4fsg;
    using s4sy;
    using System.ComponentModel.Composition;

    [Export]
    internal class DataTypeUpdate : IAttributeSource
    {
        private readonly SpeakerProfiles.IFlagProvider systemRoleMapper;
        private readonly IShapeParser shapeParser;
        private readonly IEntryFilter entryFilter;
        /// <summary>
        /// Empty, so OrderedFlagUpdates places this update in its first group of independent
        /// updates.
        /// </summary>
        private readonly System.Collections.Generic.IEnumerable<string> dependencies=new string[0];

        public DataTypeUpdate(SpeakerProfiles.IFlagProvider systemRoleMapper, IShapeParser shapeParser, IEntryFilter entryFilter){
            this.systemRoleMapper=systemRoleMapper;
            this.shapeParser=shapeParser;
            this.entryFilter=entryFilter;
        }

        public System.Collections.Generic.IEnumerable<string> Dependencies{get{
            return this.dependencies;
        }
        }

        public string Name{get{
            return this.systemRoleMapper.FlagName;
        }
        }

        public bool Apply(IQueryResult item){
            bool isUnsupported=this.entryFilter.IsUnsupportedGll(item.DataType);
            bool result;
            if(isUnsupported){
                result=false;
            }
            else{
                // Expects the item's data to be a SystemDefinitionWrapper; any other type throws
                // InvalidCastException here.
                FileBundles.SystemDefinitionWrapper bundle=(FileBundles.SystemDefinitionWrapper)item.Data;
                eaba.License license=this.shapeParser.ParseShape(bundle.Data);
                item.Flags[this.Name]=this.systemRoleMapper.CreateFlag(license).Value;
                result=true;
            }
            return result;
        }
    }
}
