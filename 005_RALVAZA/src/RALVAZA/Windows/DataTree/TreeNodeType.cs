using System;

namespace RALVAZA.Windows.DataTree
{
    /// <summary>
    /// 节点类别
    /// </summary>
    [Serializable]
    public enum TreeNodeType
    {
        /// <summary>
        /// 导航节点(由配置给出)
        /// </summary>
        Navigation = 0,
        /// <summary>
        /// 数据记录节点：配置中这样的子结点由它的表(TableName)填充，每一行一个节点
        /// </summary>
        DataRecord = 2
    }
}
