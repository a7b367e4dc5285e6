/*
 * Records whether a business view may be used: it starts usable, and permission code 2 turns use
 * off. Only the USEABLE query reports that flag; every other permission kind answers true.
 */
using System;
using RALVAZA.Base.Constant;

namespace RALVAZA.Base.Entity.Permission
{
	
  // 业务视图权限
	[Serializable()]
    public class PermissionBizView : IPermission
    {
        private bool m_isUse;//是否允许使用

       
        public PermissionBizView()
        {
            m_isUse = true;
        }

        public PermissionBizView(int PermissionType)
        {
            m_isUse = true;
            setPermission(PermissionType);   
        }
        /// <summary>
        /// Only ever clears the flag, so a later call with any other code, such as 1, leaves an
        /// earlier 2 in force.
        /// </summary>
        public void setPermission(int PermissionType)
        {
            if (PermissionType == 2)
            {
                m_isUse = false;
            }
        }
        public bool getPermission(EPermissionType PermissionType)
        {
            switch (PermissionType)
            {
                case EPermissionType.USEABLE:
                    return m_isUse;
                default:
                    return true;
            }
        }

        public bool IsUse
        {
            get { return m_isUse; }
            
        }
    }
}
