using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Data.Entity;
using System.Data.Entity.Infrastructure;
using System.Data.Entity.Infrastructure.DependencyResolution;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using LionWebService;
using Microsoft.Win32;
using NortaVia;
using SVCommonCode;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace NortaVia.Tests
{
    /// <summary>
    /// Each test gets a fresh stand-in web service with the sample data, a folder for the SQLite files and
    /// the exported files, and SolnoRen's registry settings pointing at both.
    /// </summary>
    public abstract class StandInTest : IDisposable
    {
        protected const string SolnoRenKey = @"HKEY_CURRENT_USER\Software\SolnoRen Software Pty Ltd";
        protected readonly StandInServer Server = new StandInServer("sample-data.xml");
        protected readonly string Folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()) + "/";
        protected readonly List<string> Log = new List<string>();

        /// <summary>
        /// Under mono the first SOAP call hands the configuration over to System.Web's, which in the test
        /// host no longer reads this assembly's config: EF and ADO.NET read theirs before it.
        /// </summary>
        static StandInTest()
        {
            DbProviderFactories.GetFactoryClasses();
            DbConfiguration.DependencyResolver.GetService<IDbConnectionFactory>();
        }

        protected StandInTest()
        {
            Directory.CreateDirectory(Folder);
            Registry.CurrentUser.DeleteSubKeyTree(@"Software\SolnoRen Software Pty Ltd", false);
            var freePort = new TcpListener(IPAddress.Loopback, 0);
            freePort.Start();
            int port = ((IPEndPoint)freePort.LocalEndpoint).Port;
            freePort.Stop();
            Server.Start(string.Format("http://127.0.0.1:{0}/", port));
            Registry.SetValue(SolnoRenKey + @"\Clients\LionPushOrders", "ServiceURLV101", string.Format("http://127.0.0.1:{0}/SolnoRenDataServices.asmx", port));
            Registry.SetValue(SolnoRenKey + @"\SQL\DataServer", "ServerPath", Folder);
            Registry.SetValue(SolnoRenKey + @"\SQL\SVDatabase", "Name", "SolnoRen");
        }

        public void Dispose()
        {
            Server.Stop();
        }

        /// <summary>
        /// The component as the host connects it: log lines go to Log, and the check is answered as
        /// SolnoRen answers it unless another answer is given.
        /// </summary>
        protected SVWebCom Connect(COMAuthCallback authCallback = null)
        {
            var webCom = new SVWebCom();
            webCom.SetLogCallback((parent, message) => Log.Add(message), 1, authCallback ?? ((parent, testHackNum, testSeconds) => (testHackNum % 2048) * testSeconds));
            return webCom;
        }

        protected SVWebCom FetchOrders()
        {
            SVWebCom webCom = Connect();
            Assert.Equal(2, webCom.COMGetPendingPushOrderCount(1234, 5678, 5001));
            Assert.Equal(2, webCom.COMGetPushOrders(Folder));
            return webCom;
        }

        protected int ImportKeyCustomers()
        {
            return Connect().COMGetKeyCustomerDetails(1234, 5678, 5001, "SolnoRen", Folder);
        }

        protected static void SetFlag(string flag, string value)
        {
            Registry.SetValue(SolnoRenKey + @"\Flags\" + flag, "", value);
        }

        /// <summary>
        /// Creates SolnoRen.db from the schema, then runs the given SQL on it.
        /// </summary>
        protected void CreateDatabase(string sql = "")
        {
            Execute(File.ReadAllText("Schema.sql") + sql);
        }

        protected void Execute(string sql)
        {
            using (var connection = new SQLiteConnection("Data Source=" + Folder + "SolnoRen.db"))
            using (var command = new SQLiteCommand(sql, connection))
            {
                connection.Open();
                command.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// The rows of a query, each as its values joined by "|".
        /// </summary>
        protected List<string> Query(string sql)
        {
            using (var connection = new SQLiteConnection("Data Source=" + Folder + "SolnoRen.db"))
            using (var command = new SQLiteCommand(sql, connection))
            {
                connection.Open();
                var rows = new List<string>();
                using (SQLiteDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        rows.Add(string.Join("|", Enumerable.Range(0, reader.FieldCount).Select(i => reader.GetValue(i))));
                    }
                }
                return rows;
            }
        }
    }
}
