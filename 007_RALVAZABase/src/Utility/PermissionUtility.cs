/*
 * Builds and queries a user's permission tables. initUserPermission resets five group tables in
 * user.UserPermission, keyed by the group enum's name. It then reads rows of resource key, group
 * code and permission code, creating one permission object per key and group and feeding every
 * row's code into it. getPermission looks up that object by resource key and falls back to a
 * per-group default when none exists; the typed wrappers and the ObjTypeID overload only choose
 * the group. initUserPermission must run for a user before the five named groups are queried.
 */
using System.Collections;
using System.Data;
using RALVAZA.Base.Entity;
using RALVAZA.Base.Entity.Permission;
using RALVAZA.Base.Entity.Business;
using RALVAZA.Base.DataAccess;
using RALVAZA.Base.Constant;
using RALVAZA.Base.Exceptions;

namespace RALVAZA.Base.Utility
{
    public class PermissionUtility
    {
        #region 初始化用户权限

        /// <summary>
        /// 装载用户权限 
        /// </summary>
        /// <param name="user"></param>
        /// <param name="drPermission"></param>
        /// <returns></returns>
        public static bool initUserPermission(ref User user, IDataReader drPermission)
        {
            //初始化集合

            user.UserPermission[getPermissionGroupType(EPermissionGroup.BIZNAV)] = new Hashtable();

            // Assigning fresh tables drops any entries from an earlier load, so calling this twice
            // for one user starts over rather than merging.
            user.UserPermission[getPermissionGroupType(EPermissionGroup.BIZTYPE)] = new Hashtable();

            user.UserPermission[getPermissionGroupType(EPermissionGroup.REPORT)] = new Hashtable();

            user.UserPermission[getPermissionGroupType(EPermissionGroup.FORM)] = new Hashtable();

            user.UserPermission[getPermissionGroupType(EPermissionGroup.BIZVIEW)] = new Hashtable();

            // Columns are read by position: 0 is the resource key, 2 the group code and 3 the
            // permission code. int.Parse throws on a non-numeric value, and the exception leaves
            // this method with the load half done.
            while (drPermission.Read())
            {
                IPermission objPermission = null;
                //判定这个权限属于哪个集合
                EPermissionGroup objPermissionGroup = (EPermissionGroup)int.Parse(drPermission[2].ToString());

                // The cast accepts any integer, and an undefined code names its group by the
                // number itself (9 becomes "9"). Such rows land in a group table created on the
                // fly below.
                string strPermissionGroup = getPermissionGroupType(objPermissionGroup);

                // Only groups outside the five reset above can be missing here; a null lookup
                // result triggers creating their table.
                if (user.UserPermission[getPermissionGroupType(objPermissionGroup)] == null)
                {
                    user.UserPermission.Add(strPermissionGroup, new Hashtable());
                }

                // The first row for a key creates the entity. Each later row for the same key
                // calls setPermission on that same object again, so the entity class decides how
                // repeated codes combine; for a module, a single code 2 disables it for good.
                if (!(user.UserPermission[strPermissionGroup] as Hashtable).ContainsKey(drPermission[0].ToString()))
                {
                    //创建实体
                    objPermission = CreatPermissionEntity(objPermissionGroup);

                    //装载权限数据
                    if (objPermission == null) continue;

                    objPermission.setPermission(int.Parse(drPermission[3].ToString()));

                    //将新建的对象添加到相应的集合中
                    (user.UserPermission[strPermissionGroup] as Hashtable).Add(drPermission[0].ToString(), objPermission);
                }
                else
                {
                    //装载权限数据
                    ((user.UserPermission[strPermissionGroup] as Hashtable)[drPermission[0].ToString()] as IPermission).setPermission(int.Parse(drPermission[3].ToString()));
                }
            }

            return true;
        }

        /// <summary>
        /// 根据类型创建权限对象
        /// </summary>
        /// <param name="ePG"></param>
        /// <returns></returns>
        private static IPermission CreatPermissionEntity(EPermissionGroup ePG)
        {
            IPermission objPermission = null;

            // Every group, including undefined codes, gets an object here because the default
            // branch creates PermissionOther, so this method does not return null.
            switch (ePG)
            {
                case EPermissionGroup.BIZNAV:
                    objPermission = new PermissionModule();
                    break;
                case EPermissionGroup.BIZTYPE:
                    objPermission = new PermissionBizType();
                    break;
                case EPermissionGroup.BIZVIEW:
                    objPermission = new PermissionBizView();
                    break;
                case EPermissionGroup.FORM:
                    objPermission = new PermissionForm();
                    break;
                case EPermissionGroup.REPORT:
                    objPermission = new PermissionReport();
                    break;
                default:
                    objPermission = new PermissionOther();
                    break;
            }

            return objPermission;

        }
        
        #endregion

         #region 权限类型相关数据
        /// <summary>
        /// 获取权限类型
        /// </summary>
        /// <param name="PermissionGroup"></param>
        /// <returns></returns>
        public static string getPermissionGroupType(EPermissionGroup PermissionGroup)
        {
            // The enum member's name is the key in user.UserPermission. A renamed member no longer
            // finds tables stored under the old name.
            return PermissionGroup.ToString();
        }

        #endregion

        #region 获取权限数据

