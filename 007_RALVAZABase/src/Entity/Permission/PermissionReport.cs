using System;
using RALVAZA.Base.Constant;

namespace RALVAZA.Base.Entity.Permission
{
	/// <summary>
	/// 报表权限对象
	/// </summary>
    [Serializable]
	public class PermissionReport : IPermission
	{
		/// <summary>
		/// Starts true in both constructors; only setPermission with NO_USE clears it, and
		/// nothing here sets it back to true.
		/// </summary>
		private bool m_isUse;
        #region 构造函数
        /// <summary>
        /// 默认构造函数
        /// </summary>
        public PermissionReport()
        {
            m_isUse = true;
        }
        /// <summary>
        /// 权限构造函数
        /// </summary>
        /// <param name="PermissionType">权限类型</param>
        public PermissionReport(int PermissionType)
        {
            m_isUse = true;
            setPermission(PermissionType);
        }
        #endregion

        #region IPermission 成员
        /// <summary>
        /// 根据权限类型初始化权限对象。
        /// </summary>
        /// <param name="PermissionType">权限类型</param>
        public void setPermission(int PermissionType)
        {
            // Any other type leaves the flag unchanged, so a later call cannot re-enable a report
            // once it is marked NO_USE.
            if (PermissionType == (int)EPermissionReport.NO_USE)
            {
                m_isUse = false;
            }
        }

        /// <summary>
        /// 得到用户某权限的值
        /// </summary>
        /// <param name="PermissionType">权限类型</param>
        /// <returns>是否含有此权限</returns>
        public bool getPermission(EPermissionType PermissionType)
        {
            // Only USEABLE reads the flag; every other permission type always answers true.
            if(PermissionType==EPermissionType.USEABLE)
            {
                return m_isUse;
            }
            else
            {
                return true;
            }
        }

        #endregion

        #region properties

        public bool IsUse
        {
            get
            {
                return m_isUse;
            }
        }
        #endregion

    }
}
