using System;
using System.Data;
using System.Xml;
using System.Data.OleDb;

using System.Data.SqlClient;

using RALVAZA.Base.Tools;

namespace RALVAZA.Base.DataAccess
{
    /// <summary>
    /// Database general comments.
    /// </summary>
    /// <remarks>
    /// 
    /// * 程序中需要考虑到两种数据库的情况，除了连接处理需要不同，还有参数集名称等，
    /// 注意：MakeInParam等函数村在重载，调用时注意ExecuteXXXX的重载函数。
    /// </remarks>
    public class Database : System.IDisposable
    {
        /// <summary>
        /// Connection string given to the constructor. It decides which of the two wrappers is
        /// created and is passed to it unchanged.
        /// </summary>
        private string m_strConnString;
        /// <summary>
        /// True when the string has no "PROVIDER" keyword, which selects the SqlClient path. Every
        /// dispatching method branches on this flag.
        /// </summary>
        private bool m_blnIsSqlClient;			// True if Using a SQL Server Connection
        //数据库类型0：access   1:sqlserver  2:oracle
        private int m_intDataBaseType;

        #region 2种数据库类
        /// <summary>
        /// Only one of these two is created per instance, chosen by m_blnIsSqlClient. The other
        /// stays null, so every call must go through the same flag.
        /// </summary>
        private OLEDatabase m_objOLEDB;
        private SQLDatabase m_objSQLDB;
        #endregion

        /// <summary>
        /// Flags checked by Dispose and Open to return early.
        /// </summary>
        private bool m_blnFree = false;
        private bool m_blnOpend = false;


        /// <summary>
        /// 默认数据库连接字符串，由调用的exe设置，供无参数的构造函数使用
        /// </summary>
        public static string DefaultConnString;

        #region constructors
        /// <summary>
        /// 取配置文件中的默认数据库连接字符串
        /// 注意：由于dll中无法访问程序的配置文件，所以应该采用调用exe传参数的方式
        /// </summary>
        public Database()
        {
            m_strConnString = DefaultConnString;
            m_intDataBaseType = 1;
            //验证是否是SQL Server数据库
            m_blnIsSqlClient = m_strConnString.ToUpper().IndexOf("PROVIDER") == -1;
            if (m_blnIsSqlClient == false)
            {
                //验证是否Jet
                if (m_strConnString.ToUpper().IndexOf("JET") > 0)
                {
                    m_intDataBaseType = 0;
                }
                //验证是否SQLServer
                else if (m_strConnString.ToUpper().IndexOf("SQLOLEDB") > 0)
                {
                    m_intDataBaseType = 1;
                }
                else
                {
                    m_intDataBaseType = 2;
                }
                this.m_objOLEDB = new OLEDatabase(this.m_strConnString);
            }
            else
            {
                this.m_objSQLDB = new SQLDatabase(this.m_strConnString);
            }
            m_blnOpend = false;
            m_blnFree = false;
        }

        /// <summary>
        /// Constructor with a connection string. 
        /// </summary>
        /// <param name="strConnString">
        /// The connection string of the database.
        /// </param>
        public Database(string strConnString)
        {
            // The type defaults to 1 (SQL Server), and only the OLE DB branch can change it.
            // Matching is case-insensitive through ToUpper(). For example,
            // "Provider=Microsoft.Jet.OLEDB.4.0;..." gives type 0 and the OLE DB wrapper.
            m_intDataBaseType = 1;
            m_strConnString = strConnString;

            //验证是否是SQL Server数据库
            m_blnIsSqlClient = strConnString.ToUpper().IndexOf("PROVIDER") == -1;
            //1)OLE DB or Oracle数据库
            if (m_blnIsSqlClient == false)
            {
                //验证是否Jet
                if (strConnString.ToUpper().IndexOf("JET") > 0)
                {
                    m_intDataBaseType = 0;
                }
                //验证是否SQLServer
                else if (strConnString.ToUpper().IndexOf("SQLOLEDB") > 0)
                {
                    // A SQLOLEDB provider also gives type 1 but still uses the OLE DB wrapper. So
                    // DataBaseType 1 does not imply lnIsSqlClient is true.
                    m_intDataBaseType = 1;
                }
                else
                {
                    // Any other provider string is treated as type 2 (Oracle).
                    m_intDataBaseType = 2;
                }
                this.m_objOLEDB = new OLEDatabase(this.m_strConnString);
            }
            //2)SQL Server
            else
            {
                this.m_objSQLDB = new SQLDatabase(this.m_strConnString);
            }
            m_blnOpend = false;
            m_blnFree = false;
        }
        #endregion

        #region properties

