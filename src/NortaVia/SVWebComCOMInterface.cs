/*
 * Declares the calls SolnoRen makes on SVWebCom through COM; the fixed Guid gives the interface a
 * stable identity, and its member order sets the exported layout clients bind to.
 */
using System.Runtime.InteropServices;
using SVCommonCode;

namespace NortaVia
{
    /// <summary>
    /// The COM interface through which SolnoRen calls SVWebCom.
    /// </summary>
    [ComVisible(true),
        Guid("3F0C9A52-7D1E-4B86-9E2A-51C4D8B6E713")]
    public interface SVWebComCOMInterface
    {
        int SetLogCallback(int a_CallbackPtr, int a_LogParentPtr, int a_LogDetail);
        /// <summary>
        /// COM has no overloading, so type library export gives this second SetLogCallback a
        /// decorated name.
        /// </summary>
        int SetLogCallback(QueryLogCallback a_LogCallback, int a_LogParentPtr, COMAuthCallback a_LogDetail);
        void UpdateProcessingStatus(string a_iDocNumber, string a_QuoteNumber, int a_ErrorCount);
        void AddProcessingError(string a_iDocNumber, string a_QuoteNumber, string a_ErrorMessage, int a_ErrorCode);
        int COMGetPendingPushOrderCount(int a_AuthIDNumber, int a_AuthIDPIN, int a_DataIDNumber);
        int COMGetPushOrders(string a_Path);
        void COMSubmitPushOrderStatuses(string a_Path);
        int COMGetKeyCustomerDetails(int a_AuthIDNumber, int a_AuthIDPIN, int a_DataIDNumber, string a_DatabaseName, string a_Path);
        void COMCompleteSession();
    }
}
