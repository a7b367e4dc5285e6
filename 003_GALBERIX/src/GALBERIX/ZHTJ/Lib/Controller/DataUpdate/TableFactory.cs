/*
 * Creates the database-specific table object for a DatabaseType, from either a full TableInfo or
 * just a table name. SQL Server gives a SqlServerTable and Access gives an AccessTable.
 */
using GALBERIX.ZHTJ.Lib.Entity.DataUpdate;


namespace GALBERIX.ZHTJ.Lib.Controller.DataUpdate
{
	public class TableFactory
	{
		/// <summary>
		/// 根据INFO根据不同的数据库建立不同的表
		/// </summary>
		/// <param name="Info"></param>
		/// <param name="dbType"></param>
		/// <returns></returns>
		public static AbstractTable CreateTable(TableInfo Info, DatabaseType dbType)
		{
			switch (dbType)
			{
				case DatabaseType.SqlServer:
					return new SqlServerTable(Info);

				case DatabaseType.Access:
					return new AccessTable(Info);

				// Any other database type returns null, so callers must check the result before
				// they use it.
				default:
					return null;
			}
		}


		public static AbstractTable CreateTable(string TableName, DatabaseType dbType)
		{
			switch (dbType)
			{
				case DatabaseType.SqlServer:
					return new SqlServerTable(TableName);

				case DatabaseType.Access:
					return new AccessTable(TableName);

				default:
					// Same rule as the TableInfo overload: only SqlServer and Access produce a
					// table.
					return null;
			}
		}
	}
}
