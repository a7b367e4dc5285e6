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
        /// 分类表节点(由数据库分类表填充)
        /// </summary>
        ClassTable = 1,
        /// <summary>
        /// 数据记录节点
        /// </summary>
        DataRecord = 2
    }
}
