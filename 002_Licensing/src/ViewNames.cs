namespace Licensing
{
    /// <summary>
    /// Defines names of well-known views.
    /// </summary>
    class ViewNames
    {
        /// <summary>
        /// Sideview
        /// </summary>
        public const string SideView = "SideView";

        /// <summary>
        /// Settings / GlobalFilter
        /// </summary>
        public const string GlobalFilter = "GlobalFilter";

        /// <summary>
        /// Object Properties / Project Properties
        /// </summary>
        public const string ProjectProperties = "ProjectProperties";

        /// <summary>
        /// Object properties
        /// </summary>
        public const string ObjectProperties = "ObjectProperties";

        /// <summary>
        /// Topview
        /// </summary>
        public const string TopView = "TopView";

        /// <summary>
        /// Layer 'Distribution'
        /// </summary>
        public const string Distribution = "Distribution";

        /// <summary>
        /// Layer 'Filter'
        /// </summary>
        public const string Filter = "Filter";

        /// <summary>
        /// Layer 'Rigging'
        /// </summary>
        public const string Rigging = "Rigging";

        /// <summary>
        /// Layer 'Frequency Response'
        /// </summary> 
        public const string FrequencyResponse = "FrequencyResponse";

        /// <summary>
        /// Layer 'Level'
        /// </summary> 
        public const string Levels = "Levels";

        /// <summary>
        /// Layer 'Time Of Arrival'
        /// </summary> 
        public const string TimeOfArrival = "TimeOfArrival";

        /// <summary>
        /// Layer 'SecondaryProperties'
        /// </summary> 
        public const string SecondaryProperties = "SecondaryProperties";
    }
}
