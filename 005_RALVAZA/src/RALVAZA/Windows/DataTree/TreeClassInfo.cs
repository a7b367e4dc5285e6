/*
 * Holds the data row behind a node filled from a table. The row is excluded from binary and XML
 * serialization, so it exists only at run time.
 */
using System;
using System.Data;

namespace RALVAZA.Windows.DataTree
{
    /// <summary>
    /// 节点在树中的分类信息，自动从数据库中填充，不需要设置
    /// </summary>
    [Serializable]
    public class TreeClassInfo
    {
        public TreeClassInfo()
        {
        }

        /// <summary>
        /// 由数据表填充的节点所对应的数据行(不随节点配置保存)
        /// </summary>
        [NonSerialized, System.Xml.Serialization.XmlIgnore]
        public DataRow NodeRow;
    }
}