        /// <summary>
        /// 返回的连接数据库的连接字符串
        /// </summary>
        public string ConnectionString
        {
            get { return m_strConnString; }
        }

        /// <summary>
        /// True only when the connection string has no PROVIDER keyword. Use DataBaseType to tell
        /// Access, SQL Server and Oracle apart.
        /// </summary>
        public bool lnIsSqlClient
        {
            get { return m_blnIsSqlClient; }
        }

        /// <summary>
        /// 0 means Access, 1 means SQL Server through either client, and 2 means any other OLE DB
        /// provider.
        /// </summary>
        public int DataBaseType
        {
            get { return m_intDataBaseType; }
        }
        #endregion

        #region 基本方法
        /// <summary>
        /// 打开数据库连接
        /// </summary>
        /// <remarks>Connectin open may not be general.  Need to Set up Individual Connections for ADO or ADO.NET</remarks>
        public void Open()
        {
            // Opening is left to the active wrapper. The open flag only allows an early return.
            if (this.m_blnOpend)
            {
                return;
            }
            else
            {

                if (m_blnIsSqlClient)
                {
                    m_objSQLDB.OpenConn();
                }
                else
                {
                    m_objOLEDB.OpenConn();
                }

            }

        }

        /// <summary>
        /// 【重要：请在外部调用Dispose方法】
        /// </summary>
        public void Dispose()
        {
            // Only the wrapper matching m_blnIsSqlClient is disposed. A null wrapper is skipped.
            if (m_blnFree)
            {
                return;
            }
            else
            {
                if (this.m_blnIsSqlClient)
                {
                    if (m_objSQLDB != null)
                    {
                        m_objSQLDB.Dispose();
                    }

                }
                else
                {
                    if (m_objOLEDB != null)
                    {
                        m_objOLEDB.Dispose();
                    }
                }
            }
        }
        #endregion

        #region	事  务
        /// <summary>
        ///BeginTran		// Begins a ADO.NET Transaction
        /// </summary>
        /// <returns>
        /// No Return Type
        /// </returns>
        /// <remarks>
        /// </remarks>
        public void BeginTran()
        {
            // The transaction lives inside the active wrapper. BeginTran, Commit and Rollback must
            // be called on the same Database instance.
            if (this.m_blnIsSqlClient)
            {
                m_objSQLDB.BeginTran();
            }
            else
            {
                m_objOLEDB.BeginTran();
            }
        }

        /// <summary>
        /// Committrunsaction			// Successful commit of Changes and DataBase
        /// </summary>
        /// <returns>
        /// No Returned Type
        /// </returns>
        /// <remarks>
        /// </remarks>
        public void Commit()
        {
            if (this.m_blnIsSqlClient)
            {
                m_objSQLDB.Commit();
            }
            else
            {
                m_objOLEDB.Commit();
            }
        }

        /// <summary>
        /// Rollback		// Rollback any uncommited changes to the database
        /// </summary>
        /// <returns>
        /// No Returned Type
        /// </returns>
        /// <remarks>
        /// </remarks>
        public void Rollback()
        {
            if (this.m_blnIsSqlClient)
            {
                m_objSQLDB.Rollback();
            }
            else
            {
                m_objOLEDB.Rollback();
            }
        }
        #endregion

        #region	ExecuteXXX
        //Executes a Command and returns a DataAdapter that can be assigned to a 
        //datagrid.
        public IDataAdapter ExecuteDataAdapter(string strCommand)
        {
            // Every Execute method logs the command text through ErrProcessor before running it.
            // ExecuteXmlReader is the only one that does not log.
            ErrProcessor.WriteLog(strCommand);
            if (this.m_blnIsSqlClient)
                return m_objSQLDB.ExecuteDataAdapter(strCommand);
            else
                return m_objOLEDB.ExecuteDataAdapter(strCommand);
        }
        /// <summary>
        /// blnHaveBolb is passed unchanged to the wrapper.
        /// </summary>
        public IDataReader ExecuteReader(string strCommand, bool blnHaveBolb)
        {
            ErrProcessor.WriteLog(strCommand);
            if (m_blnIsSqlClient)
                return m_objSQLDB.ExecuteReader(strCommand, blnHaveBolb);
            else
                return m_objOLEDB.ExecuteReader(strCommand, blnHaveBolb);
        }
        public IDataReader ExecuteReader(string strCommand)
        {
            ErrProcessor.WriteLog(strCommand);
            if (m_blnIsSqlClient)
                return m_objSQLDB.ExecuteReader(strCommand);
            else
                return m_objOLEDB.ExecuteReader(strCommand);
        }
        /// <summary>
        /// The array is cast to SqlParameter[] or OleDbParameter[]. Its runtime element type must
        /// match the connection. An array created as IDataParameter[] fails the cast even if it
        /// holds SqlParameter objects, and throws InvalidCastException.
        /// </summary>
        public Object ExecuteProc(string strProcName, IDataParameter[] myParamArray)
        {
            ErrProcessor.WriteLog(strProcName);
            if (m_blnIsSqlClient)
                return m_objSQLDB.ExecuteProc(strProcName, (SqlParameter[])myParamArray);
            else
                return m_objOLEDB.ExecuteProc(strProcName, (OleDbParameter[])myParamArray);
        }
        public DataSet ExecuteDataset(string strCommand)
        {
            ErrProcessor.WriteLog(strCommand);
            if (m_blnIsSqlClient)
                return m_objSQLDB.ExecuteDataset(strCommand);
            else
                return m_objOLEDB.ExecuteDataset(strCommand);
        }
        #endregion

