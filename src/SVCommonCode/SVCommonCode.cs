using Microsoft.Win32;

namespace SVCommonCode
{
    /// <summary>
    /// The host's log callback; a_Parent is the value the host handed in with it.
    /// </summary>
    public delegate void QueryLogCallback(int a_Parent, string a_Message);

    /// <summary>
    /// The host's authentication callback, answered from the test number and seconds it is given.
    /// </summary>
    public delegate int COMAuthCallback(int a_Parent, int a_TestHackNum, int a_TestSeconds);

    public static class SVGenericUtils
    {
        /// <summary>
        /// Returns the default when the key or the value is missing.
        /// </summary>
        public static object RegistryGetValue(string a_KeyName, string a_ValueName, object a_DefaultValue)
        {
            return Registry.GetValue(a_KeyName, a_ValueName, a_DefaultValue) ?? a_DefaultValue;
        }
    }
}
