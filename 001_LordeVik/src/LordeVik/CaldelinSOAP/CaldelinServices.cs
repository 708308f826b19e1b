using System;
using System.ComponentModel;
using System.Web.Services;
using System.Web.Services.Description;
using System.Web.Services.Protocols;

namespace LordeVik.CaldelinSOAP
{
    /// <summary>
    /// Client proxy of the Caldelin SOAP service (document/literal, wrapped), in the form of a
    /// generated web reference. Only the operations the provider calls are declared.
    /// </summary>
    [DesignerCategory("code")]
    [WebServiceBinding(Name = "CaldelinServicesBinding", Namespace = "urn:caldelin")]
    public class CaldelinServices : SoapHttpClientProtocol
    {
        [SoapDocumentMethod("urn:caldelin#GetVersion", RequestNamespace = "urn:caldelin", ResponseNamespace = "urn:caldelin", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public int GetVersion(int clientVersion)
        {
            object[] results = this.Invoke("GetVersion", new object[] { clientVersion });
            return ((int)(results[0]));
        }

        [SoapDocumentMethod("urn:caldelin#VerifyLogin", RequestNamespace = "urn:caldelin", ResponseNamespace = "urn:caldelin", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public void VerifyLogin(string userpw)
        {
            this.Invoke("VerifyLogin", new object[] { userpw });
        }

        /// <summary>
        /// Every user of the server, the caller too, as the person elements that
        /// CaldelinHelper.ParseXML reads.
        /// </summary>
        [SoapDocumentMethod("urn:caldelin#GetPeople", RequestNamespace = "urn:caldelin", ResponseNamespace = "urn:caldelin", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public string GetPeople(string userpw)
        {
            object[] results = this.Invoke("GetPeople", new object[] { userpw });
            return ((string)(results[0]));
        }
    }
}
