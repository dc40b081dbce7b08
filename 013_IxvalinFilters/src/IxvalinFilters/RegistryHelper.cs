using System;

namespace IxvalinFilters
{
  /// <summary>
  ///   Registry Extensions.
  /// </summary>
  public static class RegistryHelper
  {
    /// <summary>
    ///     Reads the specific key from the given path in the registry.
    /// </summary>
    /// <param name="path">
    ///   The path of the registry key.
    /// </param>
    /// <param name="key">
    ///   The registry key.
    /// </param>
    /// <returns>
    ///   The value of the registry key.
    /// </returns>
    public static string GetRegistryValue(string path, string key)
    {
      // A missing value or key yields an empty string here. So does a value that is actually
      // empty, and that case is also rejected.
      string result = (Microsoft.Win32.Registry.GetValue(path, key, string.Empty) ?? string.Empty).ToString();

      if (result == string.Empty)
        throw new ArgumentException(string.Format("Can not access registry key {0}/{1}. Does it exist?", path, key));

      return result;
    }
  }
}
