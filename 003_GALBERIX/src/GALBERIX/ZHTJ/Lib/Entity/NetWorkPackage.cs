/*
 * A serializable carrier for one exchange. It holds user credentials, an error message, an
 * arbitrary payload, a public key string and a session GUID created with each instance.
 */
using System;

namespace GALBERIX.ZHTJ.Lib.Entity
{
    [Serializable]
    public class NetWorkPackage
    {
        #region 字段
        public string ErrMsg;
        public string UserSerialNum;
        public string PassWord;
        public object TransportData;

        public string RSA_PublicKey;

        public string SessionGUID;//不管客户端是第几次请求，会话(登录)状态保持不变
        #endregion

        public NetWorkPackage()
        {
            this.SessionGUID = System.Guid.NewGuid().ToString();
        }
    }
}
