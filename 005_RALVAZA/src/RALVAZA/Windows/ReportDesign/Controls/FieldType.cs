namespace RALVAZA.Windows.ReportDesign.Controls
{
    /// <summary>
    /// 字段类别
    /// </summary>
    public enum FieldType
    {
        /// <summary>
        /// 绑定数据的字段
        /// </summary>
        DataBound,
        /// <summary>
        /// 参数字段
        /// </summary>
        Paramter
    }

    /// <summary>
    /// 报表参数字段
    /// </summary>
    public class ParamterField : Field
    {
        public ParamterField(FieldType tempFieldType)
        {
            FieldType = tempFieldType;
        }
    }
}
