// Client proxy of the supplier's web service SolnoRenDataServices.asmx (document/literal, wrapped),
// in the form of a generated Web Reference with the operations and members this project uses.
namespace NortaVia.LionSVWebServices
{
    using System;
    using System.Web.Services;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;

    [WebServiceBinding(Name = "SolnoRenDataServicesSoap", Namespace = "http://tempuri.org/")]
    public partial class SolnoRenDataServices : SoapHttpClientProtocol
    {
        /// <summary>
        /// Invoke finds this attribute by the method name: the request is a
        /// GetPushOrderCountByLogin element in the tempuri namespace wrapping dataID and hash, sent
        /// with this SOAPAction, and the reply's GetPushOrderCountByLoginResult element is read
        /// back as a StringResponse.
        /// </summary>
        [SoapDocumentMethod("http://tempuri.org/GetPushOrderCountByLogin", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public StringResponse GetPushOrderCountByLogin(string dataID, string hash)
        {
            // Invoke blocks until the reply; a SOAP fault surfaces as a SoapException and a
            // transport error as a WebException, so no Response comes back in those cases. Element
            // 0 of the result array holds the return value.
            object[] results = this.Invoke("GetPushOrderCountByLogin", new object[] { dataID, hash });
            return ((StringResponse)(results[0]));
        }

        /// <summary>
        /// Same request shape as GetPushOrderCountByLogin; only the element names and the
        /// SOAPAction differ.
        /// </summary>
        [SoapDocumentMethod("http://tempuri.org/GetSessionGUID", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public StringResponse GetSessionGUID(string dataID, string hash)
        {
            object[] results = this.Invoke("GetSessionGUID", new object[] { dataID, hash });
            return ((StringResponse)(results[0]));
        }

        /// <summary>
        /// This and the four operations below take a sessionGUID string instead of the login pair;
        /// the proxy passes it on unchecked.
        /// </summary>
        [SoapDocumentMethod("http://tempuri.org/GetPushOrders", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public PushOrderResponse GetPushOrders(string sessionGUID)
        {
            object[] results = this.Invoke("GetPushOrders", new object[] { sessionGUID });
            return ((PushOrderResponse)(results[0]));
        }

        /// <summary>
        /// The statuses array goes out as a statuses element with one PushOrderStatus child per
        /// item.
        /// </summary>
        [SoapDocumentMethod("http://tempuri.org/SubmitPushOrderStatus", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public Response SubmitPushOrderStatus(string sessionGUID, PushOrderStatus[] statuses)
        {
            object[] results = this.Invoke("SubmitPushOrderStatus", new object[] { sessionGUID, statuses });
            return ((Response)(results[0]));
        }

        [SoapDocumentMethod("http://tempuri.org/SubmitClientErrorLog", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public Response SubmitClientErrorLog(string sessionGUID, ClientErrorLog[] errorLogs)
        {
            object[] results = this.Invoke("SubmitClientErrorLog", new object[] { sessionGUID, errorLogs });
            return ((Response)(results[0]));
        }

        /// <summary>
        /// SubmitClientErrorLog and SubmitClientLog differ only in item type: ClientErrorLog
        /// carries a Code, ClientLog a Category.
        /// </summary>
        [SoapDocumentMethod("http://tempuri.org/SubmitClientLog", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public Response SubmitClientLog(string sessionGUID, ClientLog[] logs)
        {
            object[] results = this.Invoke("SubmitClientLog", new object[] { sessionGUID, logs });
            return ((Response)(results[0]));
        }

        [SoapDocumentMethod("http://tempuri.org/CompleteSession", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public Response CompleteSession(string sessionGUID)
        {
            object[] results = this.Invoke("CompleteSession", new object[] { sessionGUID });
            return ((Response)(results[0]));
        }

        [SoapDocumentMethod("http://tempuri.org/GetKeyCustomersByLogin", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public KeyCustomersResponse GetKeyCustomersByLogin(string dataID, string hash)
        {
            object[] results = this.Invoke("GetKeyCustomersByLogin", new object[] { dataID, hash });
            return ((KeyCustomersResponse)(results[0]));
        }
    }

    [XmlInclude(typeof(StringResponse))]
    [XmlInclude(typeof(PushOrderResponse))]
    [XmlInclude(typeof(KeyCustomersResponse))]
    [XmlType(Namespace = "http://tempuri.org/")]
    public partial class Response
    {
        /// <summary>
        /// XmlInclude on this class lets the serializer read any of the three derived replies.
        /// Status is plain text, so callers compare strings, and an absent Messages element leaves
        /// null.
        /// </summary>
        public string Status { get; set; }
        public string[] Messages { get; set; }
    }

    [XmlType(Namespace = "http://tempuri.org/")]
    public partial class StringResponse : Response
    {
        public string Value { get; set; }
    }

    [XmlType(Namespace = "http://tempuri.org/")]
    public partial class PushOrderResponse : Response
    {
        /// <summary>
        /// An absent PushOrders element leaves null rather than an empty array.
        /// </summary>
        public PushOrder[] PushOrders { get; set; }
    }

    [XmlType(Namespace = "http://tempuri.org/")]
    public partial class PushOrder
    {
        public string IDocNumber { get; set; }
        public string QuotationNumber { get; set; }
        public string CreatedBy { get; set; }
        public string OrderedBy { get; set; }
        public string FONumber { get; set; }
        public string CustomerNumber { get; set; }
        public string PurchaseOrderNumber { get; set; }
        /// <summary>
        /// Non-nullable DateTime: it travels as xs:dateTime, and an absent element leaves
        /// DateTime.MinValue.
        /// </summary>
        public DateTime DeliveryDate { get; set; }
        public PushOrderLine[] PushOrderLines { get; set; }
    }

    [XmlType(Namespace = "http://tempuri.org/")]
    public partial class PushOrderLine
    {
        /// <summary>
        /// LineNumber is read as int, so a non-numeric value fails deserialization of the whole
        /// reply; Quantity is kept as the text sent.
        /// </summary>
        public int LineNumber { get; set; }
        public string MaterialNumber { get; set; }
        public string Quantity { get; set; }
    }

    [XmlType(Namespace = "http://tempuri.org/")]
    public partial class PushOrderStatus
    {
        public string IDocNumber { get; set; }
        public string QuotationNumber { get; set; }
        /// <summary>
        /// Free text to the proxy; no set of allowed values is enforced here.
        /// </summary>
        public string Status { get; set; }
        public DateTime DateTime { get; set; }
        /// <summary>
        /// Goes out as an Errors element with one string element per entry.
        /// </summary>
        public string[] Errors { get; set; }
    }

    [XmlType(Namespace = "http://tempuri.org/")]
    public partial class ClientLog
    {
        public string Category { get; set; }
        public DateTime DateTime { get; set; }
        public string Message { get; set; }
    }

    [XmlType(Namespace = "http://tempuri.org/")]
    public partial class ClientErrorLog
    {
        public string Code { get; set; }
        public DateTime DateTime { get; set; }
        public string Message { get; set; }
    }

    [XmlType(Namespace = "http://tempuri.org/")]
    public partial class KeyCustomersResponse : Response
    {
        public KeyCustomer[] KeyCustomers { get; set; }
    }

    [XmlType(Namespace = "http://tempuri.org/")]
    public partial class KeyCustomer
    {
        /// <summary>
        /// Carried as text; WebComLogInteractor.LogCustomerChangesError passes it to int.Parse, so
        /// a value that is empty or not a number makes that call throw.
        /// </summary>
        public string NFCustomerNumber { get; set; }
        public string Name { get; set; }
        public string Street1 { get; set; }
        public string Street2 { get; set; }
        public string Suburb { get; set; }
        public string City { get; set; }
        public string State { get; set; }
        public string PostCode { get; set; }
        public string VatRegNo { get; set; }
        /// <summary>
        /// Cleansed and Blocked are strings as sent, not booleans; any meaning of their values is
        /// left to the code that reads them.
        /// </summary>
        public string Cleansed { get; set; }
        public string SVPriceLine { get; set; }
        public string Blocked { get; set; }
        public string SVRebateCategory { get; set; }
        public string Phone { get; set; }
        public string Fax { get; set; }
        public string Mobile { get; set; }
        public string ContactName { get; set; }
        public string Email { get; set; }
    }
}
