/*
 * Contract for listing processor schemas, and for adding, finding and removing processor groups
 * and channel groups by schema or configuration id.
 */
namespace DspConfiguration {
    using System;
    using System.Collections.Generic;
    
    public interface IProcessorRepository: IDisposable {
        IEnumerable<ProcessorSchema> GetProcessors();
        int IndexOfGroup(ChannelGroup virtualDSPItem);
        ChannelGroup GetGroup(ProcessorSchema resource);
        ChannelGroup GetGroupById(Int64 configurationId);
        void AddGroup(ProcessorGroup configuration);
        void AddGroups(IList<ProcessorGroup> configurations);
        void RemoveGroup(Int64 configurationId);
        IEnumerable<ProcessorGroup> GetGroups();
    }}