        /// <summary>
        /// 获取资源权限
        /// </summary>
        /// <param name="user"></param>
        /// <param name="GUID"></param>
        /// <param name="PermissionGroup"></param>
        /// <param name="PermissionType"></param>
        /// <returns></returns>
        public static bool getPermission(User user, string GUID, EPermissionGroup PermissionGroup, EPermissionType PermissionType)
        {
            //集合中是否有这个对象的权限设置
            switch (PermissionGroup)
            {
                // Missing entries default differently per group: views, reports and business types
                // allow everything, modules deny everything, and forms allow only USEABLE. These
                // five branches assume initUserPermission has created the group table.
                case EPermissionGroup.BIZVIEW:
                    if (!(user.UserPermission[getPermissionGroupType(EPermissionGroup.BIZVIEW)] as Hashtable).ContainsKey(GUID)) return true;
                    return ((user.UserPermission[getPermissionGroupType(EPermissionGroup.BIZVIEW)] as Hashtable)[GUID] as IPermission).getPermission(PermissionType);
                case EPermissionGroup.BIZNAV:
                    // Example: a module GUID with no permission row returns false. One loaded with
                    // code 2 returns false only for USEABLE and true for other permission types.
                    if (!(user.UserPermission[getPermissionGroupType(EPermissionGroup.BIZNAV)] as Hashtable).ContainsKey(GUID)) return false;
                    return ((user.UserPermission[getPermissionGroupType(EPermissionGroup.BIZNAV)] as Hashtable)[GUID] as IPermission).getPermission(PermissionType);
                case EPermissionGroup.FORM:
                    // A form without an entry is usable, but every other permission type on it is
                    // refused.
                    if (!(user.UserPermission[getPermissionGroupType(EPermissionGroup.FORM)] as Hashtable).ContainsKey(GUID)) return PermissionType == EPermissionType.USEABLE;
                    return ((user.UserPermission[getPermissionGroupType(EPermissionGroup.FORM)] as Hashtable)[GUID] as IPermission).getPermission(PermissionType);
                case EPermissionGroup.REPORT:
                    if (!(user.UserPermission[getPermissionGroupType(EPermissionGroup.REPORT)] as Hashtable).ContainsKey(GUID)) return true;
                    return ((user.UserPermission[getPermissionGroupType(EPermissionGroup.REPORT)] as Hashtable)[GUID] as IPermission).getPermission(PermissionType);
                case EPermissionGroup.BIZTYPE:
                    if (!(user.UserPermission[getPermissionGroupType(EPermissionGroup.BIZTYPE)] as Hashtable).ContainsKey(GUID)) return true;
                    return ((user.UserPermission[getPermissionGroupType(EPermissionGroup.BIZTYPE)] as Hashtable)[GUID] as IPermission).getPermission(PermissionType);

                // Groups outside the five are checked with ContainsKey first, so an unknown group
                // or key grants access instead of throwing.
                default:
                    string strPermissionGroup = getPermissionGroupType(PermissionGroup);

                    Hashtable objPGHash = null;

                    if (user.UserPermission.ContainsKey(strPermissionGroup))
                    {
                        objPGHash = user.UserPermission[strPermissionGroup] as Hashtable;

                        if (!objPGHash.ContainsKey(GUID)) return true;

                        return (objPGHash[GUID] as IPermission).getPermission(PermissionType);
                    }
                    else
                    {
                        return true;
                    }
            }
        }

        /// <summary>
        /// ObjTypeID must be an integer string, or int.Parse throws.
        /// </summary>
        public static bool getPermission(User user, string GUID, string ObjTypeID, EPermissionType PermissionType)
        {
            EPermissionGroup PermissionGroup = EnumParse.EPermissionGroupParse(int.Parse(ObjTypeID));

            // A Null group from the parse is treated as BIZTYPE, so such type IDs get the
            // business-type default of true when no entry exists.
            if (PermissionGroup == EPermissionGroup.Null) PermissionGroup = EPermissionGroup.BIZTYPE;

            return getPermission(user, GUID, PermissionGroup, PermissionType);
        }

        /// <summary>
        /// Each wrapper fixes the group. The module wrapper therefore inherits the deny-by-default
        /// rule, while the others allow by default (forms only for USEABLE).
        /// </summary>
        public static bool getModulePermission(User user, string GUID, EPermissionType PermissionType)
        {
            return getPermission(user, GUID, EPermissionGroup.BIZNAV, PermissionType);
        }

        public static bool getBSFormPermission(User user, string GUID, EPermissionType PermissionType)
        {
            return getPermission(user, GUID, EPermissionGroup.FORM, PermissionType);
        }

        public static bool getPlatFormPermission(User user, string GUID, EPermissionType PermissionType)
        {
            return getPermission(user, GUID, EPermissionGroup.BIZVIEW, PermissionType);
        }

        public static bool getReportPermission(User user, string GUID, EPermissionType PermissionType)
        {
            return getPermission(user, GUID, EPermissionGroup.REPORT, PermissionType);
        }
        public static bool getBizTypePermission(User user, string GUID, EPermissionType PermissionType)
        {
            return getPermission(user, GUID, EPermissionGroup.BIZTYPE, PermissionType);
        }
        #endregion

    }
}
