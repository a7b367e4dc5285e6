namespace RALVAZA.Dict
{
    /// <summary>
    /// Entries are keyed by both members, so neither may be null when added to a table.
    /// </summary>
    public interface IDicInfo
    {
        /// <summary>
        /// 该数据字典的代码
        /// </summary>
        string DicCode
        {
            get;
        }
        /// <summary>
        /// 该数据字典的名称
        /// </summary>
        string DicName
        {
            get;
        }
    }
}
