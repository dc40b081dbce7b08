namespace s4dtg
{
    /// <summary>
    /// Physical sizes of the 2-D views (022 calls it njjc).
    /// </summary>
    public static class MetricUnits
    {
        /// <summary>
        /// Device units per inch of physical lengths (020, 022 called it hhdc); metres times
        /// DotsPerInch times 39.37… inches per metre give device units.
        /// </summary>
        public const double DotsPerInch = 72.0;
    }
}
