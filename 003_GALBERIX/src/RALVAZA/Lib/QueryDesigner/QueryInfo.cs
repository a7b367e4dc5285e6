/*
 * Describes one saved query as a serializable record: IDs, a name, a view ID, a date range with
 * the field it applies to, and two condition lists. The two lists hold fixed inner conditions and
 * user-chosen ones. Every property simply reads or writes its backing field. ToString turns the
 * whole object into an XML string. No call order is required; a new instance starts with empty
 * strings, zero IDs, empty lists and both dates at its creation time.
 */
using System;
using System.Collections.Generic;

namespace RALVAZA.Lib.QueryDesigner
{
    /// <summary>
    /// 查询对象。
    /// 查询的基本单元。
    /// </summary>
    [Serializable]
    public class QueryInfo
    {
        #region 对象属性
        /// <summary>
        /// 主键
        /// </summary>
        public int ID
        {
            get { return _ID; }
            set { _ID = value; }
        }

        /// <summary>
        /// 分类ID（QueryClassInfo.ID）
        /// </summary>
        public int ClassID
        {
            get { return _ClassID; }
            set { _ClassID = value; }
        }

        /// <summary>
        /// 查询名称
        /// 没有强制的含义
        /// </summary>
        public string QryName
        {
            get
            {
                return _QryName;
            }
            set
            {
                // The inequality check only skips a redundant store. The result is the same as
                // assigning directly, and null is accepted.
                if (_QryName != value) 
                {
                    _QryName = value;
                }
            }
        }

        /// <summary>
        /// 查询视图ID（查询名称：表名称）
        /// </summary>
        public string ViewID
        {
            get { return _ViewID; }
            set { _ViewID = value; }
        }

        /// <summary>
        /// 查询的开始日期
        /// </summary>
        public DateTime QryStartDate
        {
            get
            {
                return _QryStartDate;
            }
            set
            {
                // DateTime inequality compares ticks, so an equal value leaves the field
                // untouched. Either way the field ends up holding value.
                if (_QryStartDate != value) 
                {
                    _QryStartDate = value;
                }
            }
        }

        /// <summary>
        /// 查询的截止日期
        /// </summary>
        public DateTime QryEndDate
        {
            get
            {
                return _QryEndDate;
            }
            set
            {
                if (_QryEndDate != value) 
                {
                    _QryEndDate = value;
                }
            }
        }

        /// <summary>
        /// 日期对应的字段名
        /// </summary>
        /// <remarks>
        ///		格式：表名.字段名
        ///     举例：Biz_TrdAccidInfo.InDate
        /// </remarks>
        public string QryDateField
        {
            get
            {
                return _QryDateField;
            }
            set
            {
                if (_QryDateField != value) 
                {
                    _QryDateField = value;
                }
            }
        }

        /// <summary>
        /// 内部查询条件集合（和用户选择无关）
        /// </summary>
        public List<QryCondInfo> InnerConds
        {
            get
            {
                return _InnerConds;
            }
            set
            {
                // For lists the check compares references, so another list with the same items
                // still replaces the field. Assigning null makes the getter return null.
                if (_InnerConds != value) 
                {
                    _InnerConds = value;
                }
            }
        }

        /// <summary>
        /// 用户自行选择的查询条件集合
        /// </summary>
        public List<QryCondInfo> UserConds
        {
            get
            {
                return _UserConds;
            }
            set
            {
                if (_UserConds != value) 
                {
                    _UserConds = value;
                }
            }
        }
        #endregion

        /// <summary>
        /// 重载ToString，返回XML字符串
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // A new tool is created on each call, and the string it builds from this object is
            // returned as is.
            RALVAZA.Base.Tools.SerializableClassTools<QueryInfo> xmlTool = new RALVAZA.Base.Tools.SerializableClassTools<QueryInfo>();
            string strSource = xmlTool.ToXMLString(this);
            return strSource;
        }

        #region 类中用到的对象_局部变量
        private string _QryName = "";
        /// <summary>
        /// Each default reads DateTime.Now separately while the object is built. A fresh query's
        /// start and end therefore hold its creation moment, possibly a few ticks apart, and span
        /// no real range.
        /// </summary>
        private DateTime _QryStartDate = DateTime.Now;
        private DateTime _QryEndDate = DateTime.Now;
        private string _QryDateField = "";
        /// <summary>
        /// The lists are created here so that a fresh query's getters return empty lists instead of
        /// null.
        /// </summary>
        private List<QryCondInfo> _InnerConds = new List<QryCondInfo>();
        private List<QryCondInfo> _UserConds = new List<QryCondInfo>();

        //对象属性_局部变量
        private int _ID = 0;                                    //主键
        private int _ClassID = 0;                               //分类ID（QueryClassInfo.ID）
        private string _ViewID = "";                          //查询视图ID（查询名称：表名称）
        #endregion
    }
}
