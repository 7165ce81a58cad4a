/*
 * Reads string and integer values through Registry.GetValue using full key paths that include the
 * hive name.
 */
using Microsoft.Win32;

namespace BelraRel.SVData
{
    public class RegistrySystem : IRegistrySystem
    {
        public string ReadRegistryValueString(string keyName, string valueName)
        {
            var value = Registry.GetValue(keyName, valueName, null);
            if (value != null)
            {
                // The cast throws InvalidCastException if the stored value is not a string, for
                // example a DWORD.
                return (string)value;
            }

            return null;
        }

        public int ReadRegistryValueInt(string keyName, string valueName, int defaultValue)
        {
            // GetValue returns defaultValue when the value name is missing and null when the key
            // is missing, so both cases yield defaultValue.
            var value = Registry.GetValue(keyName, valueName, defaultValue);
            if (value != null)
            {
                return (int)value;
            }

            return defaultValue;
        }
    }
}
