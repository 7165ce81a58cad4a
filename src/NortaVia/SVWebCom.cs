/*
 * Connects a COM host to a web service for pending orders, key customer data and session logs. The
 * host first calls a SetLogCallback overload to supply a logger and a check callback. It then
 * calls COMGetPendingPushOrderCount or COMGetKeyCustomerDetails, which store the IDs and PIN that
 * later calls reuse. The order flow then runs COMGetPushOrders (open a session, write one XML file
 * per order, track a status per order), then UpdateProcessingStatus and AddProcessingError for
 * each order, then COMSubmitPushOrderStatuses and COMCompleteSession, which send the statuses and
 * collected logs under the session GUID. The public calls that contact the service first repeat
 * the callback check in CheckCOMAuthentication, and most entry points turn exceptions into log
 * entries instead of throwing them to the host.
 */
using System;
using Lion.DataServices.Security;
using NortaVia.LionSVWebServices;
using SVCommonCode;
using System.Linq; // For getting the size of PushOrder lines
using System.IO; // For exporting to XML
using System.Xml;
using System.Xml.Serialization; // For exporting to XML
using BelraRel;
using BelraRel.SVData;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Reflection;

namespace NortaVia
{
    /// <summary>
    /// Service to connect SolnoRen application with the Lion web service
    /// </summary>
    [ClassInterface(ClassInterfaceType.None),
        ComVisible(true),
        Guid("5A73C153-5B28-3F2B-84DF-6CF5E8C0BF1A")]
    public class SVWebCom : SVWebComCOMInterface
    {
        
        /// <summary>
        /// Used when the registry holds no URL; COMGetPendingPushOrderCount also compares against
        /// it to pick its connection log message.
        /// </summary>
        private const string C_DEFAULT_SERVICE_URL = "https://pushorderservice.example/SolnoRenDataServices.asmx";

        /// <summary>
        /// GetServiceURL reads the service URL from this key and value name, and writes the default
        /// back when the value is empty.
        /// </summary>
        private const string C_LIONPORTAL_REGPATH = "HKEY_CURRENT_USER\\Software\\SolnoRen Software Pty Ltd\\Clients\\LionPushOrders";
        private const string C_LIONPORTAL_V101_URL = "ServiceURLV101";

        /// <summary>
        /// Stays null until a SetLogCallback overload succeeds; until then the one-argument
        /// AddLogEntry drops messages, but the three-argument overload still records them in the
        /// session lists.
        /// </summary>
        private SVGenericLogger m_Logger;
        private IRegistrySystem m_Registry;
        /// <summary>
        /// Passed as the first argument to the check callback; CheckCOMAuthentication refuses to
        /// run while it is zero.
        /// </summary>
        private int m_LogParentPtr;
        /// <summary>
        /// Raw function pointer from the integer SetLogCallback overload, turned into a
        /// COMAuthCallback delegate on every check; only used when m_COMAuthCB is null.
        /// </summary>
        private int m_COMAuth;
        /// <summary>
        /// Delegate from the delegate SetLogCallback overload; when set it takes precedence over
        /// m_COMAuth.
        /// </summary>
        private COMAuthCallback m_COMAuthCB;

        /// <summary>
        /// Empty until COMGetPushOrders gets a session from the service; COMSubmitPushOrderStatuses
        /// and COMCompleteSession skip all service work while it is empty.
        /// </summary>
        private string m_SessionGUID;
        /// <summary>
        /// Set by COMGetPendingPushOrderCount, -1 after a failure, and compared only to log a
        /// warning in COMGetPushOrders.
        /// </summary>
        private int m_ExpectedPushOrderCount;
        /// <summary>
        /// Set to true by CheckCOMAuthentication once the callback returns the expected value;
        /// COMGetPushOrders will not fetch orders while it is false.
        /// </summary>
        private bool m_AuthCheck;

        /// <summary>
        /// Stored by InitCOMAuthentication. COMGetPushOrders, the status submission and session
        /// completion reuse them without taking credentials again, so an earlier call must set
        /// them.
        /// </summary>
        private int m_AuthIDNumber;
        private int m_DataIDNumber;
        private int m_AuthIDPIN;

        /// <summary>
        /// Entries with code 0 go to the first list and every other code goes to the error list;
        /// COMCompleteSession sends each list as a separate batch.
        /// </summary>
        private List<LogItem> m_LionLogList;
        private List<LogItem> m_LionErrorLogList;

        /// <summary>
        /// Keyed by GetPushOrderKey; filled by COMGetPushOrders and never cleared by any method
        /// here, so entries last for the life of the instance.
        /// </summary>
        private Dictionary<string, PushOrderStatus> m_ProcessStatusDict;

        /// <summary>
        /// Constructor of SVWebCom class
        /// </summary>
        public SVWebCom()
        {
            m_Logger = null;
            m_LogParentPtr = 0;
            m_COMAuth = 0;
            m_COMAuthCB = null;

            m_SessionGUID = "";
            m_ExpectedPushOrderCount = 0;
            m_AuthCheck = false;

            m_AuthIDNumber = 0;
            m_DataIDNumber = 0;
            m_AuthIDPIN = 0;

            m_LionLogList = new List<LogItem>();
            m_LionErrorLogList = new List<LogItem>();

            m_ProcessStatusDict = new Dictionary<string, PushOrderStatus>();

            // The same registry helper is handed to the key customer importer, so reads there and
            // here share one instance.
            m_Registry = new RegistrySystem();
        }

