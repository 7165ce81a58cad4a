// Example host: does the part of SolnoRen, the desktop program that loads the COM component. It writes the
// settings SolnoRen keeps in the registry from App.config, hands SVWebCom its log and authentication
// callbacks, and runs one COM call for each line of standard input.
using System;
using System.Configuration;
using System.IO;
using System.Linq;
using Microsoft.Win32;
using NortaVia;
using SVCommonCode;

namespace SolnoRenHost
{
    internal static class Program
    {
        /// <summary>
        /// Full key path including the hive name, the form Registry.SetValue takes; SetValue
        /// creates any missing subkey under HKEY_CURRENT_USER.
        /// </summary>
        private const string C_SOLNOREN_REGPATH = "HKEY_CURRENT_USER\\Software\\SolnoRen Software Pty Ltd";

        private static void Main()
        {
            var settings = ConfigurationManager.AppSettings;
            // GetFullPath resolves a relative ServerPath against the current working directory, so
            // the folder the host starts in matters; a missing setting gives null, and both
            // GetFullPath and SetValue throw on null, ending the program before any COM call.
            Registry.SetValue(C_SOLNOREN_REGPATH + "\\SQL\\DataServer", "ServerPath", Path.GetFullPath(settings["ServerPath"]));
            Registry.SetValue(C_SOLNOREN_REGPATH + "\\SQL\\SVDatabase", "Name", settings["DatabaseName"]);
            Registry.SetValue(C_SOLNOREN_REGPATH + "\\Clients\\LionPushOrders", "ServiceURLV101", settings["ServiceURL"]);
            // The empty value name writes the key's default value rather than a named one.
            Registry.SetValue(C_SOLNOREN_REGPATH + "\\Flags\\SV_DEBUG_LOG_LEVEL", "", settings["SV_DEBUG_LOG_LEVEL"]);

            var webCom = new SVWebCom();
            QueryLogCallback logCallback = (parent, message) => Console.WriteLine("  log: " + message);
            // SolnoRen's answer to the component's check.
            COMAuthCallback authCallback = (parent, testHackNum, testSeconds) => (testHackNum % 2048) * testSeconds;
            // The 1 is the parent value the callbacks get back as their first argument; both
            // lambdas ignore it. Example of the auth answer: test number 5000 and 3 seconds give
            // (5000 % 2048) * 3 = 904 * 3 = 2712, and a negative test number gives a negative
            // remainder in C#.
            Console.WriteLine("SetLogCallback -> " + webCom.SetLogCallback(logCallback, 1, authCallback));

            string line;
            while ((line = Console.ReadLine()) != null)
            {
                string[] a = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                // Runs of spaces collapse, so a blank line or one starting with # is skipped
                // without being echoed.
                if (a.Length == 0 || a[0].StartsWith("#"))
                {
                    continue;
                }
                Console.WriteLine("> " + line);
                // A missing argument, a non-numeric int or a failing COM call prints only the
                // exception message, and the loop goes on with the next line.
                try
                {
                    switch (a[0])
                    {
                        case "count":
                            Console.WriteLine("-> " + webCom.COMGetPendingPushOrderCount(int.Parse(a[1]), int.Parse(a[2]), int.Parse(a[3])));
                            break;
                        case "orders":
                            Console.WriteLine("-> " + webCom.COMGetPushOrders(a[1]));
                            break;
                        case "status":
                            webCom.UpdateProcessingStatus(a[1], a[2], int.Parse(a[3]));
                            break;
                        case "error":
                            // Line form: error <iDoc> <quote> <code> <message...>; the code comes
                            // before the message on the line but goes last to the call, and the
                            // message words are rejoined with single spaces.
                            webCom.AddProcessingError(a[1], a[2], string.Join(" ", a.Skip(4)), int.Parse(a[3]));
                            break;
                        case "submit":
                            webCom.COMSubmitPushOrderStatuses(a[1]);
                            break;
                        case "customers":
                            Console.WriteLine("-> " + webCom.COMGetKeyCustomerDetails(int.Parse(a[1]), int.Parse(a[2]), int.Parse(a[3]), a[4], a[5]));
                            break;
                        case "complete":
                            webCom.COMCompleteSession();
                            break;
                        default:
                            Console.WriteLine("unknown command: " + a[0]);
                            break;
                    }
                }
                catch (Exception ex)
                {
                    Console.WriteLine("-> failed: " + ex.Message);
                }
            }
        }
    }
}
