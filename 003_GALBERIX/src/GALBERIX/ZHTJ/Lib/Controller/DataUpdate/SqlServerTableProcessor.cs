/*
 * SQL Server variant of the table processor: it sets the database type when constructed and checks
 * for a user table by name, treating any query error as "not found".
 */
using System;
using RALVAZA.Base.DataAccess;

namespace GALBERIX.ZHTJ.Lib.Controller.DataUpdate
{
    /// <summary>
    /// 自定义系统表处理类(sqlserver实现)
    /// </summary>
    public class SqlServerTableProcessor : AbstractTableProcessor
    {
        public SqlServerTableProcessor()
        {
            dbType = DatabaseType.SqlServer;
        }

        protected override bool IsExistsTable(string tableName)
        {
            object obj = null;
            try
            {
                // Single quotes are doubled because the name sits inside an N'' literal; select 1
                // yields no value when no user table matches.
                obj = Database.ExecuteScalar(string.Format("select 1 from dbo.sysobjects where id = object_id(N'[{0}]') and OBJECTPROPERTY(id, N'IsUserTable') = 1", tableName.Replace("'", "''")));
            }
            catch (System.Exception)
            {
                return false;
            }
            if (obj != null)
                return true;
            else
                return false;

        }
    }
}
