/*
 * Holds one data content entry for a data tree: a numeric ID, a display label, a table name, a
 * memo, an order number and a list of ControlInfo items. The properties are plain wrappers over
 * private fields, and Clone gets its copy from the serializable-class helper rather than copying
 * fields itself.
 */
using System;
using System.Collections.Generic;
using RALVAZA.Base.Tools;
namespace RALVAZA.Windows.DataTree
{
    [Serializable]
    public class DataContentInfo
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public DataContentInfo()
        {
        }

        /// <summary>
        /// 克隆自己
        /// </summary>
        /// <returns></returns>
        public DataContentInfo Clone()
        {
            // The helper is created for the DataContentInfo type and given this instance; whatever
            // it returns is the clone.
            SerializableClassTools<DataContentInfo> stools = new SerializableClassTools<DataContentInfo>();
            return stools.Clone(this);
        }

        #region--------定义私有类型-------
        private int _ID;
        /// <summary>
        /// Text fields start as empty strings, so a new instance returns "" rather than null until
        /// a property is set.
        /// </summary>
        private string _Lable = "";
        private string _TableName = "";
        private string _Memo = "";
        /// <summary>
        /// The order number is kept as text; this class never parses it into a number.
        /// </summary>
        private string _OrderNr = "";
        /// <summary>
        /// The list starts empty, so Controls is non-null on a new instance; its setter keeps the
        /// caller's list reference as given.
        /// </summary>
        private List<ControlInfo> _Controls = new List<ControlInfo>();
        #endregion

        #region------定义属性-----
        /// <summary>
        /// 自增长标识
        /// </summary>
        public int ID
        {
            get { return _ID; }
            set
            {
                // Each setter writes only when the value differs, and nothing else follows the
                // write, so the outcome matches a plain assignment.
                if (_ID != value)
                {
                    _ID = value;
                }
            }
        }
        /// <summary>
        /// 显示文本
        /// </summary>
        public string Lable
        {
            get { return _Lable; }
            set
            {
                if (_Lable != value)
                {
                    _Lable = value;
                }
            }
        }

        /// <summary>
        /// 所在的表名
        /// </summary>
        public string TableName
        {
            get { return _TableName; }
            set
            {
                if (_TableName != value)
                {
                    _TableName = value;
                }
            }
        }

        /// <summary>
        /// 备注
        /// </summary>
        public string Memo
        {
            get { return _Memo; }
            set
            {
                if (_Memo != value)
                {
                    _Memo = value;
                }
            }
        }

        /// <summary>
        /// 排序号
        /// </summary>
        public string OrderNr
        {
            get { return _OrderNr; }
            set
            {
                if (_OrderNr != value)
                {
                    _OrderNr = value;
                }
            }
        }

        /// <summary>
        /// 控件对象
        /// </summary>
        public List<ControlInfo> Controls
        {
            get { return _Controls; }
            set
            {
                if (_Controls != value)
                {
                    _Controls = value;
                }
            }
        }
        #endregion

    }
}
