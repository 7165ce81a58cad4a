// Stand-in for the supplier's web service SolnoRenDataServices.asmx, which can't be had here. It serves
// the eight SOAP operations the component calls over HTTP, answers from a data file of accounts and from
// what was submitted to it, and prints what it receives.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using System.Xml.Linq;
using System.Xml.Serialization;
using Lion.DataServices.Security;
using NortaVia.LionSVWebServices;

namespace LionWebService
{
    [XmlRoot(Namespace = StandInServer.Ns), XmlType(Namespace = StandInServer.Ns)]
    public class StandInData
    {
        public Account[] Accounts;
    }

    [XmlType(Namespace = StandInServer.Ns)]
    public class Account
    {
        public string DataID;
        public string AuthID;
        public string PIN;
        public List<PushOrder> PushOrders;
        public KeyCustomer[] KeyCustomers;
    }

    public class StandInServer
    {
        public const string Ns = "http://tempuri.org/";
        private static readonly XNamespace Soap = "http://schemas.xmlsoap.org/soap/envelope/";

        public StandInData Data;
        public readonly List<PushOrderStatus> Statuses = new List<PushOrderStatus>();
        public readonly List<ClientLog> ClientLogs = new List<ClientLog>();
        public readonly List<ClientErrorLog> ClientErrorLogs = new List<ClientErrorLog>();
        private readonly Dictionary<string, Account> sessions = new Dictionary<string, Account>();
        private readonly HttpListener listener = new HttpListener();

        public StandInServer(string dataFile)
        {
            using (var reader = File.OpenText(dataFile))
            {
                Data = (StandInData)new XmlSerializer(typeof(StandInData)).Deserialize(reader);
            }
        }

        public static void Main(string[] args)
        {
            if (args.Length != 3)
            {
                Console.Error.WriteLine("usage: LionWebService.exe <loopback address> <port> <data file>");
                Environment.Exit(2);
            }
            new StandInServer(args[2]).Start(string.Format("http://{0}:{1}/", args[0], args[1]));
            Thread.Sleep(Timeout.Infinite);
        }

        public void Start(string prefix)
        {
            listener.Prefixes.Add(prefix);
            listener.Start();
            Console.WriteLine("Stand-in web service listening on " + prefix);
            new Thread(() => { while (listener.IsListening) Handle(listener.GetContext()); }) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            listener.Close();
        }

        private void Handle(HttpListenerContext context)
        {
            XElement body;
            try
            {
                XElement operation = XDocument.Load(context.Request.InputStream).Root.Element(Soap + "Body").Elements().First();
                Response result = Call(operation.Name.LocalName, operation);
                var resultXml = new XDocument();
                using (var writer = resultXml.CreateWriter())
                {
                    new XmlSerializer(result.GetType(), new XmlRootAttribute(operation.Name.LocalName + "Result") { Namespace = Ns }).Serialize(writer, result);
                }
                body = new XElement(XName.Get(operation.Name.LocalName + "Response", Ns), resultXml.Root);
            }
            catch (Exception ex)
            {
                Console.WriteLine("  fault: " + ex.Message);
                context.Response.StatusCode = 500;
                body = new XElement(Soap + "Fault", new XElement("faultcode", "soap:Server"), new XElement("faultstring", ex.Message));
            }
            context.Response.ContentType = "text/xml; charset=utf-8";
            using (var output = new StreamWriter(context.Response.OutputStream))
            {
                new XDocument(new XElement(Soap + "Envelope", new XAttribute(XNamespace.Xmlns + "soap", Soap), new XElement(Soap + "Body", body))).Save(output);
            }
        }

        private Response Call(string name, XElement operation)
        {
            Func<string, string> arg = argName => (string)operation.Element(XName.Get(argName, Ns));
            switch (name)
            {
                case "GetPushOrderCountByLogin":
                case "GetSessionGUID":
                case "GetKeyCustomersByLogin":
                    Account account = Data.Accounts.FirstOrDefault(a => a.DataID == arg("dataID"));
                    bool loggedIn = account != null && CredentialHash.GetHash(account.AuthID + "|" + account.PIN) == arg("hash");
                    Console.WriteLine("{0} for data id {1}: {2}", name, arg("dataID"), loggedIn ? "accepted" : "refused");
                    if (!loggedIn)
                    {
                        return Failure("Invalid login for data id " + arg("dataID"));
                    }
                    if (name == "GetKeyCustomersByLogin")
                    {
                        return new KeyCustomersResponse { Status = "Success", Messages = new string[0], KeyCustomers = account.KeyCustomers ?? new KeyCustomer[0] };
                    }
                    string value = account.PushOrders.Count.ToString();
                    if (name == "GetSessionGUID")
                    {
                        value = Guid.NewGuid().ToString();
                        sessions[value] = account;
                    }
                    Console.WriteLine("  -> " + value);
                    return new StringResponse { Status = "Success", Messages = new string[0], Value = value };
            }

            Account sessionAccount;
            if (!sessions.TryGetValue(arg("sessionGUID") ?? "", out sessionAccount))
            {
                Console.WriteLine("{0} for unknown session {1}", name, arg("sessionGUID"));
                return Failure("Unknown session " + arg("sessionGUID"));
            }
            switch (name)
            {
                case "GetPushOrders":
                    Console.WriteLine("GetPushOrders: {0} pending orders", sessionAccount.PushOrders.Count);
                    return new PushOrderResponse { Status = "Success", Messages = new string[0], PushOrders = sessionAccount.PushOrders.ToArray() };
                case "SubmitPushOrderStatus":
                    foreach (PushOrderStatus status in ReadArray<PushOrderStatus>(operation, "statuses"))
                    {
                        Console.WriteLine("  status {0} [{1}]: {2}, errors: {3}", status.IDocNumber, status.QuotationNumber, status.Status, string.Join("; ", status.Errors ?? new string[0]));
                        Statuses.Add(status);
                        if (status.Status == "ProcessedBySolnoRen")
                        {
                            sessionAccount.PushOrders.RemoveAll(o => o.IDocNumber == status.IDocNumber && o.QuotationNumber == status.QuotationNumber);
                        }
                    }
                    break;
                case "SubmitClientErrorLog":
                    foreach (ClientErrorLog log in ReadArray<ClientErrorLog>(operation, "errorLogs"))
                    {
                        Console.WriteLine("  error log [{0}] {1}", log.Code, log.Message);
                        ClientErrorLogs.Add(log);
                    }
                    break;
                case "SubmitClientLog":
                    foreach (ClientLog log in ReadArray<ClientLog>(operation, "logs"))
                    {
                        Console.WriteLine("  log [{0}] {1}", log.Category, log.Message);
                        ClientLogs.Add(log);
                    }
                    break;
                case "CompleteSession":
                    sessions.Remove(arg("sessionGUID"));
                    break;
                default:
                    throw new InvalidOperationException("Unknown operation " + name);
            }
            Console.WriteLine("{0} for session {1}: done", name, arg("sessionGUID"));
            return new Response { Status = "Success", Messages = new string[0] };
        }

        private static T[] ReadArray<T>(XElement operation, string argName)
        {
            XElement array = operation.Element(XName.Get(argName, Ns));
            return array == null ? new T[0] : (T[])new XmlSerializer(typeof(T[]), new XmlRootAttribute(argName) { Namespace = Ns }).Deserialize(array.CreateReader());
        }

        private static Response Failure(string message)
        {
            return new Response { Status = "Failure", Messages = new[] { message } };
        }
    }
}
