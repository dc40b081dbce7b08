using Microsoft.Win32;
using S4.Core;

namespace Geometry
{
    /// <summary>
    /// Reads one value out of the registry (the database service host's paths). A key or value
    /// that does not exist gives an empty Optional.
    /// </summary>
    public class RegistryValueGetter
    {
        /// <param name="keyName">The full key name, starting with the root (HKEY_LOCAL_MACHINE\...).</param>
        public Optional<string> GetValue(string keyName, string valueName)
        {
            object value = Registry.GetValue(keyName, valueName, null);
            return value == null ? Optional<string>.None() : Optional<string>.Some(value.ToString());
        }
    }
}
