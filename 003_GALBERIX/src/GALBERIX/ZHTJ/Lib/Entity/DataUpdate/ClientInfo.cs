/*
 * Serializable holder of the user id and organisation id for a client database login; both default
 * to empty strings rather than null.
 */
using System;

namespace GALBERIX.ZHTJ.Lib.Entity.DataUpdate
{
    /// <summary>
    /// 客户端数据库登录的基础信息
    /// </summary>
    [Serializable]
    public class ClientInfo
    {
        private string _UserID = "";

        public string UserID
        {
            get { return _UserID; }
            set { _UserID = value; }
        }
        private string _OrgID = "";

        public string OrgID
        {
            get { return _OrgID; }
            set { _OrgID = value; }
        }
    }
}
