/*
 * Drives SVWebCom through the calls the host makes, against the web service and database folder
 * set up by the base class. Each test checks what reaches the log callback, the exported XML
 * files, the SQLite tables, and the statuses and logs the service records. Each Connect,
 * FetchOrders or ImportKeyCustomers call creates a new SVWebCom, so anything that must carry over
 * between calls lives in the service, the folder or the registry.
 */
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Xunit;

namespace NortaVia.Tests
{
    /// <summary>
    /// What the host does through SVWebCom, called as the host calls it, against the stand-ins.
    /// </summary>
    public class SVWebComTests : StandInTest
    {
        [Fact]
        public void HostCallbacksCarryTheLogAndGateEveryCall()
        {
            // The default callback answers the check as (testHackNum % 2048) * testSeconds. The
            // count of 2 is the number of pending orders in the sample data.
            Assert.Equal(2, Connect().COMGetPendingPushOrderCount(1234, 5678, 5001));
            Assert.Contains("GetPushOrderCount: 2 Orders Pending", Log);

            // An answer one higher than expected fails the check, so the call returns -1 instead
            // of a count.
            Assert.Equal(-1, Connect((parent, testHackNum, testSeconds) => (testHackNum % 2048) * testSeconds + 1).COMGetPendingPushOrderCount(1234, 5678, 5001));

            var nativeHost = new SVWebCom();
            // Registering zeros instead of callbacks returns 0, but the next call still fails with
            // -1.
            Assert.Equal(0, nativeHost.SetLogCallback(0, 1, 0));
            Assert.Equal(-1, nativeHost.COMGetPendingPushOrderCount(1234, 5678, 5001));
        }

        [Fact]
        public void PendingCountNeedsTheRightCredentials()
        {
            Assert.Equal(2, Connect().COMGetPendingPushOrderCount(1234, 5678, 5001));
            // Password 9999 instead of 5678 is refused for the same data id, and the refusal
            // arrives through the log rather than as an exception.
            Assert.Equal(-1, Connect().COMGetPendingPushOrderCount(1234, 9999, 5001));
            Assert.Contains("Failed to get push order count: Invalid login for data id 5001", Log);
        }

        [Fact]
        public void EachOrderIsWrittenAsAnXmlFile()
        {
            // An older, longer file of the same name is replaced, not overwritten in part.
            File.WriteAllText(Folder + "pushOrder_4712_Q89.xml", new string(' ', 4000) + "stale");

            // Each pending order is written to the folder as pushOrder_<IDocNumber>_<id>.xml,
            // using the same pair of keys the status calls take.
            FetchOrders();

            XElement body = XElement.Load(Folder + "pushOrder_4711_Q88.xml").Element("body");
            Assert.Equal("PO-5521", body.Element("purchaseOrderNumber").Value);
            Assert.Equal(new[] { "M-1001", "M-2040" }, body.Element("lines").Elements("line").Select(line => line.Element("materialNumber").Value));
            Assert.Equal("2", body.Element("totalLines").Value);
            // Had the padded file been overwritten only in part, its leftover text would follow
            // the root element and XElement.Load would throw.
            Assert.Equal("40", XElement.Load(Folder + "pushOrder_4712_Q89.xml").Element("body").Element("lines").Element("line").Element("quantity").Value);
        }

        [Fact]
        public void ProcessingResultsAreSubmitted()
        {
            SVWebCom webCom = FetchOrders();
            webCom.UpdateProcessingStatus("4711", "Q88", 0);
            // Two errors declared, one reported.
            webCom.UpdateProcessingStatus("4712", "Q89", 2);
            // This error text reaches the service as 4712's only error. 4711 had no errors
            // declared and is sent with none.
            webCom.AddProcessingError("4712", "Q89", "Unknown material M-3300", 17);

            webCom.COMSubmitPushOrderStatuses(Folder);

            // Order 1 is the second order. The count logged for it is the one error added, not the
            // two declared.
            Assert.Contains("Processing order 1 [Q89] - Failed with 1 errors", Log);
            Assert.Equal(new[] { "4711 ProcessedBySolnoRen ", "4712 ProcessedBySolnoRen Unknown material M-3300" },
                         Server.Statuses.Select(status => status.IDocNumber + " " + status.Status + " " + string.Join(";", status.Errors ?? new string[0])));
            // Once submitted, the orders no longer count as pending at the service.
            Assert.Equal(0, Connect().COMGetPendingPushOrderCount(1234, 5678, 5001));
        }

