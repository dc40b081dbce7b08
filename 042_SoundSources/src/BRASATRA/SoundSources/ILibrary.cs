using System.Collections.Generic;
using System;

namespace BRASATRA.SoundSources
{

  /// <summary>
  /// Interface of the library class.
  /// </summary>
  public interface ILibrary
  {
    /// <summary>
    /// Gets a list of all files of this library (always with file extension), or empty list.
    /// </summary>
    /// <returns>A list with file names, never <c>null</c>. The list can be empty.</returns>
    List<string> GetFiles();
    /// <summary>
    /// Gets the message to be displayed on the library installation program.
    /// </summary>
    /// <returns>A message, never <c>null</c>.</returns>
    string GetInstallationMessage();
    /// <summary>
    /// Gets the data to be installed out of this library.
    /// </summary>
    /// <returns>An array of bytes, can be null.</returns>
    byte[] GetInstallationData();
    /// <summary>
    /// Sets the installation data interpreted according to eventually subdirectories of files.
    /// </summary>
    /// <param name="installationData">The same data as requested by <see cref="GetInstallationData"/>, can be <c>null</c>.</param>
    /// <param name="errorMessage">This method has to return an error message or <c>null</c> if no error has occured.</param>
    /// <returns>True on success, false on error.</returns>
    bool SetInstallationData(byte[] installationData, out string errorMessage);
    /// <summary>
    /// Sets the language in this library.
    /// </summary>
    /// <param name="langCode">The language code as in "en", "de" or "fr".</param>
    void SetLanguage(string langCode);
    /// <summary>
    /// Sets the system's decimal separator as a <see cref="IFormatProvider"/>.
    /// </summary>
    /// <param name="formatProvider">The required decimal separator.</param>
    /// <remarks>The assembly BRASATRA.Core 1.1.0 will interpret formatProvider directly to determine the appropriate decimal separator in the configuration files. It is not necessary to use it manually, other than in console applications.</remarks>
    void SetFormatProvider(IFormatProvider formatProvider);
    /// <summary>
    /// Gets the name of the sound source (without version number) as it is required in SSM2Manager.sourceDLLName
    /// as well as in the SOUNDSOURCES_PATH\SOURCES directory.
    /// </summary>
    /// <returns>The name of the source library.</returns>
    string GetSystemName();
    /// <summary>
    /// Gets the system manufacturer and the version number of the system (example: "Manufacturer 1.1").
    /// </summary>
    /// <returns>The name of the source manufacturer and also version number.</returns>
    string GetSystemManufacturer();
    /// <summary>
    /// Gets data resolution of measurement results in mm (in the unit of microphone positions).
    /// </summary>
    /// <returns>Data resolution in mm.</returns>
    string GetDataResolution();
    /// <summary>
    /// Gets the recommended client version number for a client program. This is especially needed when uploading
    /// GetLA files, because directivities that are uploaded to GetLA must use the free space attenuation of the
    /// recommended client version. If the client is SITRAS B&amp;P, the clientProgram argument must be of the items
    /// that had been submitted to the source DLL or an empty string "" for SITRAS stand-alone.
    /// Future SITRAS clients such as SITRAS PPE will report their names and version numbers to all source DLLs and 
    /// the source DLL can respond accordingly.
    /// </summary>
    /// <param name="clientProgramName">The name of the client program, see remark above, or <see cref="string.Empty"/>.</param>
    /// <returns>Version number of the recommended client, or null.</returns>
    System.Version GetRecommendedClientVersion(string clientProgramName);
  }
}
