using System;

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
    }
}
