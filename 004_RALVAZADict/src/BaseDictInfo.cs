/*
 * Holds a mutable code and name string pair that implements IDicInfo, and ToString returns the
 * name. The parameterless constructor sets both strings empty. The int constructor stores the code
 * as its decimal string, which lets AbstractDict.GetIntCode parse it back.
 */
using System;

namespace RALVAZA.Dict
{
    public class BaseDictInfo : IDicInfo
    {
        private string _DicCode;
        private string _DicName;
        /// <summary>
        /// 字典对象构造函数
        /// </summary>
        /// <param name="Code">字典代码</param>
        /// <param name="Name">名称</param>
        public BaseDictInfo(string Code, string Name)
        {
            _DicCode = Code;
            _DicName = Name;
        }
        public BaseDictInfo()
        {
            _DicCode = "";
            _DicName = "";
        }
        public BaseDictInfo(int Code, string Name)
        {
            // Convert.ToString formats with the current culture, for example 5 gives "5".
            _DicCode = Convert.ToString(Code);
            _DicName = Name;
        }
        #region IDicInfo 成员
        /// <summary>
        /// 该数据字典的代码
        /// </summary>
        public string DicCode
        {
            get
            {
                return _DicCode;
            }
            // Changing DicCode after the entry has been added to an AbstractDict does not re-key
            // it. The tables still hold the entry under the old upper-cased code.
            set
            {
                _DicCode = value;
            }
        }
        /// <summary>
        /// 该数据字典的名称
        /// </summary>
        public string DicName
        {
            get
            {
                return _DicName;    
            }
            // Changing DicName after the entry has been added does not re-key it either. The name
            // table keeps the old upper-cased key.
            set
            {
                _DicName = value;
            }
        }
        /// <summary>
        /// 返回该数据字典的名称
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // This returns the name, so list controls and string formatting show the name rather
            // than the code.
            return _DicName;    
        }
        #endregion
    }
}
