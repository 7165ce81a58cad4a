namespace BelraRel.SVData
{
    /// <summary>
    /// Registry reads used for the SQL settings and the flags.
    /// </summary>
    public interface IRegistrySystem
    {
        string ReadRegistryValueString(string keyName, string valueName);
        int ReadRegistryValueInt(string keyName, string valueName, int defaultValue);
    }
}
