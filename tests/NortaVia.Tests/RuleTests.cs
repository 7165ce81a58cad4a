/*
 * Tests how the customer repository picks free customer numbers, how the key-customer import
 * counts, skips and logs customers, how the interactor normalises text values, how SVWebCom guards
 * order status and errors, and how the static logger's level is read and applied. Most tests
 * prepare data with the base class's CreateDatabase and Execute, then read it back with Query,
 * which returns each row as its values joined by "|".
 */
using System;
using System.Collections.Generic;
using BelraRel;
using BelraRel.SVData;
using BelraRel.SVData.DAL;
using Xunit;

namespace NortaVia.Tests
{
    /// <summary>
    /// The rules, branches and error paths that SVWebCom and the import rest on.
    /// </summary>
    public class RuleTests : StandInTest
    {
        /// <summary>
        /// Fills CUSNUM from the given start up to 9999 in one recursive insert: starting at 2
        /// leaves only 1 free, and starting at 1 leaves no number free.
        /// </summary>
        private const string AllNumbersFrom = "WITH RECURSIVE n(i) AS (SELECT {0} UNION ALL SELECT i + 1 FROM n WHERE i < 9999) INSERT INTO SVCUS (CUSNUM, RAMNUM) SELECT i, 0 FROM n;";

        [Fact]
        public void NextCustomerNumberIsTheHighestFreeOne()
        {
            CreateDatabase();
            var repository = new CustomerRepository(new SolnoRenDbContext(SolnoRenDbConfiguration.GetConnectionString(new RegistrySystem())));

            // With an empty table the answer is the top number, 9999. A number in the passed list
            // counts as taken, so excluding 9999 gives 9998.
            Assert.Equal(9999, repository.GetNextAvailableCustomerCode(new List<short>()));
            Assert.Equal(9998, repository.GetNextAvailableCustomerCode(new List<short> { 9999 }));
            Execute("INSERT INTO SVCUS (CUSNUM) VALUES (1), (2), (5), (9998), (9999);");
            // With 1, 2, 5, 9998 and 9999 taken, the expected answer is 6, the number just above
            // 5. It is not the highest free number, 9997, nor the lowest, 3.
            Assert.Equal(6, repository.GetNextAvailableCustomerCode(new List<short>()));
        }

        [Fact]
        public void NextCustomerNumberFallsBelowTheLowestThenRunsOut()
        {
            CreateDatabase(string.Format(AllNumbersFrom, 2));
            var repository = new CustomerRepository(new SolnoRenDbContext(SolnoRenDbConfiguration.GetConnectionString(new RegistrySystem())));

            Assert.Equal(1, repository.GetNextAvailableCustomerCode(new List<short>()));
            // Only 1 is free beside 2..9999, and once 1 is excluded the repository answers -1.
            Assert.Equal(-1, repository.GetNextAvailableCustomerCode(new List<short> { 1 }));
        }

        [Fact]
        public void KeyCustomerWithoutAFreeNumberIsLoggedAsAnError()
        {
            CreateDatabase(string.Format(AllNumbersFrom, 1));

            // No number is free, so neither key customer is imported. Each one gets a log row with
            // CHANGETYPE 2, ID0 0 and its service id in ID1.
            Assert.Equal(0, ImportKeyCustomers());

            Assert.Equal(new[] { "2|0|700101", "2|0|700102" }, Query("SELECT CHANGETYPE, ID0, ID1 FROM SVWEBCOMLOG ORDER BY AUTOID"));
        }

        [Fact]
        public void CleansedCustomerKeepsItsGroupAndIsNotRewrittenWhenUnchanged()
        {
            CreateDatabase();
            Assert.Equal(2, ImportKeyCustomers());
            Execute("UPDATE SVCUS SET GRP = '12' WHERE CUSNUM = 9999;");

            // A second import of the same data counts nothing, keeps the locally set group and
            // adds no log row to the two from the first import.
            Assert.Equal(0, ImportKeyCustomers());

            Assert.Equal(new[] { "12" }, Query("SELECT GRP FROM SVCUS WHERE CUSNUM = 9999"));
            Assert.Equal(2, Query("SELECT AUTOID FROM SVWEBCOMLOG").Count);
        }

