/*
 * Holds the definition of one table and its list of view fields, with an IFModify flag that some
 * property setters raise when their value really changes. The static helpers edit a field list
 * passed by ref. A new field, marked by BizField_ID 0, gets a negative temporary ID below the
 * existing ones and is appended unless its alias name repeats. A field with another ID replaces
 * the entry with the same ID. A removed field with a positive ID is moved to a separate delete
 * list. CheckPK reports the first field flagged as business key.
 */
using System;
using System.Collections.Generic;

namespace GALBERIX.ZHTJ.Lib.Entity.DataSource
{
    /// <summary>
    /// 表对象类
    /// </summary>
    public class Sys_TableDefInfo
    {
        private int _TABLE_ID;
        private int _TABLE_VIEWID;
        private int _BizViewTableID;
        private string _TABLE_NAME = "";
        private string _TABLE_NAME_OLD = "";
        private string _TABLE_DESC = "";
        private string _TABLE_LABEL = "";
        private DateTime _TABLE_CREATEDATE;
        private short _TABLE_DEL;
        /// <summary>
        /// Both field lists start as empty lists rather than null, so CheckPK and the static
        /// helpers can read Count straight away.
        /// </summary>
        private List<Sys_BizViewFieldDefInfo> _Sys_BizViewFieldDefInfoList = new List<Sys_BizViewFieldDefInfo>();
        private List<Sys_BizViewFieldDefInfo> _DelFieldDefInfoList = new List<Sys_BizViewFieldDefInfo>();
        /// <summary>
        /// Starts false. Only the setters that raise it, or a direct assignment, make it true, and
        /// nothing in this class clears it.
        /// </summary>
        private bool _IFModify = false;
        private string _TableClassID;
        /// <summary>
        /// 数据表所属的分类ID
        /// </summary>
        public string TableClassID
        {
            get { return _TableClassID; }
            // Only a real change raises IFModify; assigning the value already held leaves the flag
            // unchanged.
            set { if (_TableClassID != value)
            {
                _TableClassID = value;
                IFModify = true;
            } }
        }

        /// <summary>
        /// 表在业务库中的主键
        /// </summary>
        public int TABLE_ID
        {
            get { return _TABLE_ID; }
            set { if (_TABLE_ID != value)
            {
                _TABLE_ID = value;
                IFModify = true;
            } }
        }

        /// <summary>
        /// 表在业务视图中的主键
        /// </summary>
        public int TABLE_VIEWID
        {
            get { return _TABLE_VIEWID; }
            // Unlike TABLE_ID, changing the view ID does not raise IFModify; the same holds for
            // BizViewTableID, TABLE_NAME_OLD and TABLE_DEL.
            set { if (_TABLE_VIEWID != value)
            {
                _TABLE_VIEWID = value;
            } }
        }

        /// <summary>
        /// 表在数据库中的映射ID
        /// </summary>
        public int BizViewTableID
        {
            get { return _BizViewTableID; }
            set { if (_BizViewTableID != value)
            {
                _BizViewTableID = value;
            } }
        }

        /// <summary>
        /// 表在业务库中的名称
        /// </summary>
        public string TABLE_NAME
        {
            get { return _TABLE_NAME; }
            set
            {
                if (_TABLE_NAME != value)
                {
                    _TABLE_NAME = value;
                    IFModify = true;
                }
            }
        }

        /// <summary>
        /// 表在业务库中旧的表名
        /// </summary>
        public string TABLE_NAME_OLD
        {
            get { return _TABLE_NAME_OLD; }
            set
            {
                if (_TABLE_NAME_OLD != value)
                {
                    _TABLE_NAME_OLD = value;
                }
            }
        }  

        /// <summary>
        /// 表在业务库中的描述
        /// </summary>
        public string TABLE_DESC
        {
            get { return _TABLE_DESC; }
            set
            {
                if (_TABLE_DESC != value)
                {
                    _TABLE_DESC = value;
                    IFModify = true;
                }
            }
        }

        /// <summary>
        /// 表在业务库中的标签
        /// </summary>
        public string TABLE_LABEL
        {
            get { return _TABLE_LABEL; }
            set
            {
                if (_TABLE_LABEL != value)
                {
                    _TABLE_LABEL = value;
                    IFModify = true;
                }
            }
        }

        /// <summary>
        /// 创建日期
        /// </summary>
        public DateTime TABLE_CREATEDATE
        {
            get { return _TABLE_CREATEDATE; }
            set
            {
                if (_TABLE_CREATEDATE != value)
                {
                    _TABLE_CREATEDATE = value;
                    IFModify = true;
                }
            }
        }

