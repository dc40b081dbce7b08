namespace BRASATRA.Plugin.Units
{
    /// <summary>
    /// One quantity's unit in the current unit system.
    /// </summary>
    public interface IUnit
    {
        double ConvertToSI(double value);
        double ConvertFromSI(double value);

        /// <summary>
        /// The SI value shown in this unit, formatted for display.
        /// </summary>
        string ToFormattedUnitString(double value);

        /// <summary>
        /// The SI value of the text, or null when it does not parse.
        /// </summary>
        double? TryParseToSI(string text);

        string Symbol { get; }
    }
}
