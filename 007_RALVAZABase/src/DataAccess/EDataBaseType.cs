namespace RALVAZA.Base.DataAccess
{
		/// <summary>
		///枚举列表：EDataBaseType
		/// </summary>
		public enum EDataBaseType : int
		{
			/// <summary>
			///ACCESS数据库
			/// </summary>
			ACCESS = 0,
			/// <summary>
			///SQL_SERVER数据库
			/// </summary>
			SQL_SERVER,
			/// <summary>
			///ORACLE数据库
			/// </summary>
			ORACLE
		
		}
	}