        /// <summary>
        /// 删除标记
        /// </summary>
        public short TABLE_DEL
        {
            get { return _TABLE_DEL; }
            set { if (_TABLE_DEL != value)
            {
                _TABLE_DEL = value;
            } }
        }

        /// <summary>
        /// 视图字段列表
        /// </summary>
        public List<Sys_BizViewFieldDefInfo> Sys_BizViewFieldDefInfoList
        {
            get { return _Sys_BizViewFieldDefInfoList; }
            set
            {
                // The comparison is by reference. Assigning a different list instance raises
                // IFModify even if its contents are equal, while Add or Remove on the current list
                // does not.
                if (_Sys_BizViewFieldDefInfoList != value)
                {
                    _Sys_BizViewFieldDefInfoList = value;
                    IFModify = true;
                }
            }
        }

        /// <summary>
        /// 被取消的字段列表
        /// </summary>
        public List<Sys_BizViewFieldDefInfo> DelFieldDefInfoList
        {
            get { return _DelFieldDefInfoList; }
            set { if (_DelFieldDefInfoList != value)
            {
                _DelFieldDefInfoList = value;
                IFModify = true;
            } }
        }

        /// <summary>
        /// 表信息是否做过更改
        /// </summary>
        public bool IFModify
        {
            get { return _IFModify; }
            set { if (_IFModify != value)
            {
                _IFModify = value;
            } }
        }

        public Sys_TableDefInfo()
        {

        }

