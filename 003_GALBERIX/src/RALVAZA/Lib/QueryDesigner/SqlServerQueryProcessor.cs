/*
 * A query processor for SQL Server that keeps all base behaviour and only stores its QueryCtrl.
 */
using RALVAZA.Base;

namespace RALVAZA.Lib.QueryDesigner
{
    public class SqlServerQueryProcessor : AbstractQueryProcessor
    {
        public SqlServerQueryProcessor(QueryCtrl queryCtrl)
        {
            this.queryCtrl = queryCtrl;
        }
    }
}