        /// <summary>
        /// 带参数的查询，返回DataSet结果集
        /// </summary>
        /// <param name="strCommand">查询语句</param>
        /// <param name="myParamArray">参数数组(与连接的种类一致)</param>
        public DataSet ExecuteDataset(string strCommand, IDataParameter[] myParamArray)
        {
            ErrProcessor.WriteLog(strCommand);
            if (m_blnIsSqlClient)
                return m_objSQLDB.ExecuteDataset(strCommand, myParamArray);
            else
                return m_objOLEDB.ExecuteDataset(strCommand, myParamArray);
        }


        /// <summary>
        /// 返回DataSet结果集
        /// </summary>
        /// <param name="strCommand">查询语句</param>
        /// <param name="startRecord">启始行</param>
        /// <param name="maxRecords">最大行数（起始行＋行数==结束行）</param>
        /// <returns></returns>
        public DataSet ExecuteDataset(string strCommand, int startRecord, int maxRecords)
        {
            ErrProcessor.WriteLog(strCommand);
            DataSet ds = new DataSet();
            // The adapter is cast with "as" to the concrete provider type, so the wrapper must
            // return a SqlDataAdapter or an OleDbDataAdapter. Rows are paged into a table named
            // "ECATable". For example, startRecord 20 and maxRecords 10 give rows 20 to 29. The
            // skipped rows are still read from the server.
            if (this.m_blnIsSqlClient)
            {
                (m_objSQLDB.ExecuteDataAdapter(strCommand) as SqlDataAdapter).Fill(ds, startRecord, maxRecords, "ECATable");
                return ds;
            }
            else
            {
                (m_objOLEDB.ExecuteDataAdapter(strCommand) as OleDbDataAdapter).Fill(ds, startRecord, maxRecords, "ECATable");
                return ds;
            }
        }



        //ExcuteNonQuery			// Execute any Delete Select or Update comands returns number of rows affected
        public int ExecuteNonQuery(string strSQL)
        {
            ErrProcessor.WriteLog(strSQL);
            if (m_blnIsSqlClient)
                return m_objSQLDB.ExecuteNonQuery(strSQL);
            else
                return m_objOLEDB.ExecuteNonQuery(strSQL);
        }

        /// <summary>
        /// Runs the statement with one named parameter built by the wrapper from strParameterName
        /// and objObject.
        /// </summary>
        public int ExecuteNonQuery(string strSql, string strParameterName, Object objObject)
        {
            ErrProcessor.WriteLog(strSql);
            if (m_blnIsSqlClient)
                return m_objSQLDB.ExecuteNonQuery(strSql, strParameterName, objObject);
            else
                return m_objOLEDB.ExecuteNonQuery(strSql, strParameterName, objObject);


        }

        public int ExecuteNonQuery(string strSql, IDataParameter[] myParamArray)
        {
            ErrProcessor.WriteLog(strSql);
            if (m_blnIsSqlClient)
                return m_objSQLDB.ExecuteNonQuery(strSql, myParamArray);
            else
                return m_objOLEDB.ExecuteNonQuery(strSql, myParamArray);
        }

        //ExcuteScaler			// Execute any Delete Select or Update comands returns an object that is 
        // the first record with the first column.  Best for Aggregate 
        //function.
        public Object ExecuteScalar(string strCommand)
        {
            ErrProcessor.WriteLog(strCommand);
            if (m_blnIsSqlClient)
                return m_objSQLDB.ExecuteScalar(strCommand);
            else
                return m_objOLEDB.ExecuteScalar(strCommand);
        }


