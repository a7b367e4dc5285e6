/*
 * Tracks add, delete, update and select rights, each in three states: -1 unset, 0 denied and 1
 * granted. A grant always wins. A grant code sets 1 whatever the current state, while a denial
 * code sets 0 only if the state is still unset. So the result does not depend on the order of the
 * calls. An unset right still reads as allowed, because every check tests != 0.
 */
using System;


using RALVAZA.Base.Constant;


namespace RALVAZA.Base.Entity.Permission
{
    /// <summary>
    /// 平台权限类
    /// </summary>
    [Serializable()]
    public class PermissionPlatform : IPermission
    {
        /// <summary>
        /// Each field starts at -1 and ends at 0 only if denial codes arrive and no grant ever
        /// does.
        /// </summary>
        private int m_iAdd;
        private int m_iDelete;
        private int m_iUpdate;
        private int m_iSelect;

        public PermissionPlatform()
        {
            this.m_iAdd = -1;
            this.m_iDelete = -1;
            this.m_iUpdate = -1;
            this.m_iSelect = -1;
        }

        public void setPermission(int PermissionType)
        {
            switch ((EPermissionPlatform)PermissionType)
            {
                case EPermissionPlatform.ADD:
                    this.m_iAdd = 1;
                    break;
                case EPermissionPlatform.NO_ADD:
                    // Example: NO_ADD then ADD gives -1 → 0 → 1, and ADD then NO_ADD gives -1 → 1
                    // → 1; both end up allowed.
                    if (this.m_iAdd == -1)
                        this.m_iAdd = 0;
                    break;
                case EPermissionPlatform.UPDATE:
                    this.m_iUpdate = 1;
                    break;
                case EPermissionPlatform.NO_UPDATE:
                    if (this.m_iUpdate == -1)
                        this.m_iUpdate = 0;
                    break;
                case EPermissionPlatform.DELETE:
                    this.m_iDelete = 1;
                    break;
                case EPermissionPlatform.NO_DELETE:
                    if (this.m_iDelete == -1)
                        this.m_iDelete = 0;
                    break;
                case EPermissionPlatform.SELETE:
                    this.m_iSelect = 1;
                    break;
                case EPermissionPlatform.NO_SELECT:
                    if (this.m_iSelect == -1)
                        this.m_iSelect = 0;
                    break;
            }
        }

        public bool getPermission(EPermissionType PermissionType)
        {
            switch (PermissionType)
            {
                case EPermissionType.ADD:
                    // A right that was never set is still -1, which is non-zero, so it reports as
                    // allowed.
                    return (this.m_iAdd != 0);
                case EPermissionType.UPDATE:
                    return (this.m_iUpdate != 0);
                case EPermissionType.DELETE:
                    return (this.m_iDelete != 0);
                case EPermissionType.SELECT:
                    return (this.m_iSelect != 0);
                default:
                    return true;
            }
        }

        public bool IsAdd
        {
            get
            {
                return (this.m_iAdd != 0);
            }
        }

        public bool IsDelete
        {
            get
            {
                return (this.m_iDelete != 0);
            }
        }

        public bool IsUpdate
        {
            get
            {
                return (this.m_iUpdate != 0);
            }
        }

        public bool IsSelect
        {
            get
            {
                return (this.m_iSelect != 0);
            }
        }
    }
}
