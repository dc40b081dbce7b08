namespace DspConfiguration {
    using System;
    using System.Collections.Generic;
    using S4.Core;
    using Identifier = S4.Core.ObjectId;
    using System.Linq;
    using System.ComponentModel;

    /// <summary>
    /// Defines a resource and its metadata.
    /// </summary>
    public class ChannelGroup {
        private readonly List<ChannelBlock> channelCountSchemas;
        private readonly Identifier idProperty;
        private readonly ProcessorSchema resource_property;
        private String udidLabel;

        public ChannelGroup(ProcessorSchema resourceConfiguration){
            this.idProperty = new Identifier();
            this.resource_property = resourceConfiguration;
            // The label starts as the processor's first output label and can be replaced later.
            this.udidLabel = resource_property.UndefinedChannelSchemaFirstOutputLabel;

            // Create a channel block for every channel schema
            this.channelCountSchemas = new List<ChannelBlock>();
            // Each block gets a fresh identifier number as its channel number.
            foreach(ChannelBlock channelSchemaToAdd in from schema in resourceConfiguration.ChannelSchemas select new ChannelBlock((int)new Identifier().Value, schema)){
                this.channelCountSchemas.Add(channelSchemaToAdd);
            }

            // if no config schema, or not enough schema found to fill out the maximum number of channels, pad to fill with the first
            var remaining = resourceConfiguration.ChannelCount - channelCountSchemas.Count;
            // Stops here when the schemas already fill or exceed ChannelCount, so there is never
            // any trimming.
            if (remaining < 1) return;

            for(int i=0; i<remaining; i++){
                // Throws InvalidOperationException if the processor has no channel schemas but
                // ChannelCount is above zero.
                ChannelBlock channelSchemaToAdd = new ChannelBlock((int)new Identifier().Value, resourceConfiguration.ChannelSchemas.First());
                this.channelCountSchemas.Add(channelSchemaToAdd);
            }
        }    
        
        /// <summary>
        /// Some uniquely used value.
        /// </summary>
        public Identifier Id { get { return idProperty; } }

        /// <summary>
        /// A label.
        /// </summary>
        public String Label {get { return udidLabel; }set { udidLabel = value; }}
        
        /// <summary>
        /// A ProcessorSchema describes the processor resource and what configuration settings it supports.
        /// </summary>
        public ProcessorSchema Resource { get { return resource_property; } } 
        
        /// <summary>
        /// The number of channels.
        /// </summary>
        public int CountItems { get { return channelCountSchemas.Count; } }

        /// <summary>
        /// The channels of this group.
        /// </summary>
        public IEnumerable<ChannelBlock> Channels { get { return channelCountSchemas; } } 

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Gets one of the channels
        /// </summary>
        public ChannelBlock GetChannel(int index)
        {
            // Throws ArgumentOutOfRangeException for an index outside 0 to CountItems minus 1.
            return channelCountSchemas[index];
        }

        private void OnPropertyChanged(String propertyName){
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