        // There is no equivalent to this statement in ADO.  If you are using ADO you
        // Can only write SQL Server querys that return XML back as a waited String. 
        // ADO.NET gives you a reader or an XMLDataSetDocument.  Here you get a reader
        public XmlReader ExecuteXmlReader(string strSqlXml)
        {
            // Only the SqlClient path supports XML. The OLE DB path returns null, so callers must
            // check the result.
            if (m_blnIsSqlClient)
                return m_objSQLDB.ExecuteXmlReader(strSqlXml);
            else
                return null;
        }
        /// <summary>
        /// method MakeInParam		// Creates the IN parameters and then adds them to the SQLStatement.
        /// </summary>
        /// <param name="ParamName">
        /// Name of the Paramater and MaterID
        /// </param>
        /// <param name="DbType">
        /// Protocol
        /// </param>
        /// <param name="Size">
        /// To allow for max or regular Size blobs
        /// </param>
        /// <param name="Value">
        /// The actual value of the parameter in the database
        /// </param>
        /// <returns>
        /// IDataParameter  returns a value that can be used with the ADO.NET and SQL in
        /// the SQLStatement that is passed to the datalayer.
        /// </returns>
        public IDataParameter MakeInParam(string ParamName, OleDbType DbType, Int32 Size, Object Value)
        {
            // The enum type of DbType picks the overload. OleDbType builds an OleDbParameter and
            // SqlDbType builds a SqlParameter, and this must match the connection kind.
            return (IDataParameter)MakeParam(ParamName, DbType, Size, ParameterDirection.Input, Value);
        }

        public IDataParameter MakeInParam(string ParamName, SqlDbType DbType, Int32 Size, Object Value)
        {
            return (IDataParameter)MakeParam(ParamName, DbType, Size, ParameterDirection.Input, Value);
        }
        /// <summary>
        /// 按连接的种类生成输入参数：SqlClient 连接为 SqlParameter，OLE DB 连接为 OleDbParameter
        /// </summary>
        public static IDataParameter MakeInParam(bool blnIsSqlClient, string ParamName, Object Value)
        {
            return blnIsSqlClient ? (IDataParameter)new SqlParameter(ParamName, Value) : new OleDbParameter(ParamName, Value);
        }
        public IDataParameter MakeOutParam(string ParamName, OleDbType DbType, Int32 Size)
        {
            return (IDataParameter)MakeParam(ParamName, DbType, Size, ParameterDirection.Output, null);
        }
        public IDataParameter MakeOutParam(string ParamName, SqlDbType DbType, Int32 Size)
        {
            return (IDataParameter)MakeParam(ParamName, DbType, Size, ParameterDirection.Output, null);
        }

        /// <summary>
        /// method MakeParam		// Creates the parameters and then adds them to the SQLStatement.
        /// </summary>
        /// <param name="ParamName">
        /// Name of the Paramater and MaterID
        /// </param>
        /// <param name="DbType">
        /// Protocol
        /// </param>
        /// <param name="Size">
        /// To allow for max or regular Size blobs
        /// </param>
        /// <param name="Value">
        /// The actual value of the parameter in the database
        /// </param>
        /// <param name="Direction">
        /// What is the direction of the parametesr for stored proccesses or SQL queries
        /// </param>
        /// <returns>
        /// IDataParameter  returns a value that can be used with the ADO.NET and SQL in
        /// the SQLStatement that is passed to the datalayer.
        /// </returns>
        public IDataParameter MakeParam(string ParamName, OleDbType DbType, Int32 Size, ParameterDirection Direction, object Value)
        {
            OleDbParameter param;

            // A Size of 0 or less uses the constructor without a size, leaving the size to the
            // provider.
            if (Size > 0)
                param = new OleDbParameter(ParamName, DbType, Size);
            else
                param = new OleDbParameter(ParamName, DbType);

            param.Direction = Direction;
            // Value is left unset only for an Output parameter with a null value. In every other
            // case Value is assigned, so a null input is stored as null, not DBNull.Value.
            if (!(Direction == ParameterDirection.Output && Value == null))
                param.Value = Value;

            return param;
        }

        public IDataParameter MakeParam(string ParamName, SqlDbType DbType, Int32 Size, ParameterDirection Direction, object Value)
        {
            IDataParameter param;

            if (Size > 0)
                param = new System.Data.SqlClient.SqlParameter(ParamName, DbType, Size);
            else
                param = new System.Data.SqlClient.SqlParameter(ParamName, DbType);

            param.Direction = Direction;
            // Same rule as the OLE DB overload: only an Output parameter with a null value keeps
            // Value unset.
            if (!(Direction == ParameterDirection.Output && Value == null))
                param.Value = Value;

            return param;
        }
    }
}
