namespace Licensing
{
    /// <summary>
    /// The parts of the project that a report includes, as the report options dialog sets them.
    /// </summary>
    public struct FlagSet
    {
        /// <summary>
        /// Plain value type, so assignment copies all the flags.
        /// </summary>
        public bool IncludeHeader;
        public bool IncludeAudienceZones;
        public bool IncludeAudienceZoneData;
        public bool IncludeSideView;
        public bool IncludeSources;
        public bool IncludeExpertData;
        public bool IncludeLegend;
        public bool IncludeReceivers;
        /// <summary>
        /// Whether the date goes into the report's file name.
        /// </summary>
        public bool AppendDate;
    }
}
