namespace BelraRel
{
    /// <summary>
    /// Severity of a log entry; lower values are the more severe.
    /// </summary>
    public enum LogLevel
    {
        Fatal = 0,
        Error,
        Warning,
        Information,
        Debug
    }
}
