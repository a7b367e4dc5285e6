/*
 * Creates and caches one AbstractDict instance per dictionary type in dicAssemble, keyed by that
 * Type. InitAllDics scans the exported types for direct subclasses of AbstractDict, creates each
 * one, runs its Init and caches it. Dict<T> builds a missing dictionary lazily through InitDict.
 * Subclasses must set dicAssemble before these calls, because it is read without a null check.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace RALVAZA.Dict
{
    /// <summary>
    /// 数据字典管理器基类
    /// </summary>
    public abstract class AbstractDictMan
    {
        /// <summary>
        /// 字典字典类对应的包含dll
        /// </summary>
        protected Assembly dicAssemble;

        /// <summary>
        /// 初始化本程序集所有字典对象
        /// </summary>
        /// <returns></returns>
        public virtual int InitAllDics()
        {
            _dics.Clear();
            Type[] types = dicAssemble.GetExportedTypes();
            AbstractDict d;
            foreach (Type c in types)
            {
                // The test is BaseType equality, so a class deriving from another dictionary
                // subclass is skipped here. InitDict can still load such a class by its exact
                // type.
                if (c.BaseType == typeof(AbstractDict) && !_dics.ContainsKey(c))
                {
                    // CreateInstance by full name needs a public parameterless constructor. Init
                    // runs before the instance is cached, so cached dictionaries are already
                    // filled.
                    d = (AbstractDict)dicAssemble.CreateInstance(c.FullName);
                    d.Init();
                    _dics.Add(c, d);
                }
            }
            return _dics.Count;
        }

        /// <summary>
        /// 更新或加入指定字典
        /// </summary>
        /// <typeparam name="TDict"></typeparam>
        public virtual void InitDict<TDict>()
            where TDict : AbstractDict
        {
            Type objType = typeof(TDict);
            // The old instance is removed first. A new one is added only if TDict is among the
            // exported types, so otherwise the type ends up with no entry.
            if (_dics.ContainsKey(objType))
                _dics.Remove(objType);

            Type[] types = dicAssemble.GetExportedTypes();
            AbstractDict d;
            foreach (Type c in types)
            {
                if (objType == c)
                {
                    d = (AbstractDict)dicAssemble.CreateInstance(c.FullName);
                    d.Init();
                    _dics.Add(objType, d);
                }
            }
        }
        /// <summary>
        /// 字典指定类型
        /// </summary>
        /// <typeparam name="TDict"></typeparam>
        /// <returns></returns>
        public virtual TDict Dict<TDict>()
            where TDict : AbstractDict
        {
            Type objType = typeof(TDict);
            if (!_dics.ContainsKey(objType))
                this.InitDict<TDict>();
            // The second check is needed because InitDict may add nothing, and in that case null
            // is returned.
            if (_dics.ContainsKey(objType))
                return (TDict)_dics[objType];
            return null;
        }
        /// <summary>
        /// 清空指定字典中的数据
        /// </summary>
        /// <typeparam name="TDict"></typeparam>
        public virtual void ClearDict<TDict>()
            where TDict : AbstractDict
        {
            Type objType = typeof(TDict);
            // Only the data is emptied and the instance stays cached, so Dict<T> returns the empty
            // dictionary rather than reloading it.
            if (_dics.ContainsKey(objType))
                _dics[objType].Clear();
        }
        //所有字典
        protected Dictionary<Type, AbstractDict> _dics = new Dictionary<Type, AbstractDict>();
    }
}