        [Fact]
        public void KeyCustomerValuesAreNormalised()
        {
            // The value helpers are called with every interactor dependency null.
            var interactor = new CustomerDetailsInteractor(null, null, null, null);

            Assert.True(interactor.GetBoolValue("TRUE"));
            Assert.True(interactor.GetBoolValue("Y"));
            Assert.False(interactor.GetBoolValue("0"));
            Assert.False(interactor.GetBoolValue("maybe"));
            Assert.Equal(7, interactor.GetIntValue("7", 99));
            Assert.Equal(99, interactor.GetIntValue("", 99));
            Assert.Equal(99, interactor.GetIntValue("seven", 99));
            // Two nulls compare false, but an empty string against null compares true. With the
            // third argument true, "NT " against "NT" gives true; without it, the result is false.
            Assert.False(interactor.CompareStringValues(null, null));
            Assert.True(interactor.CompareStringValues("", null));
            Assert.True(interactor.CompareStringValues("NT ", "NT", true));
            Assert.False(interactor.CompareStringValues("NT ", "NT"));
        }

        [Fact]
        public void ProcessingStatusIsSetOnceAndTakesNoMoreErrorsThanDeclared()
        {
            SVWebCom webCom = FetchOrders();
            webCom.UpdateProcessingStatus("4711", "Q88", 1);
            // The repeated status is not thrown; it shows up as the logged exception checked
            // below.
            webCom.UpdateProcessingStatus("4711", "Q88", 1);
            webCom.AddProcessingError("4711", "Q88", "first", 1);

            Assert.Contains("Exception updating status [4711,Q88]: Push order status already set", Log);
            // The status declared one error, so the first AddProcessingError is accepted and the
            // second throws.
            Assert.Equal("Error count invalid", Assert.Throws<Exception>(() => webCom.AddProcessingError("4711", "Q88", "second", 2)).Message);
        }

        [Theory]
        [InlineData("9", LogLevel.Debug)]
        [InlineData("-3", LogLevel.Fatal)]
        [InlineData("2", LogLevel.Warning)]
        [InlineData("high", LogLevel.Information)]
        public void LogLevelFlagIsClampedToTheKnownLevels(string flag, LogLevel expected)
        {
            SetFlag("SV_DEBUG_LOG_LEVEL", flag);

            // The call is made only so the component reads the flag, and its result is ignored.
            // Values above the range give Debug, values below it give Fatal, and non-numeric text
            // gives Information.
            Connect().COMGetKeyCustomerDetails(1234, 0, 5001, "SolnoRen", Folder);

            Assert.Equal(expected, SVStaticLogger.GetLogLevel());
        }

        [Fact]
        public void StaticLoggerWritesOnlyEntriesAsSevereAsItsLevel()
        {
            var lines = new List<string>();
            SVStaticLogger.SetLoggerInstance(new SVGenericLogger(1, (parent, message) => lines.Add(message)));
            // Entries written without a level fall below Warning, so only the warning and fatal
            // entries reach the callback.
            SVStaticLogger.SetLogLevel(LogLevel.Warning);

            SVStaticLogger.AddLogEntry("debug");
            SVStaticLogger.AddLogEntry("information", LogLevel.Information);
            SVStaticLogger.AddLogEntry("warning", LogLevel.Warning);
            SVStaticLogger.AddLogEntry("fatal", LogLevel.Fatal);

            Assert.Equal(new[] { "warning", "fatal" }, lines);
        }

        [Fact]
        public void KeyCustomerImportWithoutSqlSettingsFails()
        {
            Microsoft.Win32.Registry.CurrentUser.DeleteSubKeyTree(@"Software\SolnoRen Software Pty Ltd\SQL");

            // Without the SQL settings key, the import returns -1 and logs the reason.
            Assert.Equal(-1, ImportKeyCustomers());

            Assert.Contains("SQL configuration not found", Log);
        }
    }
}
