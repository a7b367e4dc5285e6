/*
 * Keeps a two-way lookup of IDicInfo entries, storing each entry under its upper-cased code and
 * under its upper-cased name. Subclasses implement Init to fill both tables, through Add or
 * through the protected fields. Every lookup upper-cases its key, so a lookup ignores case as long
 * as entries were stored upper-cased. The code-based and name-based getters throw when a key is
 * missing. FromCode and FromName return an empty entry or default instead.
 */
using System;
using System.Collections.Generic;

namespace RALVAZA.Dict
{
    /// <summary>
    /// 数据字典基类。
    /// </summary>
    public abstract class AbstractDict
    {
        /// <summary>
        /// The key is DicCode.ToUpper(). The same entry object is also stored in _nameObjs under
        /// DicName.ToUpper(), so both tables must change together.
        /// </summary>
        protected Dictionary<string, IDicInfo> _codeObjs = new Dictionary<string, IDicInfo>();
        protected Dictionary<string, IDicInfo> _nameObjs = new Dictionary<string, IDicInfo>();
        /// <summary>
        /// 初始化所有代码类型
        /// </summary>
        public abstract int Init();

        /// <summary>
        /// This returns the live Values view, not a copy. It reflects later Add or Clear calls, and
        /// calling Add or Clear while it is being enumerated throws InvalidOperationException.
        /// </summary>
        public virtual Dictionary<string, IDicInfo>.ValueCollection DicList
        {
            get
            {
                return _codeObjs.Values;
            }
        }

        public virtual Dictionary<string, IDicInfo>.KeyCollection IDKeyList
        {
            get
            {
                return _codeObjs.Keys;
            }
        }

        public virtual Dictionary<string, IDicInfo>.KeyCollection NameKeyList
        {
            get
            {
                return _nameObjs.Keys;
            }
        }
        
        /// <summary>
        /// 字典对象数组。
        /// 返回的数组对象并不是字典中对象的引用
        /// </summary>
        /// <typeparam name="TDicInfo"></typeparam>
        /// <returns></returns>
        public virtual TDicInfo[] GetDicArray<TDicInfo>()
            where TDicInfo : IDicInfo
        {
            // The values are copied into a fresh array in the order the Values collection
            // enumerates them. Each element is then cast to TDicInfo, so an entry of a different
            // IDicInfo type makes the cast throw InvalidCastException.
            IDicInfo[] objs = new IDicInfo[_codeObjs.Values.Count];
            TDicInfo[] sObjs = new TDicInfo[objs.Length];
            _codeObjs.Values.CopyTo(objs, 0);
            for (int i = 0; i < objs.Length; i++)
                sObjs[i] = (TDicInfo)objs[i];
            objs = null;
            return sObjs;
        }
        /// <summary>
        /// 根据名称得到代码
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public virtual string GetCode(string name)
        {
            // The name is upper-cased before the lookup, so "abc" finds an entry added with the
            // name "ABC". A missing name throws KeyNotFoundException, and a null name throws
            // before the lookup.
            return _nameObjs[name.ToUpper()].DicCode;
        }

        /// <summary>
        /// 根据名称得到代码
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public virtual int GetIntCode(string name)
        {
            // The stored code is parsed as an int. For example, code "07" gives 7, and a
            // non-numeric code throws FormatException.
            return int.Parse(_nameObjs[name.ToUpper()].DicCode);
        }

        /// <summary>
        /// 根据代码得到名称
        /// </summary>
        /// <param name="Code"></param>
        /// <returns></returns>
        public virtual string GetName(string Code)
        {
            return _codeObjs[Code.ToUpper()].DicName;
        }

        /// <summary>
        /// 根据代码键值取得对象
        /// </summary>
        /// <param name="Code"></param>
        /// <returns></returns>
        public virtual IDicInfo FromCode(string Code)
        {
            // When the code is missing, this returns a new BaseDictInfo with empty code and name
            // instead of null. Callers can then read DicCode and DicName without a null check.
            if (_codeObjs.ContainsKey(Code.ToUpper()))
                return _codeObjs[Code.ToUpper()];
            return new Dict.BaseDictInfo("","");
        }
        /// <summary>
        /// 根据代码键值取得对象
        /// </summary>
        /// <typeparam name="TDicInfo"></typeparam>
        /// <param name="Code"></param>
        /// <returns></returns>
        public virtual TDicInfo FromCode<TDicInfo>(string Code)
            where TDicInfo : IDicInfo
        {
            // When the code is missing, this returns default(TDicInfo), which is null for
            // reference types.
            if (_codeObjs.ContainsKey(Code.ToUpper()))
                return (TDicInfo)_codeObjs[Code.ToUpper()];
            return default(TDicInfo);
        }

        /// <summary>
        /// 根据汉字键值取得对象
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public virtual IDicInfo FromName(string name)
        { 
           // This works like FromCode but looks in the name table.
           if (_nameObjs.ContainsKey(name.ToUpper()))
               return _nameObjs[name.ToUpper()];
           return new BaseDictInfo("", "");
        }
        /// <summary>
        /// 根据名称键值取得对象
        /// </summary>
        /// <typeparam name="TDicInfo"></typeparam>
        /// <param name="name"></param>
        /// <returns></returns>
        public virtual TDicInfo FromName<TDicInfo>(string name)
            where TDicInfo : IDicInfo
        {
            if (_nameObjs.ContainsKey(name.ToUpper()))
                return (TDicInfo)_nameObjs[name.ToUpper()];
            return default(TDicInfo);
        }
        /// <summary>
        /// 给字典中添加键值
        /// </summary>
        /// <param name="dic"></param>
        public void Add<TDicInfo>(TDicInfo dic)
            where TDicInfo : IDicInfo
        {
            // The entry is added only when neither its upper-cased code nor its upper-cased name
            // is already present. For example, with ("1","Male") stored, adding ("2","MALE") is
            // silently dropped, which keeps both tables the same size.
            if (!this._codeObjs.ContainsKey(dic.DicCode.ToUpper()) &&
                !this._nameObjs.ContainsKey(dic.DicName.ToUpper()))
            {
                // Both inserts run only after both checks pass, so a rejected entry never leaves
                // one table updated without the other.
                _nameObjs.Add(dic.DicName.ToUpper(), dic);
                _codeObjs.Add(dic.DicCode.ToUpper(), dic);
            }
        }
        /// <summary>
        /// 清空字典中所有数据
        /// </summary>
        public void Clear()
        {
            // Both tables are cleared together so the code and name lookups stay in step.
            this._codeObjs.Clear();
            this._nameObjs.Clear();
        }
    }
}
