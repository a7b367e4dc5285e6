/*
 * Caches entities by key so that each one is built only once. getEntityByKey returns the stored
 * object when the key is present. Otherwise it asks the subclass's createEntity to build the
 * object and stores the result in a Hashtable that is created on the first lookup. Remove evicts a
 * key, so the next lookup builds it again.
 */
using System.Collections.Generic;
using RALVAZA.Base.Exceptions;


namespace RALVAZA.Windows.Manager
{
    /// <summary>
    /// 对象制造器，从数据库中制造出相应的方法列表对象或菜单树对象或...
    /// </summary>
    public abstract class ObjectManager
    {
        /// <summary>
        /// Maps each key to its built entity; it stays null until the first getEntityByKey call.
        /// </summary>
        protected System.Collections.Hashtable m_hashObj;

        protected ObjectManager()
        {
        }

        public object getEntityByKey(object oKey, out string strErrMsg)
        {
            strErrMsg = "";
            try
            {
                if (m_hashObj == null)
                    m_hashObj = new System.Collections.Hashtable();

                if (m_hashObj.ContainsKey(oKey))
                    return m_hashObj[oKey];


                object objObj = null;
                objObj = this.createEntity(oKey, out strErrMsg);
                // A failed or null build returns null and caches nothing, so the same key is tried
                // again on the next call, while strErrMsg carries the subclass's message.
                if (strErrMsg != "" || objObj == null)
                {
                    return null;
                }

                this.Add(oKey, objObj);
                return objObj;
            }
            catch (ExBusiness e)
            {
                throw e;
            }
            finally
            {
            }

        }

        protected abstract object createEntity(object oKey, out string strErrMsg);

        private void Add(object oKey, object obj)
        {
            if (m_hashObj.ContainsKey(oKey))
                return;

            m_hashObj.Add(oKey, obj);
        }

        public void Remove(object oKey)
        {
            if (m_hashObj.ContainsKey(oKey))
            {
                m_hashObj.Remove(oKey);
            }
        }
    }
}
