/*
 * Calls the provider's SOAP service for the four operations the program uses: balance inquiry,
 * notices, sending and delivery report. Each method passes its arguments to
 * SoapHttpClientProtocol.Invoke under the operation's name and unpacks the returned object array.
 * The return value comes first in that array, and out parameters follow in declared order. Each
 * instance takes its address from appSettings when it is constructed.
 */
using System.Configuration;
using System.Web.Services;
using System.Web.Services.Protocols;

namespace SmsEngine.IXNETOR3
{
    /// <summary>
    /// Client proxy of the provider's SOAP web service, in the form a web reference generates.
    /// </summary>
    [WebServiceBinding(Namespace = "http://tempuri.org/")]
    public partial class WebService3 : SoapHttpClientProtocol
    {
        public WebService3()
        {
            // The setting is read only here, so changing it later affects new instances but not
            // this one.
            this.Url = ConfigurationManager.AppSettings["SmsEngine_IXNETOR3_WebService3"];
        }

        [SoapDocumentMethod("http://tempuri.org/EstelameUserName")]
        public string[] EstelameUserName(string UserName, string Password)
        {
            object[] results = this.Invoke("EstelameUserName", new object[] { UserName, Password });
            return (string[])results[0];
        }

        [SoapDocumentMethod("http://tempuri.org/MessagesForUser2")]
        public void MessagesForUser2(string UserName, string Password, out string title, out string[] messages)
        {
            // MessagesForUser2 returns void, so results holds only its out parameters: title at 0
            // and messages at 1.
            object[] results = this.Invoke("MessagesForUser2", new object[] { UserName, Password });
            title = (string)results[0];
            messages = (string[])results[1];
        }

        [SoapDocumentMethod("http://tempuri.org/SendMessageForIxredex")]
        public string[] SendMessageForIxredex(string UserName, string Password, string SMS, string[] Mobiles, int count, long shomarehEkhtesasi, string status, out string[] sendinstatus)
        {
            object[] results = this.Invoke("SendMessageForIxredex", new object[] { UserName, Password, SMS, Mobiles, count, shomarehEkhtesasi, status });
            // results[0] is the return value, and results[1] is the sendinstatus out parameter,
            // which holds one message ID per number.
            sendinstatus = (string[])results[1];
            return (string[])results[0];
        }

        [SoapDocumentMethod("http://tempuri.org/GetReport")]
        public string[] GetReport(string[] IDs)
        {
            object[] results = this.Invoke("GetReport", new object[] { IDs });
            return (string[])results[0];
        }
    }
}
