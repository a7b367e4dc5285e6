using System.Data;

namespace RALVAZA.Expr
{
    /// <summary>
    /// 关系式计算
    /// 代入数值后的关系式(如 "100+20=120"、"A>=B AND C<D")按 DataColumn 表达式的语法求值
    /// </summary>
    public class Expression
    {
        /// <summary>
        /// 计算表达式，关系式的结果为 True/False
        /// </summary>
        /// <param name="strExpression">已代入数值的表达式</param>
        public static object ComputeExpression(string strExpression)
        {
            using (DataTable dt = new DataTable())
            {
                return dt.Compute(strExpression, "");
            }
        }
    }
}
