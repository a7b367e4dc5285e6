namespace Report
{
    /// <summary>
    /// 报表字段与参数的数据类型。报表设计中的 DataType 属性：1 时间，2 字符串，3 数值；
    /// ft 开头的名称与设计器中的名称是同一个值
    /// </summary>
    public enum DataType
    {
        /// <summary>
        /// 时间
        /// </summary>
        DateTime = 1,
        /// <summary>
        /// 字符串
        /// </summary>
        CharacterString = 2,
        /// <summary>
        /// 数值
        /// </summary>
        Numerical = 3,
        ftDate = DateTime,
        ftString = CharacterString,
        ftNumber = Numerical
    }
}
