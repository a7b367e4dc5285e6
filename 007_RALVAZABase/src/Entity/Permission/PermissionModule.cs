/*
 * Module permission that starts usable and is switched off only by permission code 2. Asked about
 * USEABLE it reports that flag, and asked about any other permission type it answers true.
 */
using System;

namespace RALVAZA.Base.Entity.Permission
{
    /// <summary>
    /// 模块权限
    /// </summary>
    [Serializable]
    public class PermissionModule : IPermission
    {
        private bool m_isUse;

        public PermissionModule()
        {
            m_isUse = true;
        }

        public PermissionModule(int PermissionType)
        {
            m_isUse = true;
            this.setPermission(PermissionType);
        }

        /// <summary>
        /// Codes other than 2 leave the flag alone. Once 2 has been applied, the module stays
        /// disabled even if later rows carry other codes.
        /// </summary>
        public void setPermission(int PermissionType)
        {
            if (PermissionType == 2)
            {
                m_isUse = false;
            }
        }

        public bool getPermission(RALVAZA.Base.Constant.EPermissionType PermissionType)
        {
            if (PermissionType == RALVAZA.Base.Constant.EPermissionType.USEABLE)
            {
                return m_isUse;
            }
            else
            {
                return true;
            }
        }

        public bool IsUse
        {
            get
            {
                return m_isUse;
            }
        }
    }
}