        [Fact]
        public void CompletingTheSessionUploadsBothLogs()
        {
            SVWebCom webCom = FetchOrders();
            webCom.UpdateProcessingStatus("4711", "Q88", 1);
            webCom.AddProcessingError("4711", "Q88", "Bad quantity", 5);

            // Completing the session sends the added error to the service's error log, with code
            // "100" and the error text. It also sends an entry beginning "Session GUID" to the
            // client log.
            webCom.COMCompleteSession();

            Assert.Contains(Server.ClientErrorLogs, log => log.Code == "100" && log.Message.Contains("Bad quantity"));
            Assert.Contains(Server.ClientLogs, log => log.Message.StartsWith("Session GUID"));
            Assert.Contains(Log, line => line.StartsWith("Completed session") && line.EndsWith(": Success"));
        }

        [Fact]
        public void KeyCustomersAreImportedAndKeptInStep()
        {
            // An e-mail row left without an address under the number that Harbour Cafe will get.
            CreateDatabase("INSERT INTO SVEML (CUSNUM) VALUES (9999);");
            SetFlag("SV_DEBUG_LOG_LEVEL", "4");

            // Numbers are given from the top: service id 700101 gets 9999 and 700102 gets 9998.
            // The e-mail row already stored under 9999 is filled in, and no second row is added.
            Assert.Equal(2, ImportKeyCustomers());

            Assert.Equal(new[] { "9998|Ridge Store|ACT|ZZZZ||99|0|700102", "9999|Harbour Cafe|NSW|99|Y|3|2|700101" },
                         Query("SELECT CUSNUM, NAME, STATE, GRP, DWSEND, SLINE, REBCODE, RAMNUM FROM SVCUS ORDER BY CUSNUM"));
            Assert.Equal(new[] { "9998|Ridge Store|Shop 2|Belconnen", "9999|Harbour Cafe||Millers Point" },
                         Query("SELECT CUSNUM, NAME, STREET2, SUBURB FROM SVADR ORDER BY CUSNUM"));
            // Ridge Store's e-mail has no "@", so it has no row.
            Assert.Equal(new[] { "9999|orders@harbourcafe.example|True|False" }, Query("SELECT CUSNUM, EMAILTO, ACTIVE, BROADCAST FROM SVEML"));
            // CHANGETYPE 0 marks an insert, with the local number in ID0 and the service id in
            // ID1. The update below logs CHANGETYPE 1, and an import with no free number logs 2.
            Assert.Equal(new[] { "0|9999|700101", "0|9998|700102" }, Query("SELECT CHANGETYPE, ID0, ID1 FROM SVWEBCOMLOG ORDER BY AUTOID"));

            // One customer changes at the service: only that one is updated.
            string dump = Directory.GetFiles(Folder, "kc_SolnoRen_*.xml").Single();
            // The dump was read before this rename, so it still holds the earlier name.
            Server.Data.Accounts[0].KeyCustomers[1].Name = "Ridge Store North";
            // Only the renamed customer counts as changed, and its address row takes the new name.
            Assert.Equal(1, ImportKeyCustomers());
            Assert.Equal(new[] { "Ridge Store North" }, Query("SELECT NAME FROM SVADR WHERE CUSNUM = 9998"));
            Assert.Equal("1|9998|700102", Query("SELECT CHANGETYPE, ID0, ID1 FROM SVWEBCOMLOG ORDER BY AUTOID").Last());

            // An existing customer's e-mail is kept, also when nothing else of it changes.
            Server.Data.Accounts[0].KeyCustomers[0].Email = "new@harbourcafe.example";
            // A changed e-mail alone counts as no change, and the stored address stays.
            Assert.Equal(0, ImportKeyCustomers());
            Assert.Equal(new[] { "orders@harbourcafe.example" }, Query("SELECT EMAILTO FROM SVEML"));

            // The local file flag replaces the service: the first run's dump brings the old name back.
            SetFlag("CYVIFEN_LOCAL_XML_FILE", dump);
            // With the flag set, the import reads the earlier dump instead of the service, so the
            // rename is undone and counted as one update.
            Assert.Equal(1, ImportKeyCustomers());
            Assert.Equal(new[] { "Ridge Store" }, Query("SELECT NAME FROM SVCUS WHERE CUSNUM = 9998"));
        }
    }
}
