/*
 * Names a processor configuration and holds its channel groups. The id is stored as an int but
 * exposed as Int64. The groups list is copied on construction and handed out read-only.
 */
namespace DspConfiguration {
    using System;
    using System.Collections.Generic;
    using S4.Core;

    public class ProcessorGroup {
        private readonly int longConfigurationId_property;
        private String stringConfigurationName_property;
        private readonly List<ChannelGroup> channelGroups_property;

        public ProcessorGroup(int longConfigurationId, String stringConfigurationName, ICollection<ChannelGroup> channelGroups){
            this.longConfigurationId_property = longConfigurationId;
            this.stringConfigurationName_property = stringConfigurationName;
            this.channelGroups_property = new List<ChannelGroup>(channelGroups);
        }

        public Int64 LongConfigurationId { get { return longConfigurationId_property; } }
        public String StringConfigurationName {
            get { return stringConfigurationName_property;}
            set { stringConfigurationName_property = value; } 
        }
        /// <summary>
        /// Each call wraps the same internal list, so callers see later contents but cannot add or
        /// remove groups.
        /// </summary>
        public IList<ChannelGroup> ChannelGroups { get { return channelGroups_property.AsReadOnly(); } }
    }}
