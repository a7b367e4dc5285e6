//------------------------------------------------------------------------------
// DataUpdateServer.asmx 的 Web 服务客户端代理（Web 引用 "DataUpdate"）。
// 地址由调用方按 WinUser.ServerIP 设置。
//------------------------------------------------------------------------------
using System.ComponentModel;
using System.Web.Services;
using System.Web.Services.Protocols;

namespace GALBERIX.ZHTJ.AppClient.DataUpdate
{
    [DesignerCategory("code")]
    [WebServiceBinding(Name = "DataUpdateServerSoap", Namespace = "http://tempuri.org/")]
    public partial class DataUpdateServer : SoapHttpClientProtocol
    {
        /// <summary>
        /// Namespace shared by every SOAP action and by the request and response elements; each
        /// method's attribute builds its action by appending the method name to it.
        /// </summary>
        private const string Ns = "http://tempuri.org/";

        public DataUpdateServer()
        {
            // Default endpoint; every Invoke below posts to whatever Url holds at call time, so
            // reassigning it after construction redirects all calls.
            this.Url = "http://127.0.0.1/DataUpdateServer.asmx";
        }

        /// <remarks>密钥交换：客户端公钥换取服务器公钥（按用户名与序列号）</remarks>
        [SoapDocumentMethod(Ns + "PKExchange", RequestNamespace = Ns, ResponseNamespace = Ns)]
        public int PKExchange(string UserName, string KeySerialNum, byte[] ClientPublicKey, out byte[] ServerPublicKey, out string strErrMsg)
        {
            // Invoke returns the response values in order, the return value first and then each
            // out parameter in declaration order, so index 0 is the int result and 1 and 2 are the
            // out values.
            object[] results = this.Invoke("PKExchange", new object[] { UserName, KeySerialNum, ClientPublicKey });
            // A missing array or message element casts to null here, but a missing result at index
            // 0 would fail the int cast.
            ServerPublicKey = (byte[])results[1];
            strErrMsg = (string)results[2];
            return (int)results[0];
        }

        /// <remarks>密钥交换：客户端公钥换取服务器公钥（按会话）</remarks>
        [SoapDocumentMethod(Ns + "PKExchange2", RequestNamespace = Ns, ResponseNamespace = Ns)]
        public int PKExchange2(string SessionGUID, byte[] ClientPublicKey, out byte[] ServerPublicKey, out string strErrMsg)
        {
            // Same result layout as PKExchange, but the caller is identified by a session GUID
            // instead of user name and serial number.
            object[] results = this.Invoke("PKExchange2", new object[] { SessionGUID, ClientPublicKey });
            ServerPublicKey = (byte[])results[1];
            strErrMsg = (string)results[2];
            return (int)results[0];
        }

        /// <remarks>交换加密的数据包</remarks>
        [SoapDocumentMethod(Ns + "DataUpdate", RequestNamespace = Ns, ResponseNamespace = Ns)]
        public int DataUpdate(string UserName, string KeySerialNum, byte[] InPackage, out byte[] OutPackage, out string strErrMsg)
        {
            // DataUpdate and DataUpdate2 have identical signatures and result layouts; only the
            // action name sent differs, so the server decides how InPackage is treated.
            object[] results = this.Invoke("DataUpdate", new object[] { UserName, KeySerialNum, InPackage });
            OutPackage = (byte[])results[1];
            strErrMsg = (string)results[2];
            return (int)results[0];
        }

        /// <remarks>交换未加密的数据包</remarks>
        [SoapDocumentMethod(Ns + "DataUpdate2", RequestNamespace = Ns, ResponseNamespace = Ns)]
        public int DataUpdate2(string UserName, string KeySerialNum, byte[] InPackage, out byte[] OutPackage, out string strErrMsg)
        {
            // Like DataUpdate, the reply package comes back at index 1 and the error text at index
            // 2.
            object[] results = this.Invoke("DataUpdate2", new object[] { UserName, KeySerialNum, InPackage });
            OutPackage = (byte[])results[1];
            strErrMsg = (string)results[2];
            return (int)results[0];
        }

        /// <remarks>取服务器发布的任务列表</remarks>
        [SoapDocumentMethod(Ns + "GetPublishTasks", RequestNamespace = Ns, ResponseNamespace = Ns)]
        public int GetPublishTasks(string SessionGUID, byte[] InPackage, out byte[] OutPackage, out string strErrMsg)
        {
            // Session-keyed call; the reply package carries the task list and the int result
            // reports the outcome.
            object[] results = this.Invoke("GetPublishTasks", new object[] { SessionGUID, InPackage });
            OutPackage = (byte[])results[1];
            strErrMsg = (string)results[2];
            return (int)results[0];
        }

        /// <remarks>取发给本单位的催办消息</remarks>
        [SoapDocumentMethod(Ns + "GetClientMsg", RequestNamespace = Ns, ResponseNamespace = Ns)]
        public int GetClientMsg(string SessionGUID, byte[] InPackage, out byte[] OutPackage, out string strErrMsg)
        {
            // Same shape as GetPublishTasks, keyed by the same session GUID.
            object[] results = this.Invoke("GetClientMsg", new object[] { SessionGUID, InPackage });
            OutPackage = (byte[])results[1];
            strErrMsg = (string)results[2];
            return (int)results[0];
        }

        /// <remarks>上传本单位发出的催办消息</remarks>
        [SoapDocumentMethod(Ns + "WebImportMsg", RequestNamespace = Ns, ResponseNamespace = Ns)]
        public int WebImportMsg(string SessionGUID, byte[] InPackage, out string strErrMsg)
        {
            // WebImportMsg has no package out parameter, so the error message sits at index 1
            // instead of 2.
            object[] results = this.Invoke("WebImportMsg", new object[] { SessionGUID, InPackage });
            strErrMsg = (string)results[1];
            return (int)results[0];
        }
    }
}
