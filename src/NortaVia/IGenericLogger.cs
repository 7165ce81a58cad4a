namespace NortaVia
{
    /// <summary>
    /// Receives the log lines of the component and its importer.
    /// </summary>
    internal interface IGenericLogger
    {
        void AddLogEntry(string a_LogMessage);
    }
}
