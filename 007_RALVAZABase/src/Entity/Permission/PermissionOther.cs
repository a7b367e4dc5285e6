/*
 * Holds a single usable flag for a permission. The flag starts true and an integer code of 2 turns
 * it off. getPermission reports the flag only for the USEABLE type and answers true for every
 * other permission type.
 */
using System;

namespace RALVAZA.Base.Entity.Permission
{
    [Serializable]
    public class PermissionOther : IPermission
    {
        #region 域


        private bool m_isUse;


        #endregion

        #region 构造
        public PermissionOther()
        {
            m_isUse = true;
        }

        public PermissionOther(int PermissionType)
        {
            m_isUse = true;
            setPermission(PermissionType);
        }
        public void setPermission(int PermissionType)
        {
            // Only 2 has an effect, and only one way: no code sets the flag back to true, so a
            // later call with another code leaves a cleared flag cleared.
            if (PermissionType == 2)
            {
                m_isUse = false;
            }
        }

        /// <summary>
        /// 获取权限,默认值true
        /// </summary>
        /// <param name="PermissionType">权限类型</param>
        /// <returns></returns>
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

        #endregion 构造

        #region 属性       

        /// <summary>
        /// 是否影响使用
        /// </summary>
        public bool IsUse
        {
            get
            {
                return m_isUse;
            }
        }

        #endregion 属性
    }
}
