/*
 * Holds two form rights, use and read-only, and both start false. setPermission can only raise
 * them to true, so neither can be taken back once granted. getPermission answers USEABLE and
 * READONLY from these flags and returns true for any other question.
 */
#region Using Directives

using System;
using RALVAZA.Base.Constant;

#endregion

namespace RALVAZA.Base.Entity.Permission
{
    /// <summary>
    /// 窗体权限类
    /// </summary>
    [Serializable()]
    public class PermissionForm : IPermission
    {
        private bool m_isUse;
        private bool m_isReadOnly;


        public PermissionForm()
        {
            this.m_isUse = false;
            this.m_isReadOnly = false;
        }

        public void setPermission(int PermissionType)
        {
            // Casting an int to the enum never throws, so a code that matches no case passes
            // through the switch and changes nothing.
            switch ((EPermissionForm)PermissionType)
            {
                case EPermissionForm.USE:
                    this.m_isUse = true;
                    break;
                case EPermissionForm.READONLY:
                    this.m_isReadOnly = true;
                    break;
            }
        }

        public bool getPermission(EPermissionType PermissionType)
        {
            if (PermissionType == EPermissionType.USEABLE)
            {
                return this.m_isUse;
            }
            else if (PermissionType == EPermissionType.READONLY)
            {
                return this.m_isReadOnly;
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

        public bool IsReadOnly
        {
            get
            {
                return this.m_isReadOnly;
            }
        }
    }
}
