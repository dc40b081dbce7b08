namespace IXVALIN.Statics.PluginAdapter
{
    /// <summary>
    /// The mode in which this adapter is operating.
    /// </summary>
    public enum Mode
    {
        /// <summary>
        /// Invalid mode, i.e., the plug-in adapter is not available.
        /// </summary>
        Invalid,

        /// <summary>
        /// The system is running in single-ended mode.
        /// </summary>
        Single,

        /// <summary>
        /// The system is running in dual-ended mode.
        /// </summary>
        Dual,
    }
}
