//------------------------------------------------------------------------------
// 用户登录网络服务 LoginService.asmx 的客户端代理
// (按 Web 引用生成代码的样式编写；服务地址由调用方按 ServerIP 设置)
//------------------------------------------------------------------------------

namespace GALBERIX.ZHTJ.Lib.UserLogin
{
    using System.Diagnostics;
    using System.Web.Services;
    using System.ComponentModel;
    using System.Web.Services.Protocols;

    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name = "LoginServiceSoap", Namespace = "http://tempuri.org/")]
    public partial class LoginService : System.Web.Services.Protocols.SoapHttpClientProtocol
    {
        /// <remarks/>
        public LoginService()
        {
            // This is the default endpoint on the local machine; Invoke sends to whatever Url
            // holds at call time, so the caller must assign Url before calling UserLogin or
            // CheckNetConnect.
            this.Url = "http://127.0.0.1/LoginService.asmx";
        }

        /// <summary>
        /// 远程登录验证，返回服务端给出的结果码、数据库连接串和错误信息
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/UserLogin", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public int UserLogin(string UserName, string Password, out string ConnString, out string strErrMsg)
        {
            // Invoke sends the SOAP request synchronously and returns the response values in
            // order: the return value first, then each out parameter.
            object[] results = this.Invoke("UserLogin", new object[] {
                        UserName,
                        Password});
            // Indexes 1 and 2 follow the out parameters in declaration order, so reordering
            // ConnString and strErrMsg would swap the values.
            ConnString = ((string)(results[1]));
            strErrMsg = ((string)(results[2]));
            return ((int)(results[0]));
        }

        /// <summary>
        /// 网络连通检查，连通时服务端返回 "OK"
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/CheckNetConnect", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string CheckNetConnect()
        {
            // The service method takes no arguments, so an empty argument array is sent.
            object[] results = this.Invoke("CheckNetConnect", new object[0]);
            // A network failure comes back as an exception thrown by Invoke, not as a string other
            // than the one expected.
            return ((string)(results[0]));
        }
    }
}