        /// <summary>
        /// Records the credentials and runs the callback check. Any exception from the check is
        /// logged with code 103 and turned into false, so callers see only a boolean.
        /// </summary>
        private bool InitCOMAuthentication(int a_AuthIDNumber, int a_AuthIDPIN, int a_DataIDNumber)
        {
            // These two lines go through the three-argument overload with code 0, so they also
            // land in the session log that COMCompleteSession submits.
            AddLogEntry(string.Format("CyviFen service started: Version : {0}", typeof(SVWebCom).Assembly.GetName().Version), "Connecting", 0);
            AddLogEntry("Path: " + Path.GetDirectoryName(Assembly.GetExecutingAssembly().GetName().CodeBase), "Connecting", 0);

            try 
            {
                // Store the data
                m_AuthIDPIN = a_AuthIDPIN;
                // The values are stored before the check runs, so later calls reuse them even if
                // the check fails.
                m_AuthIDNumber = a_AuthIDNumber;
                m_DataIDNumber = a_DataIDNumber;

                CheckCOMAuthentication(a_AuthIDNumber);
            }
            catch (Exception ex)
            {
                AddLogEntry("Exception initialising connection: " + ex.Message, "InitCOMAuthentication", 103);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Writes the message to the host logger when one is set, then keeps a timestamped copy in
        /// the error list when the code is nonzero, or in the normal list when it is zero, for
        /// later submission.
        /// </summary>
        private void AddLogEntry(string a_LogMessage, string a_Category, int a_ErrorCode)
        {
            AddLogEntry(a_LogMessage);

            LogItem newLog = new LogItem();
            newLog.Code = a_ErrorCode;
            newLog.Message = a_LogMessage;
            newLog.Category = a_Category;
            newLog.LogTime = DateTime.Now;

            // Example: code 103 goes to m_LionErrorLogList, code 0 to m_LionLogList; no entry is
            // ever in both.
            if (a_ErrorCode != 0)
            {
                m_LionErrorLogList.Add(newLog);
            }
            else
            {
                m_LionLogList.Add(newLog);
            }

        }

        /// <summary>
        /// Forwards to the host logger only; nothing is stored for submission.
        /// </summary>
        private void AddLogEntry(string a_LogMessage)
        {
            if (m_Logger != null)
            {
                m_Logger.AddLogEntry(a_LogMessage);
            }
        }

        /// <summary>
        /// Method that returns unique key to track the push order status
        /// </summary>
        /// <param name="a_iDocNumber"></param>
        /// <param name="a_QuoteNumber"></param>
        /// <returns></returns>
        private string GetPushOrderKey(string a_iDocNumber, string a_QuoteNumber)
        {
            // Example: iDoc "100" and quote "200" give "100_:_200"; two orders with both numbers
            // equal share one key.
            return string.Format("{0}_:_{1}", a_iDocNumber, a_QuoteNumber);
        }


        /// <summary>
        /// This method is used to execute a function in SolnoRen to check
        /// the correct operation of the service.
        /// </summary>
        /// <param name="a_TestHackNum"></param>
        private void CheckCOMAuthentication(int a_TestHackNum)
        {
            // Initialise the connection variables (should be called first)
            if (
                ((m_COMAuth == 0) && (m_COMAuthCB == null)) ||
                (m_LogParentPtr == 0))
            {
                // Needs SetLogCallback to have run: m_LogParentPtr must be nonzero and at least
                // one of the pointer or the delegate must be set.
                throw new Exception("Connection error 0");
            }

            // Create the delegate for the function
            COMAuthCallback cb;

            // A delegate supplied through the delegate overload wins; the raw pointer is only
            // converted when no delegate is stored.
            if (m_COMAuthCB != null)
            {
                cb = m_COMAuthCB;
            }
            else
            {
                var pfnCb = new IntPtr(m_COMAuth);
                try
                {
                    // A pointer that cannot be turned into a delegate is treated the same as no
                    // callback and ends in "Connection error 1".
                    cb = (COMAuthCallback)Marshal.GetDelegateForFunctionPointer(pfnCb, typeof(COMAuthCallback));
                }
                catch (System.Exception)
                {
                    cb = null;
                }
            }

            if (cb == null)
            {
                throw new Exception("Connection error 1");
            }

            // Invoke the function and check it's value
            DateTime startTime = DateTime.Now;
            // Worked example at 14:05:09 with a_TestHackNum 5000: testSeconds = 14 * (9 + 1) =
            // 140, expectedOp = (5000 % 2048) * 140 = 904 * 140 = 126560. During hour 0,
            // testSeconds and expectedOp are both 0.
            int testSeconds = (startTime.Hour) * (startTime.Second + 1);
            int expectedOp = a_TestHackNum % 2048;
            expectedOp *= testSeconds;

            // The callback gets the parent pointer, the raw number and testSeconds, and must
            // return exactly the product computed above, or "Connection error 2" is thrown.
            int retval = cb(m_LogParentPtr, a_TestHackNum, testSeconds);

            if (retval != (expectedOp))
            {
                throw new Exception("Connection error 2");
            }

            // The flag is set before the timing test, so it is already true even when the timing
            // test below throws.
            m_AuthCheck = true;
            DateTime endTime = DateTime.Now;

            // The callback round trip, timed from startTime, must finish within two seconds, or
            // "Connection error 3" is thrown.
            if (endTime > startTime.AddSeconds(2.0))
            {
                throw new Exception("Connection error 3");
            }

        }


        /// <summary>
        /// Exports the push order information into an XML file
        /// </summary>
        /// <param name="a_PushOrder"></param>
        /// <param name="a_Path"></param>
        private void ExportPushOrderToXML(PushOrder a_PushOrder, string a_Path)
        {
            // Example: iDoc "100" and quote "200" give "pushOrder_100_200.xml". Orders with the
            // same pair write to the same file.
            string xmlFileName = string.Format("pushOrder_{0}_{1}.xml", a_PushOrder.IDocNumber, a_PushOrder.QuotationNumber);
            using (PushOrderXMLExportable pushOrderFile = new PushOrderXMLExportable(a_PushOrder))
            {
                XmlSerializer serializer = new XmlSerializer(pushOrderFile.GetType());
                // a_Path is joined by plain concatenation, so it must end with a directory
                // separator. FileMode.Create overwrites an existing file of the same name.
                using (FileStream fs = File.Open(a_Path + xmlFileName, FileMode.Create, FileAccess.Write, FileShare.ReadWrite))
                {
                    serializer.Serialize(fs, pushOrderFile);
                }
            }
        }

        /// <summary>
        /// Serializes through KeyCustomerDetailsXMLExportable in the same way ExportPushOrderToXML
        /// does for orders.
        /// </summary>
        private void ExportKeyCustomerDetailsToXML(KeyCustomersResponse a_Response, string a_Path)
        {
            // The name always uses the fixed number shown, so each export overwrites the same
            // file.
            string xmlFileName = string.Format("keyCustomerDetails_{0}.xml", 123456);
            using (KeyCustomerDetailsXMLExportable kcDetailsFile = new KeyCustomerDetailsXMLExportable(a_Response))
            {
                XmlSerializer serializer = new XmlSerializer(kcDetailsFile.GetType());
                using (FileStream fs = File.Open(a_Path + xmlFileName, FileMode.Create, FileAccess.Write, FileShare.ReadWrite))
                {
                    serializer.Serialize(fs, kcDetailsFile);
                }
            }
        }

        /// <summary>
        /// Method that sets up the logging
        /// </summary>
        /// <param name="a_LogParentPtr">Pointer to the logging parent</param>
        /// <param name="a_CallbackPtr">Pointer to the logging callback procedure</param>
        /// <param name="a_LogDetail">Pointer to the logging detail callback procedure</param>
        /// <returns>TRUE if successful, otherwise FALSE</returns>
        public int SetLogCallback(int a_CallbackPtr, int a_LogParentPtr, int a_LogDetail)
        {
            // Each pointer arrives as an int and becomes an IntPtr. An invalid logging pointer
            // makes delegate creation throw, and the method then returns 0.
            try
            {
                // Stored before the delegate is built, so the parent pointer is kept even when
                // this call returns 0.
                m_LogParentPtr = a_LogParentPtr;

                var pfnCb = new IntPtr(a_CallbackPtr);
                m_Logger = new SVGenericLogger(a_LogParentPtr, (QueryLogCallback)Marshal.GetDelegateForFunctionPointer(pfnCb, typeof(QueryLogCallback)));
                // Stored as a raw pointer and converted only later in CheckCOMAuthentication, so a
                // bad value here shows up as "Connection error 1" on the first check, not as a 0
                // return.
                m_COMAuth = a_LogDetail;

                return 1;
            }
            catch (Exception)
            {
                return 0;
            }
        }

        /// <summary>
        /// Method to validate the address of the logging and the callback address
        /// </summary>
        /// <param name="a_LogCallback">Delegate to the logging callback procedure</param>
        /// <param name="a_LogParentPtr">Pointer to the logging parent</param>
        /// <param name="a_LogDetail">Delegate to logging detail callback procedure</param>
        /// <returns></returns>
        public int SetLogCallback(QueryLogCallback a_LogCallback, int a_LogParentPtr, COMAuthCallback a_LogDetail)
        {
            // Same setup as the integer overload, but takes ready delegates. This is the delegate
            // CheckCOMAuthentication prefers over any stored pointer.
            try
            {
                m_LogParentPtr = a_LogParentPtr;

                m_Logger = new SVGenericLogger(a_LogParentPtr, a_LogCallback);
                m_COMAuthCB = a_LogDetail;

                return 1;
            }
            catch (Exception)
            {
                return 0;
            }
        }

        /// <summary>
        /// Update the processing status with the number of errors encountered.
        /// </summary>
        /// <param name="a_iDocNumber">Lion iDoc Number</param>
        /// <param name="a_QuoteNumber">Lion Quote Number</param>
        /// <param name="a_ErrorCount">Number of errors</param>
        public void UpdateProcessingStatus(string a_iDocNumber, string a_QuoteNumber, int a_ErrorCount)
        {
            // Moves the order's status from unknown (-1) to tracked, with room for a_ErrorCount
            // errors. An unknown key or a second call for the same order throws, and the catch
            // logs it with code 100.
            try
            {
                m_ProcessStatusDict[GetPushOrderKey(a_iDocNumber, a_QuoteNumber)].SetErrorCount(a_ErrorCount);
            }
            catch (Exception ex)
            {
                AddLogEntry(string.Format("Exception updating status [{0},{1}]: {2}", a_iDocNumber, a_QuoteNumber, ex.Message), "GetPushOrders", 100); 
            }
        }

        /// <summary>
        /// Records one error for an order. UpdateProcessingStatus must have run for the key with
        /// room for this error, otherwise PushOrderStatus.AddError throws. No exception is caught
        /// here, so failures reach the caller.
        /// </summary>
        public void AddProcessingError(string a_iDocNumber, string a_QuoteNumber, string a_ErrorMessage, int a_ErrorCode)
        {
            string pushOrderKey = GetPushOrderKey(a_iDocNumber, a_QuoteNumber);
            AddLogEntry(string.Format("Processing error encountered [{0}: {1}]: {2}", a_ErrorCode, a_ErrorMessage, pushOrderKey), "GetPushOrders", 100);
            m_ProcessStatusDict[pushOrderKey].AddError(a_ErrorMessage, a_ErrorCode);
        }

        /// <summary>
        /// Writes one code-0 line per tracked order. Example: OrderIndex 2, quote "Q7", ErrorCount
        /// 3 gives "Processing order 2 [Q7] - Failed with 3 errors".
        /// </summary>
        private void UpdateProcessingLog()
        {
            try
            {
                string statusString;
                foreach (KeyValuePair<string, PushOrderStatus> dictEntry in m_ProcessStatusDict)
                {
                    PushOrderStatus pushOrderStatus = dictEntry.Value;
                    // -1 means UpdateProcessingStatus never ran for the order; 0 means it ran and
                    // no errors were added; any higher value is the number of AddProcessingError
                    // calls.
                    switch (pushOrderStatus.ErrorCount)
                    {
                        case -1:
                            statusString = string.Format("{0} [{1}] - Status unknown", pushOrderStatus.OrderIndex, pushOrderStatus.QuoteNumber);
                            break;
                        case 0:
                            statusString = string.Format("{0} [{1}] - Success", pushOrderStatus.OrderIndex, pushOrderStatus.QuoteNumber);
                            break;
                        default:
                            statusString = string.Format("{0} [{1}] - Failed with {2} errors", pushOrderStatus.OrderIndex, pushOrderStatus.QuoteNumber, pushOrderStatus.ErrorCount);
                            break;

                    }
                    AddLogEntry(string.Format("{0}{1}", "Processing order ", statusString), "GetPushOrders", 0);
                }
            }
            catch (Exception ex)
            {
                AddLogEntry("Exception updating process log: " + ex.Message, "GetPushOrders", 101);
            }
        }

        /// <summary>
        /// Gets the response status from the synchronous web service. Used
        /// to determine whether the message was sent successfully.
        /// </summary>
        /// <param name="a_Response"></param>
        /// <returns></returns>
        private bool WebServiceResponseSuccess(NortaVia.LionSVWebServices.Response a_Response)
        {
            // Success is an exact, case-sensitive match on the status text; any other text counts
            // as failure.
            return (a_Response.Status == "Success");
        }

        /// <summary>
        /// Gets the message from the response object sent by the web service
        /// </summary>
        /// <param name="a_Response">Response object</param>
        /// <returns>Response message</returns>
        private string GetWebServiceResponseMessage(NortaVia.LionSVWebServices.Response a_Response)
        {
            // All messages are joined with no separator, e.g. "A" and "B" give "AB"; with no
            // messages the status text is returned instead.
            if (a_Response.Messages.Count() > 0)
            {
                string responseErrors = "";
                foreach (string message in a_Response.Messages)
                {
                    responseErrors += message;
                }
                return responseErrors;
            }
            else
            {
                return (a_Response.Status);
            }
        }

        /// <summary>
        /// This function gets the URL access the solnoren web service.
        /// This is stored in the registry for maintenance purposes
        /// </summary>
        /// <returns></returns>
        private string GetServiceURL()
        {
            // An empty or missing registry value falls through to the default below.
            string url = (string)SVGenericUtils.RegistryGetValue(C_LIONPORTAL_REGPATH, C_LIONPORTAL_V101_URL, "");
            if (string.IsNullOrEmpty(url))
            {
                url = C_DEFAULT_SERVICE_URL;
                // The default is written back, so the URL can later be edited in the registry and
                // later reads find it there.
                Microsoft.Win32.Registry.SetValue(C_LIONPORTAL_REGPATH, C_LIONPORTAL_V101_URL, url);
            }

            return url;
        }

        /// <summary>
        /// Retrieves and set the number of pending push orders
        /// </summary>
        /// <param name="a_AuthIDNumber">Lion Authorisation ID</param>
        /// <param name="a_AuthIDPIN">Lion Authorisation PIN</param>
        /// <param name="a_DataIDNumber">Logon ID</param>
        /// <returns>Number of pending pushorders</returns>
        public int COMGetPendingPushOrderCount(int a_AuthIDNumber, int a_AuthIDPIN, int a_DataIDNumber)
        {
            // Reset first, so a failed call never leaves the count from an earlier call in place.
            m_ExpectedPushOrderCount = 0;
            try
            {
                // A failed callback check returns -1 at once, without contacting the service.
                if (!InitCOMAuthentication(a_AuthIDNumber, a_AuthIDPIN, a_DataIDNumber))
                {
                    return -1;
                }

                using (SolnoRenDataServices svdServices = new SolnoRenDataServices())
                {
                    // Set the URL
                    var webServiceURL = GetServiceURL();
                    svdServices.Url = webServiceURL;

                    // Only picks the log message; both branches connect to the URL already set.
                    if (string.Compare(webServiceURL, C_DEFAULT_SERVICE_URL) == 0)
                    {
                        AddLogEntry("Connecting to default server", "Connecting", 0);
                    }
                    else
                    {
                        AddLogEntry("Connecting alternate server: " + webServiceURL, "Connecting", 0);
                    }

                    // Get the session id
                    AddLogEntry("Requesting data for account: " + a_DataIDNumber.ToString() + " using ID: " + a_AuthIDNumber.ToString(), "Connecting", 0);
                    // The ID and PIN are joined as "ID|PIN" before hashing, e.g. 1234 and 5678
                    // give "1234|5678". The same string is built in every call that hashes the
                    // credentials.
                    string strHash = CredentialHash.GetHash(m_AuthIDNumber.ToString() + "|" + m_AuthIDPIN.ToString());
                    var orderCountResponse = svdServices.GetPushOrderCountByLogin(m_DataIDNumber.ToString(), strHash);
                    // Check the response
                    if (string.IsNullOrEmpty(orderCountResponse.Value))
                    {
                        AddLogEntry("Failed to get push order count: " + GetWebServiceResponseMessage(orderCountResponse), "GetPushOrderCountByLogin", 102);
                        m_ExpectedPushOrderCount = -1;
                    }
                    else
                    {
                        AddLogEntry(string.Format("GetPushOrderCount: {0} Orders Pending", orderCountResponse.Value), "GetPushOrderCountByLogin", 0);
                        // An empty value takes the -1 branch above. A value that is not a whole
                        // number makes Int32.Parse throw, and the catch below turns that into -1
                        // as well.
                        m_ExpectedPushOrderCount = Int32.Parse(orderCountResponse.Value);
                    }
                }
            }
            catch (Exception ex)
            {
                AddLogEntry("Exception calling GetPushOrderCount: " + ex.Message, "GetPushOrderCountByLogin", 103);
                m_ExpectedPushOrderCount = -1;
            }

            // Returns the pending count, or -1 after any failure.
            return m_ExpectedPushOrderCount;
        }

        /// <summary>
        /// Function to get the pending push orders and export to .xml files
        /// for SolnoRen to collect and process.
        /// </summary>
        /// <param name="a_Path">Path to export .xml files</param>
        /// <returns></returns>
        public int COMGetPushOrders(string a_Path)
        {
            // Stays 0 unless the service answers, so a failure before the fetch returns 0 and not
            // -1.
            int pushOrderCount = 0;
            try
            {
                // Uses the ID stored by an earlier credential call; before any such call, or
                // before SetLogCallback, this throws and nothing is fetched.
                CheckCOMAuthentication(m_AuthIDNumber);

                using (SolnoRenDataServices svdServices = new SolnoRenDataServices())
                {
                    // Set the URL
                    svdServices.Url = GetServiceURL();

                    // Get the session id
                    AddLogEntry("Initiating Session", "GetSessionGUID", 0);
                    string strHash = CredentialHash.GetHash(m_AuthIDNumber.ToString() + "|" + m_AuthIDPIN.ToString());
                    // The session GUID kept from here is what COMSubmitPushOrderStatuses and
                    // COMCompleteSession later require.
                    var sessionIDResponse = svdServices.GetSessionGUID(m_DataIDNumber.ToString(), strHash);
                    // Check the response
                    if (string.IsNullOrEmpty(sessionIDResponse.Value))
                    {
                        throw new Exception("Invalid Session ID: " + GetWebServiceResponseMessage(sessionIDResponse));
                    }
                    m_SessionGUID = sessionIDResponse.Value;
                    AddLogEntry(string.Format("Session GUID {0}", m_SessionGUID), "GetSessionGUID", 0);

                    // The session request has already been sent when this check runs, so
                    // m_SessionGUID is set even if this throws.
                    if (!m_AuthCheck)
                    {
                        throw new Exception("Connection error 4");
                    }

                    // Get the push order information
                    PushOrderResponse pushOrderResponse = svdServices.GetPushOrders(m_SessionGUID);
                    // The count is taken before any export, so when an export or dictionary step
                    // fails, the returned value is still the full count from the service.
                    pushOrderCount = pushOrderResponse.PushOrders.Count();
                    // A mismatch is only logged with code 0 and never stops the export; after a
                    // failed count call the expected value is -1, so any result gets this warning.
                    if (pushOrderCount != m_ExpectedPushOrderCount)
                    {
                        AddLogEntry(string.Format("Warning: PushOrder count doesn't match expected count {0}:{1}", pushOrderCount, m_ExpectedPushOrderCount), "GetPushOrders", 0);
                    }

                    // Export the push order information into .xml files for SolnoRen to process.
                    if (pushOrderCount > 0)
                    {
                        int iCount = 0;
                        // Each order is written to its own file, then tracked under its key with
                        // its position as OrderIndex. Dictionary.Add throws on a key already
                        // present, for example two orders sharing both numbers or a second call on
                        // the same instance. The outer catch then logs code 104 and the remaining
                        // orders are neither exported nor tracked.
                        foreach (PushOrder pushOrder in pushOrderResponse.PushOrders)
                        {
                            // Export order for SolnoRen processing
                            ExportPushOrderToXML(pushOrder, a_Path);

                            // Create a dictionary to track processing of the push order
                            m_ProcessStatusDict.Add(GetPushOrderKey(pushOrder.IDocNumber, pushOrder.QuotationNumber), new PushOrderStatus(pushOrder.IDocNumber, pushOrder.QuotationNumber, iCount));
                            iCount++;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure above ends up here, including the callback check, a missing session
                // and export errors.
                AddLogEntry("Exception getting push order data: " + ex.Message, "GetPushOrders", 104);
            }
            return pushOrderCount;
        }

        /// <summary>
        /// Submits the push order statuses
        /// </summary>
        /// <param name="a_Path"></param>
        public void COMSubmitPushOrderStatuses(string a_Path)
        {
            try
            {
                // The processing summary is logged before the session check, so it is written even
                // when no session exists.
                UpdateProcessingLog();

                // Submit the task statuses
                if (!string.IsNullOrEmpty(m_SessionGUID))
                {
                    // Runs only when a session exists; a failed check drops into the catch with
                    // code 105 and no statuses are sent.
                    CheckCOMAuthentication(m_AuthIDNumber);

                    using (SolnoRenDataServices svdServices = new SolnoRenDataServices())
                    {
                        // Set the URL
                        svdServices.Url = GetServiceURL();

                        AddLogEntry(string.Format("Submitting {0} statuses", m_ProcessStatusDict.Count()), "SubmitPushOrderStatus", 0);
                        // Nothing is sent when no orders are tracked, though the zero count is
                        // still logged above.
                        if (m_ProcessStatusDict.Count() > 0)
                        {
                            NortaVia.LionSVWebServices.PushOrderStatus[] pushOrderStatuses = new NortaVia.LionSVWebServices.PushOrderStatus[m_ProcessStatusDict.Count()];
                            int iCount = 0;
                            foreach (KeyValuePair<string, PushOrderStatus> dictEntry in m_ProcessStatusDict)
                            {
                                PushOrderStatus pushOrderStatus = dictEntry.Value;
                                pushOrderStatuses[iCount] = new NortaVia.LionSVWebServices.PushOrderStatus();
                                NortaVia.LionSVWebServices.PushOrderStatus status = pushOrderStatuses[iCount];
                                iCount++;

                                status.IDocNumber = pushOrderStatus.IDocNumber;
                                status.QuotationNumber = pushOrderStatus.QuoteNumber;
                                status.Status = "ProcessedBySolnoRen";
                                status.DateTime = DateTime.Now;
                                // Only orders with at least one recorded error carry messages;
                                // unknown (-1) and zero-error orders are both sent with null
                                // Errors.
                                if (pushOrderStatus.ErrorCount > 0)
                                {
                                    status.Errors = new string[pushOrderStatus.ErrorCount];
                                    int iErrorCount = 0;
                                    // Take bounds the copy to the errors actually added, since the
                                    // array from SetErrorCount can be longer than ErrorCount.
                                    // Example: room for 3 with 2 added sends 2 messages.
                                    foreach (PushOrderError pushOrderError in pushOrderStatus.Errors.Take(pushOrderStatus.ErrorCount))
                                    {
                                        status.Errors[iErrorCount] = pushOrderError.ErrorMessage;
                                        iErrorCount++;
                                    }
                                }
                                else
                                {
                                    status.Errors = null;
                                }
                            }

                            // All statuses go in one call; the reply is logged with code 0 on
                            // success and 110 otherwise. The tracked statuses are kept after
                            // sending.
                            var submitPushOrderResponse = svdServices.SubmitPushOrderStatus(m_SessionGUID, pushOrderStatuses); // Returns blocking
                            AddLogEntry("Submit status result: " + GetWebServiceResponseMessage(submitPushOrderResponse), "SubmitPushOrderStatus", WebServiceResponseSuccess(submitPushOrderResponse) ? 0 : 110);


                        }
                    }
                }
            }
            catch (Exception ex)
            {
                AddLogEntry("Exception submitting statuses: " + ex.Message, "SubmitPushOrderStatus", 105);
            }

        }

        private KeyCustomersResponse GetKeyCustomersResponseFromWebService()
        {
            // Runs the same session log line and credential hash as the order calls, but asks for
            // key customers directly by login and needs no session GUID.
            using (SolnoRenDataServices svdServices = new SolnoRenDataServices())
            {
                // Set the URL
                svdServices.Url = GetServiceURL();

                // Get the session id
                AddLogEntry("Initiating Session", "GetSessionGUID", 0);
                string strHash = CredentialHash.GetHash(m_AuthIDNumber.ToString() + "|" + m_AuthIDPIN.ToString());
                // The response is returned from inside the using block; the proxy is disposed
                // after the value is handed back.
                return svdServices.GetKeyCustomersByLogin(m_DataIDNumber.ToString(), strHash);
            }
        }

        private KeyCustomersResponse GetKeyCustomersResponseFromFile(string a_Filename)
        {
            AddLogEntry("Loading key customer details from file: " + a_Filename);
            // The file must hold a serialized KeyCustomersResponse, such as one written by the
            // debug dump in COMGetKeyCustomerDetails.
            XmlSerializer deserializer = new XmlSerializer(typeof(KeyCustomersResponse));
            XmlReaderSettings readerSettings = new XmlReaderSettings();
            // Reading refuses any DTD and resolves no external resources; a file containing a DTD
            // makes Deserialize throw.
            readerSettings.DtdProcessing = DtdProcessing.Prohibit;
            readerSettings.XmlResolver = null;
            using (StreamReader streamReader = new StreamReader(a_Filename))
            {
                return (KeyCustomersResponse)deserializer.Deserialize(XmlReader.Create(streamReader, readerSettings));
            }
        }

        private KeyCustomersResponse GetKeyCustomersResponse()
        {
            // A non-empty path in this registry flag reads key customers from that local file
            // instead of calling the service.
            string localRegXmlFile = m_Registry.ReadRegistryValueString(SolnoRenSettings.GetFlagsRegKeyName(SolnoRenSettings.FLAGS_CYVIFEN_LOCAL_XML_FILE), "");
            if (!string.IsNullOrEmpty(localRegXmlFile))
            {
                return GetKeyCustomersResponseFromFile(localRegXmlFile);
            }
            else
            {
                return GetKeyCustomersResponseFromWebService();
            }
        }

        private LogLevel GetLogLevel()
        {
            // Set log level from registry
            string strLevel = m_Registry.ReadRegistryValueString(SolnoRenSettings.GetFlagsRegKeyName(SolnoRenSettings.FLAGS_SV_DEBUG_LOG_LEVEL), "");
            int iLevel;
            // A non-numeric or empty value falls back to Information; a number below Fatal's value
            // becomes Fatal and one above Debug's becomes Debug, so Fatal must have the lower
            // value of the two.
            if (int.TryParse(strLevel, out iLevel))
            {
                if (iLevel < (int)LogLevel.Fatal)
                    return LogLevel.Fatal;

                if (iLevel > (int)LogLevel.Debug)
                    return LogLevel.Debug;

                return (LogLevel)iLevel;
            }
            else
            {
                return LogLevel.Information;
            }
        }

        /// <summary>
        /// Follows InnerException to the deepest exception and returns its message; with no inner
        /// exception it returns the outer message.
        /// </summary>
        private string GetInnermostMessage(System.Exception exc)
        {
            while (exc.InnerException != null)
            {
                exc = exc.InnerException;
            }
            return exc.Message;
        }

        /// <summary>
        /// Retrieves and updates key customer data.
        /// </summary>
        /// <param name="a_AuthIDNumber"></param>
        /// <param name="a_AuthIDPIN"></param>
        /// <param name="a_DataIDNumber"></param>
        /// <param name="a_DatabaseName"></param>
        /// <param name="a_Path"></param>
        /// <returns></returns>
        public int COMGetKeyCustomerDetails(int a_AuthIDNumber, int a_AuthIDPIN, int a_DataIDNumber, string a_DatabaseName, string a_Path)
        {
            // Set up Logging
            if (m_Logger != null)
            {
                // The static logger is set up only when a host logger exists. The setup runs
                // outside the try, so an exception here reaches the caller instead of returning
                // -1.
                SVStaticLogger.SetLoggerInstance(m_Logger);
                SVStaticLogger.SetLogLevel(GetLogLevel());
                SVStaticLogger.AddLogEntry(string.Format("Log level set to {0}.", SVStaticLogger.GetLogLevel().ToString()), LogLevel.Information);
            }

            int numUpdated = 0;
            try
            {
                // Stores the credentials that GetKeyCustomersResponseFromWebService then hashes,
                // so it must run before fetching.
                if (!InitCOMAuthentication(a_AuthIDNumber, a_AuthIDPIN, a_DataIDNumber))
                {
                    return -1;
                }

                // Comes either from the local file named in the registry or from the web service,
                // as chosen in GetKeyCustomersResponse.
                KeyCustomersResponse keyCustomersResponse = GetKeyCustomersResponse();

                if (keyCustomersResponse == null)
                {
                    throw new System.Exception("Failed to get key customers response from web service");
                }

                // Save a debug log of the CMR data which may help diagnose import issues. This may include some confidential information.
                if (GetLogLevel() == LogLevel.Debug)
                {
                    // Written only at Debug level. The file name joins the path, database name and
                    // a timestamp down to milliseconds, so each run gets a new file, and a_Path
                    // needs a trailing separator.
                    string debugLogFile = a_Path + "kc_" + a_DatabaseName + "_" + DateTime.Now.ToString("yyyy-MM-dd_HHmmss.fff") + ".xml";
                    XmlSerializer serializer = new XmlSerializer(keyCustomersResponse.GetType());
                    using (StreamWriter streamWriter = new StreamWriter(debugLogFile))
                    {
                        serializer.Serialize(streamWriter, keyCustomersResponse);
                    }
                    SVStaticLogger.AddLogEntry("Saved details to file: " + debugLogFile, LogLevel.Debug);
                }

                var importer = new SolnoRenDataImporter(m_Registry);
                // The importer's result is returned as the number updated; any exception from the
                // import makes the return value -1.
                numUpdated = importer.ImportKeyCustomerData(a_DatabaseName, keyCustomersResponse);
            }
            catch(System.Exception ex)
            {
                numUpdated = -1;
                string errorMessage = ex.Message;
                // The innermost message is logged, but the SQL check looks only at the direct
                // inner exception's type. Example: a wrapped SqlException whose deepest message
                // starts with "Invalid column name" also logs the database update hint.
                System.Exception innerEx = ex.InnerException;
                if (innerEx != null)
                {
                    errorMessage = GetInnermostMessage(ex);
                    if ((innerEx is System.Data.SqlClient.SqlException) && errorMessage.StartsWith("Invalid column name"))
                    {
                        SVStaticLogger.AddLogEntry("Database version may require updating. Please update database via the main SolnoRen program.", LogLevel.Fatal);
                    }
                }
                SVStaticLogger.AddLogEntry("Exception updating Key customer data data: " + errorMessage, LogLevel.Fatal);
            }

            return numUpdated;
        }

        /// <summary>
        /// Call to SolnoRen service to complete the running session
        /// </summary>
        public void COMCompleteSession()
        {
            try
            {
                // Does nothing without a session from COMGetPushOrders.
                if (!string.IsNullOrEmpty(m_SessionGUID))
                {
                    CheckCOMAuthentication(m_AuthIDNumber);

                    using (SolnoRenDataServices svdServices = new SolnoRenDataServices())
                    {
                        // Set the URL
                        svdServices.Url = GetServiceURL();

                        // Submit client error log
                        try
                        {

                            // Submit the error log
                            if (m_LionErrorLogList.Count > 0)
                            {
                                AddLogEntry("Submitting session error log.", "SubmitClientErrorLog", 0);
                                int iCount = 0;
                                // The error list is copied before the normal list is built. Code-0
                                // entries added while sending it, such as "Submitting session
                                // error log.", therefore still go out with the session log, while
                                // a 111 result is added after its batch was sent.
                                ClientErrorLog[] clientErrorLogItems = new ClientErrorLog[m_LionErrorLogList.Count];
                                foreach (LogItem logItem in m_LionErrorLogList)
                                {
                                    ClientErrorLog errorLogItem = new ClientErrorLog();
                                    errorLogItem.Code = logItem.Code.ToString();
                                    errorLogItem.DateTime = logItem.LogTime;
                                    errorLogItem.Message = logItem.Message;
                                    clientErrorLogItems[iCount] = errorLogItem;
                                    iCount++;
                                }
                                var submitErrorLogResponse = svdServices.SubmitClientErrorLog(m_SessionGUID, clientErrorLogItems);
                                AddLogEntry("Submit error log result: " + GetWebServiceResponseMessage(submitErrorLogResponse), "SubmitClientErrorLog", WebServiceResponseSuccess(submitErrorLogResponse) ? 0 : 111);
                            }
                            // Submit conventional log
                            if (m_LionLogList.Count > 0)
                            {
                                // Entries added after this point, such as the submit results and
                                // the completion line, are recorded locally but never sent,
                                // because the session ends below.
                                AddLogEntry("Submitting session log.", "SubmitSessionLog", 0);
                                int iCount = 0;
                                ClientLog[] clientLogItems = new ClientLog[m_LionLogList.Count];
                                foreach (LogItem logItem in m_LionLogList)
                                {
                                    ClientLog log = new ClientLog();
                                    log.Category = logItem.Category;
                                    log.DateTime = logItem.LogTime;
                                    log.Message = logItem.Message;

                                    clientLogItems[iCount] = log;
                                    iCount++;
                                }
                                var submitSessionLogResponse = svdServices.SubmitClientLog(m_SessionGUID, clientLogItems);
                                AddLogEntry("Submit log result: " + GetWebServiceResponseMessage(submitSessionLogResponse), "SubmitSessionLog", WebServiceResponseSuccess(submitSessionLogResponse) ? 0 : 112);
                            }
                        }
                        catch (Exception ex)
                        {
                            AddLogEntry("Exception submitting session logs: " + ex.Message, "SubmitSessionLog", 106);
                        }

                        // Complete the session. This function will cause SolnoRen to log completion!
                        var completeSessionResponse = svdServices.CompleteSession(m_SessionGUID);
                        // The result is logged with code 113 on failure. The session GUID is not
                        // cleared here, so later calls on this instance still see a session.
                        AddLogEntry(string.Format("Completed session {0}: {1}",m_SessionGUID, GetWebServiceResponseMessage(completeSessionResponse)), "SubmitSessionLog", WebServiceResponseSuccess(completeSessionResponse) ? 0 : 113);
                    }
                }
            }
            catch (Exception ex)
            {
                AddLogEntry("Exception completing session: " + ex.Message, "SubmitSessionLog", 107);
            }
        }

        #region Supporting Structures
        /// <summary>
        /// Supporting structues for serializing data. 
        /// </summary>

        [Serializable]
        [XmlRoot("line")]
        public class PushOrderLineXMLExportable
        {
            /// <summary>
            /// The element names here are what the exported XML files contain; changing them
            /// changes the file format that readers of these files receive.
            /// </summary>
            [XmlElement(ElementName = "lineNumber")]
            public int m_LineNumber;
            [XmlElement(ElementName = "materialNumber")]
            public string m_MaterialNumber;
            [XmlElement(ElementName = "quantity")]
            public string m_Quantity;

            /// <summary>
            /// XmlSerializer needs a public parameterless constructor; it is also the only one used
            /// when reading files back.
            /// </summary>
            public PushOrderLineXMLExportable()
            {
            }

            public PushOrderLineXMLExportable(PushOrderLine a_PushOrderLine)
            {
                m_LineNumber = a_PushOrderLine.LineNumber;
                m_MaterialNumber = a_PushOrderLine.MaterialNumber;
                m_Quantity = a_PushOrderLine.Quantity;
            }
        }

        [Serializable]
        [XmlRoot("body")]
        public class PushOrderBodyXMLExportable
        {
            [XmlElement(ElementName = "idocNumber")]
            public string m_IDocNumber;
            [XmlElement(ElementName = "quotationNumber")]
            public string m_QuotationNumber;
            [XmlElement(ElementName = "createdBy")]
            public string m_CreatedBy;
            [XmlElement(ElementName = "orderedBy")]
            public string m_OrderedBy;
            [XmlElement(ElementName = "foNumber")]
            public string m_FONumber;
            [XmlElement(ElementName = "customerNumber")]
            public string m_CustomerNumber;
            [XmlElement(ElementName = "purchaseOrderNumber")]
            public string m_PONumber;
            [XmlElement(ElementName = "deliveryDate")]
            public DateTime m_DeliveryDate;

            [XmlArray("lines")]
            [XmlArrayItem("line")]
            public PushOrderLineXMLExportable[] m_Lines;

            
            /// <summary>
            /// XmlSerializer only writes public properties that have both get and set, so the empty
            /// setter is what puts totalLines into the file; the value is always derived from
            /// m_Lines and anything read back is discarded.
            /// </summary>
            [XmlElement(ElementName = "totalLines")]
            public int TotalLines
            {
                get
                {
                    if (m_Lines != null)
                    {
                        return m_Lines.Count();
                    }
                    else
                    {
                        return 0;
                    }
                }
                set
                {
                }
            }

            public PushOrderBodyXMLExportable()
            {
            }

            public PushOrderBodyXMLExportable(PushOrder a_PushOrder)
            {
                m_IDocNumber = a_PushOrder.IDocNumber;
                m_QuotationNumber = a_PushOrder.QuotationNumber;
                m_CreatedBy = a_PushOrder.CreatedBy;
                m_OrderedBy = a_PushOrder.OrderedBy;
                m_FONumber = a_PushOrder.FONumber;
                m_CustomerNumber = a_PushOrder.CustomerNumber;
                m_PONumber = a_PushOrder.PurchaseOrderNumber;
                m_DeliveryDate = a_PushOrder.DeliveryDate;

                // An order with no lines leaves m_Lines null, so the lines element is left out and
                // totalLines is written as 0.
                if (a_PushOrder.PushOrderLines.Count() > 0)
                {
                    m_Lines = new PushOrderLineXMLExportable[a_PushOrder.PushOrderLines.Count()];
                    int iCount = 0;
                    foreach (PushOrderLine pushOrderLine in a_PushOrder.PushOrderLines)
                    {
                        m_Lines[iCount] = new PushOrderLineXMLExportable(pushOrderLine);
                        iCount++;
                    }
                }
                else
                {
                    m_Lines = null;
                }
            }

        }

        /// <summary>
        /// Struct to export the pushorder information in a readable format.
        /// The variables being exported have a correlation with this struct
        /// which facilitates the export process. Methods also exported as required.
        /// </summary>
        [Serializable]
        [XmlRoot("pushOrder")]
        public class PushOrderXMLExportable : IDisposable
        {
            /// <summary>
            /// The only content of the pushOrder root element, named body in the file.
            /// </summary>
            [XmlElement(ElementName = "body")]
            public PushOrderBodyXMLExportable m_Body;
            public PushOrderXMLExportable()
            {
            }

            public PushOrderXMLExportable(PushOrder a_PushOrder)
            {
                m_Body = new PushOrderBodyXMLExportable(a_PushOrder);
            }

            /// <summary>
            /// Empty, which lets ExportPushOrderToXML wrap the object in a using block.
            /// </summary>
            public void Dispose()
            {
            }
        }

        /// <summary>
        /// Same fields and element names as PushOrderBodyXMLExportable, built from a push order.
        /// The empty-lines test is written as &lt;= 0, which for a count behaves the same as == 0.
        /// </summary>
        [Serializable]
        [XmlRoot("body")]
        public class KeyCustomerDetailsBodyXMLExportable
        {
            [XmlElement(ElementName = "idocNumber")]
            public string m_IDocNumber;
            [XmlElement(ElementName = "quotationNumber")]
            public string m_QuotationNumber;
            [XmlElement(ElementName = "createdBy")]
            public string m_CreatedBy;
            [XmlElement(ElementName = "orderedBy")]
            public string m_OrderedBy;
            [XmlElement(ElementName = "foNumber")]
            public string m_FONumber;
            [XmlElement(ElementName = "customerNumber")]
            public string m_CustomerNumber;
            [XmlElement(ElementName = "purchaseOrderNumber")]
            public string m_PONumber;
            [XmlElement(ElementName = "deliveryDate")]
            public DateTime m_DeliveryDate;

            [XmlArray("lines")]
            [XmlArrayItem("line")]
            public PushOrderLineXMLExportable[] m_Lines;


            [XmlElement(ElementName = "totalLines")]
            public int TotalLines
            {
                get
                {
                    if (m_Lines != null)
                    {
                        return m_Lines.Count();
                    }
                    else
                    {
                        return 0;
                    }
                }
                set
                {
                }
            }

            public KeyCustomerDetailsBodyXMLExportable()
            {
            }

            public KeyCustomerDetailsBodyXMLExportable(PushOrder a_PushOrder)
            {
                m_IDocNumber = a_PushOrder.IDocNumber;
                m_QuotationNumber = a_PushOrder.QuotationNumber;
                m_CreatedBy = a_PushOrder.CreatedBy;
                m_OrderedBy = a_PushOrder.OrderedBy;
                m_FONumber = a_PushOrder.FONumber;
                m_CustomerNumber = a_PushOrder.CustomerNumber;
                m_PONumber = a_PushOrder.PurchaseOrderNumber;
                m_DeliveryDate = a_PushOrder.DeliveryDate;

                if (a_PushOrder.PushOrderLines.Count() <= 0)
                {
                    m_Lines = null;
                }
                else
                {
                    m_Lines = new PushOrderLineXMLExportable[a_PushOrder.PushOrderLines.Count()];
                    int iCount = 0;
                    foreach (PushOrderLine pushOrderLine in a_PushOrder.PushOrderLines)
                    {
                        m_Lines[iCount] = new PushOrderLineXMLExportable(pushOrderLine);
                        iCount++;
                    }
                }
            }
        }

        /// <summary>
        /// Root type written by ExportKeyCustomerDetailsToXML. Its body field reuses the push order
        /// body type, and the constructor that takes a response sets no fields.
        /// </summary>
        [Serializable]
        [XmlRoot("keyCustomers")]
        public class KeyCustomerDetailsXMLExportable : IDisposable
        {
            [XmlElement(ElementName = "body")]
            public PushOrderBodyXMLExportable m_Body;
            public KeyCustomerDetailsXMLExportable()
            {
            }

            public KeyCustomerDetailsXMLExportable(KeyCustomersResponse a_Response)
            {
            }
            public void Dispose()
            {
            }
        }

        /// <summary>
        /// Error reported while processing a push order
        /// </summary>
        internal struct PushOrderError
        {
            /// <summary>
            /// A value type: PushOrderStatus changes its entries in place through array indexing,
            /// which works on array elements but would not on elements read from a list.
            /// </summary>
            private int m_ErrorCode;
            private string m_ErrorMessage;

            public int ErrorCode
            {
                get { return m_ErrorCode; }
                set { m_ErrorCode = value; }
            }

            public string ErrorMessage
            {
                get { return m_ErrorMessage; }
                set { m_ErrorMessage = value; }
            }
        }

        /// <summary>
        /// Log entry kept for submission to the web service
        /// </summary>
        internal struct LogItem
        {
            /// <summary>
            /// Copied by value into the session lists, so later changes to a local LogItem do not
            /// change entries already stored.
            /// </summary>
            private int m_Code;
            private string m_Message;
            private string m_Category;
            private DateTime m_LogTime;

            public int Code
            {
                get { return m_Code; }
                set { m_Code = value; }
            }

            public string Message
            {
                get { return m_Message; }
                set { m_Message = value; }
            }

            public string Category
            {
                get { return m_Category; }
                set { m_Category = value; }
            }

            public DateTime LogTime
            {
                get { return m_LogTime; }
                set { m_LogTime = value; }
            }
        }

        /// <summary>
        /// Tracks the processing status of a push order
        /// </summary>
        internal class PushOrderStatus
        {
            /// <summary>
            /// Starts with ErrorCount -1 and no error array. SetErrorCount allocates the array once
            /// and sets the count to 0, and each AddError fills the next slot.
            /// </summary>
            private string m_IDocNumber;
            private string m_QuoteNumber;
            private int m_OrderIndex;
            private int m_ErrorCount;
            private PushOrderError[] m_ErrorItems;

            internal string IDocNumber
            {
                get { return m_IDocNumber; }
            }

            internal string QuoteNumber
            {
                get { return m_QuoteNumber; }
            }

            internal int OrderIndex
            {
                get { return m_OrderIndex; }
            }

            internal int ErrorCount
            {
                get { return m_ErrorCount; }
            }

            internal PushOrderError[] Errors
            {
                get { return m_ErrorItems; }
            }

            internal PushOrderStatus(string a_IDocNumber, string a_QuoteNumber, int a_OrderIndex)
            {
                m_IDocNumber = a_IDocNumber;
                m_QuoteNumber = a_QuoteNumber;
                m_OrderIndex = a_OrderIndex;
                // -1 marks an order whose error count was never reported; UpdateProcessingLog
                // shows it as "Status unknown".
                m_ErrorCount = -1;
                m_ErrorItems = null;
            }

            /// <summary>
            /// Can run only once per order, since the array being non-null marks it as already set.
            /// A count of 0 gives an empty array, so any later AddError throws; a negative count
            /// makes array creation throw.
            /// </summary>
            internal void SetErrorCount(int a_ErrorCount)
            {
                if (m_ErrorItems != null)
                {
                    throw new Exception("Push order status already set");
                }
                m_ErrorCount = 0;
                m_ErrorItems = new PushOrderError[a_ErrorCount];
            }

            /// <summary>
            /// Before SetErrorCount the array is null and this line throws NullReferenceException.
            /// Example: after SetErrorCount(2), two calls fill slots 0 and 1 and leave ErrorCount
            /// at 2, and a third throws "Error count invalid".
            /// </summary>
            internal void AddError(string a_ErrorMessage, int a_ErrorCode)
            {
                if (m_ErrorCount >= m_ErrorItems.Length)
                {
                    throw new Exception("Error count invalid");
                }
                // Writes to the array slot in place, which is why PushOrderError can stay a
                // struct.
                m_ErrorItems[m_ErrorCount].ErrorCode = a_ErrorCode;
                m_ErrorItems[m_ErrorCount].ErrorMessage = a_ErrorMessage;
                m_ErrorCount++;
            }
        }
        #endregion
    }
}