        /// <summary>
        /// 设置表视图中字段信息列表
        /// </summary>
        /// <param name="sys_bizviewfielddefinfoList">视图字段信息列表</param>
        /// <param name="sys_bizviewfielddefinfo">视图字段</param>
        public static void SetSys_BizViewFieldDefInfoList(ref List<Sys_BizViewFieldDefInfo> sys_bizviewfielddefinfoList, Sys_BizViewFieldDefInfo sys_bizviewfielddefinfo)
        {
            // A BizField_ID of 0 means the field is not yet in the list; any other ID is treated
            // as an edit of the entry carrying that ID.
            if (sys_bizviewfielddefinfo.BizField_ID == 0)
            {
                //添加新字段
                if (!CheckRepeat(sys_bizviewfielddefinfoList, sys_bizviewfielddefinfo, "add"))
                {
                    // Example: with IDs 5, -1 and -3 already in the list, the new field gets -4;
                    // with an empty list it gets -1.
                    sys_bizviewfielddefinfo.BizField_ID = ReturnBizField_ID(sys_bizviewfielddefinfoList);
                    sys_bizviewfielddefinfoList.Add(sys_bizviewfielddefinfo);
                }
            }
            else
            {
                //修改字段
                for (int i = 0; i < sys_bizviewfielddefinfoList.Count; i++)
                {
                    if (!CheckRepeat(sys_bizviewfielddefinfoList, sys_bizviewfielddefinfo, "modify"))
                    {
                        if (sys_bizviewfielddefinfoList[i].BizField_ID == sys_bizviewfielddefinfo.BizField_ID)
                        {
                            // The replacement keeps the entry's position in the list.
                            sys_bizviewfielddefinfoList[i] = sys_bizviewfielddefinfo;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 删除视图中字段的信息
        /// </summary>
        /// <param name="sys_bizviewfielddefinfoList">视图字段信息列表</param>
        /// <param name="delfielddefinfolist">被删除的字段列表</param>
        /// <param name="sys_bizviewfielddefinfo">视图字段</param>
        public static void DelSys_BizViewFieldDefInfoList(ref List<Sys_BizViewFieldDefInfo> sys_bizviewfielddefinfoList, ref List<Sys_BizViewFieldDefInfo> delfielddefinfolist, Sys_BizViewFieldDefInfo sys_bizviewfielddefinfo)
        {
            // Matching uses the element type's Equals, so the argument must match an entry of the
            // list; otherwise neither list changes.
            if (sys_bizviewfielddefinfoList.Contains(sys_bizviewfielddefinfo))
            {
                // A field with a zero or negative (temporary) ID is only removed; it is not
                // recorded in the delete list.
                if (sys_bizviewfielddefinfo.BizField_ID > 0)
                {
                    delfielddefinfolist.Add(sys_bizviewfielddefinfo);
                }
                sys_bizviewfielddefinfoList.Remove(sys_bizviewfielddefinfo);
            }
        }

        /// <summary>
        /// 获取字段在业务视图表中的主键
        /// </summary>
        /// <param name="sys_bizviewfielddefinfoList">视图字段集合</param>
        /// <returns>字段在业务视图表中的主键</returns>
        private static int ReturnBizField_ID(List<Sys_BizViewFieldDefInfo> sys_bizviewfielddefinfoList)
        {
            // Finds the smallest ID at or below -1 and steps one below it, so temporary IDs stay
            // negative and distinct within the list. Positive IDs never lower the result.
            int ret = -1;
            if (sys_bizviewfielddefinfoList.Count > 0)
            {
                // The first entry seeds ret only when its ID is -1 or lower; otherwise the search
                // starts from -1.
                ret = sys_bizviewfielddefinfoList[0].BizField_ID > -1 ? -1 : sys_bizviewfielddefinfoList[0].BizField_ID;
                for (int i = 0; i < sys_bizviewfielddefinfoList.Count; i++)
                {
                    if (sys_bizviewfielddefinfoList[i].BizField_ID < ret)
                    {
                        ret = sys_bizviewfielddefinfoList[i].BizField_ID;
                    }
                }
                // Example: IDs 4 and 9 give -2, and IDs 4, -2 and -5 give -6.
                return ret - 1;
            }
            else
            {
                // An empty list yields -1 as the first temporary ID.
                return ret;
            }
        }

        /// <summary>
        /// 检查字段是否重复
        /// </summary>
        /// <param name="sys_bizviewfielddefinfoList">视图字段集合</param>
        /// <param name="sys_bizviewfielddefinfo">需要检查的字段</param>
        /// <param name="strType">类型(添加字段或编辑字段)</param>
        /// <returns>重复为True,不重复为False</returns>
        public static bool CheckRepeat(List<Sys_BizViewFieldDefInfo> sys_bizviewfielddefinfoList, Sys_BizViewFieldDefInfo sys_bizviewfielddefinfo, string strType)
        {
            // Alias names are compared after ToUpper, so "Name" and "NAME" count as the same.
            // Every compared entry and the argument therefore need a non-null AliasName.
            bool result = false;
            if (sys_bizviewfielddefinfoList.Count > 0)
            {
                // strType is matched without regard to case; any value other than add or modify
                // returns false.
                if (strType.ToUpper() == "ADD")
                {
                    for (int i = 0; i < sys_bizviewfielddefinfoList.Count; i++)
                    {
                        if (sys_bizviewfielddefinfoList[i].AliasName.ToUpper() == sys_bizviewfielddefinfo.AliasName.ToUpper())
                        {
                            result = true;
                            break;
                        }
                        else
                        {
                            result = false;
                        }
                    }
                    return result;
                }
                else if (strType.ToUpper() == "MODIFY")
                {
                    for (int i = 0; i < sys_bizviewfielddefinfoList.Count; i++)
                    {
                        // In modify mode an entry with the same ID is the field itself, so only a
                        // different ID with the same alias counts as a repeat.
                        if (sys_bizviewfielddefinfoList[i].AliasName.ToUpper() == sys_bizviewfielddefinfo.AliasName.ToUpper() && sys_bizviewfielddefinfoList[i].BizField_ID != sys_bizviewfielddefinfo.BizField_ID)
                        {
                            result = true;
                            break;
                        }
                        else
                        {
                            result = false;
                        }
                    }
                    return result;
                }
                return result;
            }
            else
            {
                return false;
            }

        }

        /// <summary>
        /// 是否存在主键(返回主键别名和显示名称)
        /// </summary>
        /// <returns>主键为null 不存在</returns>
        public string[] CheckPK()
        {
            // The array always has two slots: alias name and show name. Both stay null when the
            // list is empty or no field has isBizKey equal to 1, so callers test the first slot
            // for null.
            string[] strPK = new string[2];
            if (this.Sys_BizViewFieldDefInfoList.Count > 0)
            {
                for (int i = 0; i < this.Sys_BizViewFieldDefInfoList.Count; i++)
                {
                    if (this.Sys_BizViewFieldDefInfoList[i].isBizKey == 1)
                    {
                        strPK[0] = this.Sys_BizViewFieldDefInfoList[i].AliasName;
                        strPK[1] = this.Sys_BizViewFieldDefInfoList[i].ShowName;
                        // When several fields are flagged as key, only the first in list order is
                        // reported.
                        break;
                    }
                }
                return strPK;
            }
            else
            {
                return strPK;
            }
        }

    }
}
