/*
 * Holds one right: whether the business type may be used. The right starts allowed. setPermission
 * only turns it off, when given the NO_USE code, so once it is denied it stays denied.
 * getPermission returns true for every question other than USEABLE.
 */
using System;


using RALVAZA.Base.Constant;

namespace RALVAZA.Base.Entity.Permission
{
    /// <summary>
    /// 业务权限类
    /// </summary>
    [Serializable()]
    public class PermissionBizType : IPermission
    {
        private bool m_isUse;

        public PermissionBizType()
        {
            this.m_isUse = true;
        }
        public PermissionBizType(int PermissionType)
        {
            this.m_isUse = true;
            setPermission(PermissionType);
        }

        public void setPermission(int PermissionType)
        {
            // Any other value leaves the flag as it is, so a call made after NO_USE cannot grant
            // use again.
            if (PermissionType == (int)EPermissionBizType.NO_USE)
            {
                this.m_isUse = false;
            } 
        }

        public bool getPermission(EPermissionType PermissionType)
        {
            if (PermissionType == EPermissionType.USEABLE)
            {
                return this.m_isUse;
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
                return this.m_isUse;
            }
        }
    }
}
