using System.Collections.Generic;

namespace BRASATRA.SoundSources.DllInterfaceTypes
{
    /// <summary>
    /// Event for GLL configuration changed.
    /// </summary>
    /// <param name="sender">The object that has sent the event.</param>
    /// <param name="e">Event arguments.</param>
    public delegate void GllConfigurationChangedEvent(object sender, GllConfigurationChangedEventArgs e);

    /// <summary>
    /// Interface of the configuration class.
    /// </summary>
    public interface IConfiguration
    {
        /// <summary>
        /// This event will be fired if the GLL configuration has been changed.
        /// </summary>
        event GllConfigurationChangedEvent GllConfigurationChanged;

        /// <summary>
        /// Sets tempCelsius, pressure, humidity, and speed of sound for later table output.
        /// </summary>
        /// <param name="tempCelsius">Temperature in °C.</param>
        /// <param name="pressurePa">Air pressure in Pa.</param>
        /// <param name="humidity">Humidity in %.</param>
        /// <param name="speedOfSound">Speed of sound in m/s.</param>
        void SetAirProperties(double tempCelsius, double pressurePa, double humidity, double speedOfSound);

        /// <summary>
        /// Sets the unit of lengths for table output.
        /// </summary>
        /// <param name="toCurrentUnit">Factor to convert from internally saved lengths to the requested unit as in unit.</param>
        /// <param name="unit">
        /// Unit of length as an abbreviation.
        /// The normal unit is meter as in "m".
        /// </param>
        void SetUnitOfLength(double toCurrentUnit, string unit);

        /// <summary>
        /// Returns an array of bytes containing the current parameter configuration.
        /// </summary>
        /// <returns>Byte array with parameter configuration.</returns>
        byte[] GetConfiguration();

        /// <summary>
        /// Sets the configuration by using the specified parameter array.
        /// </summary>
        /// <param name="configuration">Byte array with parameter configuration.</param>
        void SetConfiguration(byte[] configuration);

        /// <summary>
        /// Gets the current GLL content as well as its LAError encoding.
        /// </summary>
        /// <param name="laData">GLL data.</param>
        /// <param name="iEncoding">GLL encoding of LAError directly from SSManager2.</param>
        /// <returns>True if device is available and no error occured.</returns>
        bool GetGllConfiguration(out byte[] laData, out int iEncoding);

        /// <summary>
        /// Returns true if the GLL configuration has been changed.
        /// </summary>
        /// <param name="resetFlag">If true, the flag is reset.</param>
        /// <returns>True if the flag was set.</returns>
        bool GetGllConfigurationChanged(bool resetFlag);

        /// <summary>
        /// Gets the current GLL file name.
        /// </summary>
        /// <returns>Name of GLL file, or empty string.</returns>
        string GetGllFileName();

        /// <summary>
        /// Creates a table with the current configuration.
        /// </summary>
        /// <returns>A list of TableRow, never <c>null</c>, can be empty.</returns>
        List<TableRow> CreateReportTable();
    }
}
