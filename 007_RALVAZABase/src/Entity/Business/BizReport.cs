/*
 * Serializable holder for a report's numeric ID, name and GUID string, with no logic beyond get
 * and set.
 */
using System;
using RALVAZA.Base.DataAccess;
using RALVAZA.Base.Exceptions;
using RALVAZA.Base.Entity;
using RALVAZA.Base.Entity.Permission;
using RALVAZA.Base.Constant;

namespace RALVAZA.Base.Entity.Business
{
    [Serializable]
    public class BizReport
    {
        #region 属性
       /// <summary>
        /// 报表ID
        /// </summary>
        public int RP_ID
        {
            get { return m_iRP_ID; }
            set { m_iRP_ID = value; }
        }
        /// <summary>
        /// 报表名称
        /// </summary>
        public string RP_NAME
        {
            get { return m_strRP_NAME; }
            set { m_strRP_NAME = value; }
        }
        /// <summary>
        /// 报表GUID
        /// </summary>
        public string RP_GUID
        {
            get { return m_strRP_GUID; }
            set { m_strRP_GUID = value; }
        }
        #endregion
        #region Memery
        /// <summary>
        /// RP_ID starts at -1 and the two strings start empty, so a fresh instance returns no null
        /// until a caller assigns one.
        /// </summary>
        private  int m_iRP_ID = -1;
        private  string m_strRP_NAME="";
        private  string m_strRP_GUID = "";
      
        #endregion
    }
}
