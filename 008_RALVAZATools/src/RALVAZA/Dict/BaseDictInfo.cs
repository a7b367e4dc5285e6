/*
 * Holds one data-dictionary entry as a code string and a display name, set through the
 * constructors or the properties. ToString returns the name, so converting an entry to a string
 * shows its name, not its code.
 */
using System;

namespace RALVAZA.Dict
{
    /// <summary>
    /// 字典对象
    /// 数据字典的子项
    /// </summary>
    public class BaseDictInfo : IDicInfo
    {
        private string _DicCode;
        private string _DicName;

        /// <summary>
        /// 构造函数
        /// </summary>
        public BaseDictInfo(string Code, string Name)
        {
            _DicCode = Code;
            _DicName = Name;
        }

        /// <summary>
        /// 基本的构造函数
        /// </summary>
        public BaseDictInfo()
        {
            // The default constructor starts both values as empty strings, so neither property is
            // null unless later set to null.
            _DicCode = "";
            _DicName = "";
        }

        public BaseDictInfo(int Code, string Name)
        {
            // An integer code is stored as its decimal text, so code 42 gives the same DicCode as
            // the string "42".
            _DicCode = Convert.ToString(Code);
            _DicName = Name;
        }
        /// <summary>
        /// 字典值
        /// </summary>
        public string DicCode
        {
            get { return _DicCode; }
            set { _DicCode = value; }
        }

        /// <summary>
        /// 字典显示的名字
        /// </summary>
        public string DicName
        {
            get { return _DicName; }
            set { _DicName = value; }
        }

        public override string ToString()
        {
            return _DicName;
        }
    }
}
