/*
 * Adapts a QueryLogCallback delegate to IGenericLogger by passing the stored parent pointer value,
 * along with each message, back to the callback.
 */
using SVCommonCode;

namespace NortaVia
{
    internal class SVGenericLogger : IGenericLogger
    {
        private int m_LogParentPtr;
        private QueryLogCallback m_QueryLogCallback;

        public SVGenericLogger(int a_LogParentPtr, QueryLogCallback a_QueryLogCallback)
        {
            m_LogParentPtr = a_LogParentPtr;
            m_QueryLogCallback = a_QueryLogCallback;
        }

        public void AddLogEntry(string a_LogMessage)
        {
            // With no callback supplied, messages are dropped instead of throwing.
            if (m_QueryLogCallback != null)
            {
                m_QueryLogCallback(m_LogParentPtr, a_LogMessage);
            }
        }
    }
}
