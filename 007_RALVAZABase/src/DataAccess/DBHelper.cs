/*
 * Static SQL Server data-access helpers built around one cached connection string, which the
 * ConnectionString property lazily assembles from an XML settings file in the startup folder. Most
 * wrappers fetch a Database from ConnectionPool.getBaseInstance and make one call on it. They
 * dispose it in finally and turn any exception into an out message plus a sentinel result such as
 * null, -1, false or -1000. ExecuteQuery instead takes a provider-factory path: CreateDbParameter
 * turns a one-row DataSet into parameters, ExecuteDataset runs them through PrepareCommand and
 * AttachParameters, and SetOutPutParameterValue copies output values back into that row.
 */
namespace RALVAZA.Base.DataAccess
{
    using System;
    using System.Data;
    using System.Data.Common;
    using System.Data.OleDb;
    using System.Data.SqlClient;
    using System.IO;
    using System.Text;
    using System.Windows.Forms;
    using System.Xml;

    public class DBHelper
    {
        /// <summary>
        /// Cache behind ConnectionString; it stays null or empty until the getter reads the
        /// settings file or a caller assigns a value.
        /// </summary>
        private static string _ConnectString;
        /// <summary>
        /// Fills the cache on first read. Only a non-empty result counts as cached, so a missing or
        /// unreadable settings file makes every read try the file again, and assigning null or ""
        /// forces a reload on the next read.
        /// </summary>
        public static string ConnectionString
        {
            get
            {
                if (string.IsNullOrEmpty(_ConnectString))
                    _ConnectString =  getConnetStr();

                return _ConnectString;
            }
            set
            {
                _ConnectString = value;
            }
        }
       
       
        /// <summary>
        /// Builds the SQL Server connection string from the DbConnString element of
        /// NORVIRIA_ManageClient.xml in the startup folder. Returns "" when the file is absent or
        /// fails to load.
        /// </summary>
        private static string getConnetStr()
        {
            // Application.StartupPath is the executable's folder, so the file is found there
            // regardless of the process's current directory.
            string XmlFileName = Application.StartupPath + @"\NORVIRIA_ManageClient.xml";
            if (File.Exists(XmlFileName))
            {
                XmlDocument xmlDoc = new XmlDocument();
                // Only loading is guarded: a malformed file returns "", but a file that loads
                // without a DbConnString element makes the indexer below yield null, and the
                // resulting NullReferenceException leaves through the ConnectionString getter.
                try 
                {
                    xmlDoc.Load(XmlFileName);
                }
                catch (Exception)
                {
                    return "";
                }
                string DBServer = xmlDoc.DocumentElement["DbConnString"].GetAttribute("DBServer");
                string DBName = xmlDoc.DocumentElement["DbConnString"].GetAttribute("DBName");
                string DBUser = xmlDoc.DocumentElement["DbConnString"].GetAttribute("DBUser");
                // DBPWD holds the password as Base64 of its UTF-8 bytes; text that is not valid
                // Base64 makes Convert.FromBase64String throw a FormatException here.
                string DBPWD = DecodingFromBase64(xmlDoc.DocumentElement["DbConnString"].GetAttribute("DBPWD"));
                // The placeholders are filled in the order password, user, database, server,
                // matching the string.Format arguments on the next line.
                string ConnString = @"Password={0};Persist Security Info=True;User ID={1};Initial Catalog={2};Data Source={3}";
                ConnString = string.Format(ConnString, DBPWD, DBUser, DBName, DBServer);
                return ConnString;
            }
            return "";
        }

        /// <summary>
        /// Turns the Base64 text back into bytes and reads those bytes as UTF-8.
        /// </summary>
        private static string DecodingFromBase64(string base64Str)
        {
            byte[] retB = Convert.FromBase64String(base64Str);
            return Encoding.UTF8.GetString(retB);
        }

     

        /// <summary>
        /// Unlike the wrappers below, this creates a new Database straight from ConnectionString
        /// rather than going through ConnectionPool; ExecuteUpdateDS uses it.
        /// </summary>
        protected static Database getDBInstance()
        {            
            return new Database(ConnectionString);           
        }

        /// <summary>
        /// Runs sql on the cached ConnectionString and returns the filled DataSet. On failure it
        /// returns null and puts the exception text in ErrMessage, which is "" on success; the
        /// Database is disposed either way.
        /// </summary>
        public static DataSet ExecuteDataset(string sql,out string ErrMessage)
        {
            Database DBInstance = null;
            ErrMessage = "";
            try
            {                
                DBInstance = ConnectionPool.getBaseInstance(ConnectionString);                                
                return DBInstance.ExecuteDataset(sql);
            }
            catch(Exception ee)
            {                
                ErrMessage = ee.Message;
                return null;
            }
            finally
            {
                if (DBInstance != null)
                    DBInstance.Dispose();
            }
        }
        /// <summary>
        /// Works against the given connection string instead of the cached one and returns the
        /// affected-row count. When anything throws, it returns -1 with ErrMsg set.
        /// </summary>
        public static int ExecuteNonQuery(string strConn,string sql, DbParameter[] dbParams,out string ErrMsg)
        {
            Database DBInstance = null;
            ErrMsg = "";
            try
            {
                DBInstance = ConnectionPool.getBaseInstance(strConn);
                return DBInstance.ExecuteNonQuery(sql, dbParams);
            }
            catch (Exception ee)
            {
                ErrMsg = ee.Message;
                return -1;
            }
            finally
            {
                if (DBInstance != null)
                    DBInstance.Dispose();
            }
        }
        /// <summary>
        /// Runs on the cached ConnectionString. The parameters are typed as IDataParameter, so any
        /// provider's parameter objects are accepted at compile time.
        /// </summary>
        public static int ExecuteNonQuery(string sql,IDataParameter[] sparams, out string ErrMessage)
        {
            Database DBInstance = null;
            ErrMessage = "";
            try
            {
                DBInstance = ConnectionPool.getBaseInstance(ConnectionString);
                return DBInstance.ExecuteNonQuery(sql, sparams);
            }
            catch (Exception ee)
            {
                ErrMessage = ee.Message;
                return -1;
            }
            finally
            {
                if (DBInstance != null)
                    DBInstance.Dispose();
            }
        }

        /// <summary>
        /// Parameterless variant on the cached ConnectionString, with the same -1 and ErrMessage
        /// convention.
        /// </summary>
        public static int ExecuteNonQuery(string sql,  out string ErrMessage)
        {
            Database DBInstance = null;
            ErrMessage = "";
            try
            {
                DBInstance = ConnectionPool.getBaseInstance(ConnectionString);
                return DBInstance.ExecuteNonQuery(sql);
            }
            catch (Exception ee)
            {
                ErrMessage = ee.Message;
                return -1;
            }
            finally
            {
                if (DBInstance != null)
                    DBInstance.Dispose();
            }
        }

        /// <summary>
        /// On failure this returns the boxed int -1 with ErrMessage set. A successful scalar of -1
        /// can be told apart only by ErrMessage being empty.
        /// </summary>
        public static object ExecuteScalar(string strSql,out string ErrMessage)
        {
            Database DBInstance = null;
            ErrMessage = "";
            try
            {
                DBInstance = ConnectionPool.getBaseInstance(ConnectionString);
                return DBInstance.ExecuteScalar(strSql);
            }
            catch (Exception ee)
            {
                ErrMessage = ee.Message;
                return -1;
            }
            finally
            {
                if (DBInstance != null)
                    DBInstance.Dispose();

            }
            
        }




        /// <summary>
        /// Returns the adapter created for sql on the cached ConnectionString. Any exception yields
        /// null and no message is reported.
        /// </summary>
        public static IDataAdapter ExecuteDataAdapter(string sql)
        {
            Database DBInstance = null;
            try
            {
                DBInstance = ConnectionPool.getBaseInstance(ConnectionString);
                return DBInstance.ExecuteDataAdapter(sql);
            }
            catch (Exception)
            {
                return null;
            }
            finally
            {
                if (DBInstance != null)
                    DBInstance.Dispose();
            }
        }


        /// <summary>
        /// Looks up the factory by provider invariant name, such as the Provider field's
        /// "System.Data.SqlClient", and returns a new parameter carrying the name and value.
        /// Direction stays at the factory default of Input. GetFactory throws for an unregistered
        /// name, and this method does not catch it.
        /// </summary>
        public static DbParameter CreateParameter(string provider,string paramName, object value)
        {
            DbProviderFactory dbProvider = DbProviderFactories.GetFactory(provider);
            
            DbParameter dbParam = dbProvider.CreateParameter();
            dbParam.ParameterName = paramName;
            dbParam.Value = value;

            return dbParam;
        }
        /// <summary>
        /// Overload of the ExecuteDataset wrapper that takes its own connection string, with the
        /// same null-plus-message failure convention.
        /// </summary>
        public static DataSet ExecuteDataset(string connnectStr,string sql,out string ErrMessage)
        {
            Database DBInstance = null;
            ErrMessage = "";
            try
            {
                DBInstance = ConnectionPool.getBaseInstance(connnectStr);
                return DBInstance.ExecuteDataset(sql);
            }
            catch (Exception ee)
            {
                ErrMessage = ee.Message;
                return null;
            }
            finally
            {
                if (DBInstance != null)
                    DBInstance.Dispose();
            }
        }

        /// <summary>
        /// Returns the next key value for strPKfield: the SQL yields 1 for an empty table,
        /// otherwise MAX+1, so keys 3, 7 and 41 give 42. Any exception returns -1000, including the
        /// (int) unboxing failing when the scalar is not an int.
        /// </summary>
        public  static int GetMaxPKValue(string strTableName,string strPKfield)
        {
            Database DBInstance = null;
            // count(col) ignores NULLs, so a key column that holds only NULLs also gives 1.
            string strSql = string.Format("select case when count({0})=0 then 1 else Max({0})+1 end as pkey from {1}", strPKfield,strTableName);
            try
            {
                DBInstance = ConnectionPool.getBaseInstance(ConnectionString);
                return (int)DBInstance.ExecuteScalar(strSql);
            }
            catch (Exception)
            {
                return -1000;
            }
            finally
            {
                if (DBInstance != null)
                    DBInstance.Dispose();
            }
        }
        /// <summary>
        /// iOpType 1,-1 over-write update; 2 append update; 3 delete; 
        /// </summary>
        public static bool ExecuteUpdateDS(string SQLCmd, DataSet ds, int iOPType, out string ErrMsg)
        {
            // Merges the rows of ds.Tables[0] into the table that SQLCmd selects, then writes them
            // back. iOPType -1, 1 and any value other than 2 or 3 leave the copies as Added rows,
            // and daFrom.Update inserts them. A value of 2 runs one UPDATE per row and returns
            // before Update; 3 deletes. Returns true on success, or false with ErrMsg set.
            ErrMsg = "";                        
            SqlDataAdapter daFrom = null;
            Database DBInstance = null;
            DataSet dsFrom = new DataSet();
            try
            {
                DBInstance = getDBInstance();
                // The cast requires the Database to return a SqlDataAdapter; any other adapter
                // type raises InvalidCastException and ends in the catch.
                daFrom = (SqlDataAdapter)DBInstance.ExecuteDataAdapter(SQLCmd);
                daFrom.Fill(dsFrom);

                foreach (DataRow dr in ds.Tables[0].Rows)                
                {
                    // Rows are copied by ItemArray, so ds's columns must match the selected
                    // columns in count and order. Rows.Add(object[]) creates Added rows, which is
                    // what makes daFrom.Update issue inserts for them.
                    dsFrom.Tables[0].Rows.Add(dr.ItemArray);
                }

                if (iOPType != -1)
                {
                    if (iOPType == 1)
                    {
                         
                    }
                    else if (iOPType == 2)
                    {
                        // The key is the first primary-key column of ds.Tables[0], not of the
                        // selected table, so ds must have PrimaryKey set or the [0] index throws.
                        // The table name for the UPDATE also comes from ds.Tables[0].TableName.
                        string strPK = ds.Tables[0].PrimaryKey[0].ColumnName;
                        string strTableName = ds.Tables[0].TableName;
                        string strSql = CreateUpdateSQL(ds.Tables[0], strTableName, strPK);
                        DbParameter[] dbParam = null;
                        foreach (DataRow dr in ds.Tables[0].Rows)                                            
                        {
                            // setParamValue allocates a fresh array for each row, so the same
                            // UPDATE text is reused with that row's values.
                            setParamValue(dr, strPK, ref dbParam);

                            DBInstance.ExecuteNonQuery(strSql, dbParam);
                        }
                        // Returning here skips daFrom.Update, so the rows copied into dsFrom above
                        // are not inserted in this mode.
                        return true;
                    }
                    else if (iOPType == 3 )
                    {
                        // AcceptChanges turns every row, the just-copied Added ones included, into
                        // Unchanged rows. The Delete calls below therefore mark each row Deleted
                        // instead of removing it, as they would for Added rows, and Update then
                        // sends a delete for each row in dsFrom.
                        dsFrom.AcceptChanges();
                        foreach (DataRow dr in dsFrom.Tables[0].Rows)
                            dr.Delete();
                    }
                }
                daFrom.Update(dsFrom.Tables[0]);
                return true;              
            }
            catch (Exception ee)
            {
                ErrMsg = ee.Message;                
                return false;
            }         
            finally
            {
                daFrom = null;
                if (DBInstance != null)
                    DBInstance.Dispose();
            }
        }

        private static string CreateUpdateSQL(DataTable dt, string tablename, string strPK)
        {
            string strSql = "update {0} set {1} where {2}";
            string strParam = ""; string strFilter = string.Format("{0} = @{0}", strPK);
            foreach (DataColumn dc in dt.Columns)
            {
                strParam += string.Format(" {0} = @{0},", dc.ColumnName);                
            }
            // Only the trailing comma is trimmed; with no columns the SET clause is left empty.
            if (strParam.Length > 0)
                strParam = strParam.TrimEnd(',');
            strSql = string.Format(strSql, tablename,strParam,strFilter);
            return strSql;
        }
        /// <summary>
        /// Fills param with one DbParameter per column, in column order, each named after its
        /// column and holding the row's value, with DBNull passed through as DBNull. The array is
        /// reallocated on every call, which is why param is passed by ref.
        /// </summary>
        private static void setParamValue(DataRow inputRow,string strPK,ref DbParameter[] param)
        {            
            int iColumnCount = inputRow.Table.Columns.Count;            
            param = new DbParameter[iColumnCount];

            int i = 0;
            
            foreach (DataColumn dc in inputRow.Table.Columns)
            {
                string strPName = dc.ColumnName;
                object objPValue =System.DBNull.Value;
                if (inputRow[strPName] != System.DBNull.Value)
                    objPValue = inputRow[strPName];
                param[i] = CreateParameter(Provider,strPName, objPValue);
                i++;
            }
        }

        /// <summary>
        /// 根据dt创建出所需Parameter
        /// </summary>
        /// <remarks>
        /// 需要用ParameterName来区分IOB或V或O：如ParameterName=="PolyJson_Output",如此参数是从数据字典中取出值来作为过程Output参数。
        /// </remarks>
        /// <param name="dsParameter">定义需要创建什么样的Parameter,首行内装着实际的Parameter值信息(出生构建时Parameter期初值)</param>
        private static DbParameter[] CreateDbParameter(DataSet dsParameter)
        {
            // A null DataSet yields an empty array, so ExecuteQuery can run commands without
            // parameters. Otherwise Tables[0] needs at least one row, because every value is read
            // from Rows[0].
            if (dsParameter == null)
            {
                return new DbParameter[0];
            }
            //给相应Output参数赋值
            DbParameter[] dbParams = new DbParameter[dsParameter.Tables[0].Columns.Count];
            DataRow row = dsParameter.Tables[0].Rows[0];
            int iOutputIndex = 0;
            int iInputIndex = 0;
            string strColumnName = string.Empty;
            string strPName = string.Empty;//实际ParaName
            DataColumn dc = null;
            // Builds one parameter per column, at the same index. The column name carries the
            // direction: a "_output" suffix in any case marks an output parameter and is cut off,
            // so column PolyJson_Output becomes output parameter PolyJson. A "_input" suffix is
            // cut off as well. The match must start after position 0, so a column named just
            // "_Output" stays an input under its full name.
            for (int iindex = 0; iindex < dsParameter.Tables[0].Columns.Count; iindex++)
            {
                dc = dsParameter.Tables[0].Columns[iindex];
                strColumnName = dc.ColumnName.ToLower();
                iOutputIndex = strColumnName.IndexOf("_output");
                iInputIndex = strColumnName.IndexOf("_input");
                strPName = dc.ColumnName;
                
                if (iOutputIndex > 0)
                {
                    strPName = strPName.Substring(0, iOutputIndex);
                }

                if (iInputIndex > 0)
                {
                    strPName = strPName.Substring(0, iInputIndex);
                }

                // Row 0's value is assigned to every parameter, inputs and outputs alike.
                dbParams[iindex] = CreateParameter(Provider, strPName, row[dc.ColumnName]);
                if (iOutputIndex > 0)
                {
                    dbParams[iindex].Direction = ParameterDirection.Output;

                    //增加解决Output参数为String类型时超出default100个字符的问题
                    if (dc.DataType == typeof(String))
                    {
                        // Size becomes at least 1024 characters. DataColumn.MaxLength defaults to
                        // -1, which therefore also ends up as 1024, while a MaxLength above 1024
                        // is kept.
                        dbParams[iindex].DbType = DbType.String;                       
                        //先使用DataColumn MaxLength
                        dbParams[iindex].Size = dc.MaxLength;                            
                        if (dbParams[iindex].Size < 1024)
                        {
                            dbParams[iindex].Size = 1024;
                        }                        
                    }

                    //增加解决Output参数为byte数组类型时超出8000字节数的问题
                    if (dc.DataType == typeof(byte[]))
                    {   
                        // Same rule for binary outputs: a larger MaxLength is kept, and -1 or
                        // anything smaller becomes 1000000 bytes.
                        dbParams[iindex].DbType = DbType.Binary;                       
                        dbParams[iindex].Size = dc.MaxLength;                       
                        if (dbParams[iindex].Size < 1000000)
                        {
                            dbParams[iindex].Size = 1000000;
                        }
                    }
                    // The remaining checks only set DbType; output columns of any other type keep
                    // the DbType that the provider derives from the assigned value.
                    if (dc.DataType == typeof(Int32))
                    {
                        dbParams[iindex].DbType = DbType.Int32;
                    }
                    if (dc.DataType == typeof(Decimal))
                    {
                        dbParams[iindex].DbType = DbType.Decimal;
                    }
                    if (dc.DataType == typeof(Double))
                    {
                        dbParams[iindex].DbType = DbType.Double;
                    }
                    if (dc.DataType == typeof(bool))
                    {
                        dbParams[iindex].DbType = DbType.Boolean;
                    }
                    if (dc.DataType == typeof(DateTime))
                    {
                        dbParams[iindex].DbType = DbType.DateTime;
                    }
                }
                else
                {//默认都是Input
                    dbParams[iindex].Direction = ParameterDirection.Input;
                }
            }
            return dbParams;
        }
        /// <summary>
        /// 给Parameter赋值
        /// </summary>
        private static void SetOutPutParameterValue(DbParameter[] DbParameters, DataSet dsParameter)
        {
            // 拥有Output的参数要重新赋值回去
            string strColumnName = string.Empty;
            // Each non-Input parameter is written back to row 0 of the column named after it plus
            // "_OutPut", and a parameter without such a column is skipped. This has to run after
            // the command has executed, since output values are only available then.
            foreach (DbParameter dbParam in DbParameters)
            {
                if (dbParam.Direction == ParameterDirection.Input)
                {
                    continue;
                }
                //Parameter名字要与dt.ColumnNames相同
                strColumnName = string.Format("{0}_OutPut", dbParam.ParameterName);
                if (dsParameter.Tables[0].Columns.Contains(strColumnName))
                {
                    dsParameter.Tables[0].Rows[0][strColumnName] = dbParam.Value;
                }
            }
        }


        /// <summary>
        /// Runs strCommand on the cached ConnectionString and returns its result sets;
        /// IsCommandText false means strCommand names a stored procedure. dsParameter works both
        /// ways: row 0 supplies the parameter values and afterwards receives the output values. On
        /// any exception it returns null and sets strMessage; on success strMessage is left as
        /// passed in.
        /// </summary>
        public static DataSet ExecuteQuery(string DataSourceGuid, bool IsCommandText, string strCommand, ref DataSet dsParameter, ref string strMessage)
        {
            try
            {
                //设置连接参数
                string strProvider = Provider;
                string strConnectionString = ConnectionString;

                //创建参数
                DbParameter[] dbParams = CreateDbParameter(dsParameter);

                //执行核心代码,直接返回dt
                CommandType cmdType = CommandType.StoredProcedure;
                if (IsCommandText)
                {
                    cmdType = CommandType.Text;
                }
                // This overload opens and disposes its own connection. The DbParameter objects
                // keep their output values after it returns, and SetOutPutParameterValue relies on
                // that.
                DataSet dsReturned = ExecuteDataset(strProvider, strConnectionString, cmdType, strCommand, dbParams);

                //赋值参数
                SetOutPutParameterValue(dbParams, dsParameter);

                return dsReturned;

            }
            catch (Exception ex)
            {
                strMessage = ex.Message;
                return null;
            }
        }

        /// <summary>
        /// Checks provider and connection string, then opens a fresh connection from the provider's
        /// factory and passes it to the connection overload. Because that connection is already
        /// open, PrepareCommand reports nothing to close, and the using block disposes it once the
        /// DataSet is filled.
        /// </summary>
        public static DataSet ExecuteDataset(string provider, string connectionString, CommandType commandType, string commandText, params DbParameter[] commandParameters)
        {
            if (string.IsNullOrEmpty(provider)) throw new ArgumentNullException("provider");
            if (connectionString == null || connectionString.Length == 0) throw new ArgumentNullException("connectionString");

            // Create & open a SqlConnection, and dispose of it after we are done.
            DbProviderFactory factory = System.Data.Common.DbProviderFactories.GetFactory(provider);
            using (DbConnection connection = factory.CreateConnection())
            {
                connection.ConnectionString = connectionString;
                connection.Open();

                // Call the overload that takes a connection in place of the connection string
                return ExecuteDataset(provider, connection, commandType, commandText, commandParameters);
            }
        }

        /// <summary>
        /// Same steps as the overload below, plus CommandTimeout in seconds, set after
        /// PrepareCommand.
        /// </summary>
        public static DataSet ExecuteDataset(string provider, DbConnection connection, CommandType commandType, string commandText, int commandTimeout, params DbParameter[] commandParameters)
        {
            if (connection == null) throw new ArgumentNullException("connection");
            DbProviderFactory factory = System.Data.Common.DbProviderFactories.GetFactory(provider);
            // Create a command and prepare it for execution
            DbCommand cmd = connection.CreateCommand();
            bool mustCloseConnection = false;
            PrepareCommand(cmd, connection, null, commandType, commandText, commandParameters, out mustCloseConnection);
            cmd.CommandTimeout = commandTimeout;

            // Create the DataAdapter & DataSet
            using (DbDataAdapter da = factory.CreateDataAdapter())
            {
                da.SelectCommand = cmd;
                DataSet ds = new DataSet();

                // Fill the DataSet using default values for DataTable names, etc
                da.Fill(ds);

                // Detach the SqlParameters from the command object, so they can be used again                
                cmd.Parameters.Clear();

                // Closes only a connection that this call opened, so a connection the caller
                // passed in open stays open.
                if (mustCloseConnection)
                    connection.Close();

                // Return the dataset
                return ds;
            }
        }

        /// <summary>
        /// Prepare a command for execution
        /// </summary>
        /// <param name="command">SqlCommand object</param>
        /// <param name="connection">SqlConnection object</param>
        /// <param name="transaction">SqlTransaction object</param>
        /// <param name="commandType">Cmd type e.g. stored procedure, text, other</param>
        /// <param name="commandText">Command text, e.g. Select * from Products</param>
        /// <param name="commandParameters">SqlParameters to use in the command</param>
        private static void PrepareCommand(DbCommand command, DbConnection connection, DbTransaction transaction, CommandType commandType, string commandText, DbParameter[] commandParameters, out bool mustCloseConnection)
        {
            // Binds text, type, an optional transaction and the parameters to command on
            // connection. mustCloseConnection tells the caller whether this method opened the
            // connection, so the caller can close it again afterwards. A transaction whose
            // Connection is null, because it was already committed or rolled back, is rejected
            // with ArgumentException.
            if (command == null) throw new ArgumentNullException("command");
            if (commandText == null || commandText.Length == 0) throw new ArgumentNullException("commandText");

            // If the provided connection is not open, we will open it
            if (connection.State != ConnectionState.Open)
            {
                mustCloseConnection = true;
                connection.Open();
            }
            else
            {
                mustCloseConnection = false;
            }

            // Associate the connection with the command
            command.Connection = connection;

            // Set the command text (stored procedure name or SQL statement)
            command.CommandText = commandText;

            // If we were provided a transaction, assign it.
            if (transaction != null)
            {
                if (transaction.Connection == null)
                    throw new ArgumentException("The transaction was rollbacked or commited, please provide an open transaction.", "transaction");
                command.Transaction = transaction;
            }

            // Set the command type
            command.CommandType = commandType;

            // Attach the command parameters if they are provided
            if (commandParameters != null)
            {
                AttachParameters(command, commandParameters);
            }

            return;
        }

        /// <summary>
        /// This method is used to attach array of SqlParameters to a SqlCommand.
        /// 
        /// This method will assign a value of DbNull to any parameter with a direction of
        /// InputOutput or Input and a value of null.  
        /// 
        /// This behavior will prevent default values from being used, but
        /// this will be the less common case than an intended pure output parameter (derived as InputOutput)
        /// where the user provided no input value.
        /// </summary>
        /// <param name="command">The command to which the parameters will be added</param>
        /// <param name="commandParameters">An array of SqlParameters tho be added to command</param>
        private static void AttachParameters(DbCommand command, DbParameter[] commandParameters)
        {

            // Null entries in the array are skipped. The same DbParameter objects are added rather
            // than copies, so a parameter still attached to another command's collection has to be
            // cleared from it first.
            if (command == null) throw new ArgumentNullException("command");
            if (commandParameters != null)
            {
                foreach (DbParameter p in commandParameters)
                {
                    if (p != null)
                    {
                        // Check for derived output value with no value assigned

                        if ((p.Direction == ParameterDirection.InputOutput ||
                            p.Direction == ParameterDirection.Input) &&
                            (p.Value == null))
                        {

                            p.Value = DBNull.Value;
                        }

                        command.Parameters.Add(p);
                    }
                }
            }
        }

        /// <summary>
        /// Fills a new DataSet through the factory's adapter, one table per result set with the
        /// default names Table, Table1 and so on. It then clears the parameters and closes the
        /// connection only if PrepareCommand opened it.
        /// </summary>
        public static DataSet ExecuteDataset(string provider, DbConnection connection, CommandType commandType, string commandText, params DbParameter[] commandParameters)
        {
            if (string.IsNullOrEmpty(provider)) throw new ArgumentNullException("provider");
            if (connection == null) throw new ArgumentNullException("connection");
            // Create a command and prepare it for execution
            DbCommand cmd = connection.CreateCommand();
            DbProviderFactory factory = System.Data.Common.DbProviderFactories.GetFactory(provider);
            bool mustCloseConnection = false;
            PrepareCommand(cmd, connection, null, commandType, commandText, commandParameters, out mustCloseConnection);

            // Create the DataAdapter & DataSet
            using (DbDataAdapter da = factory.CreateDataAdapter())
            {
                DataSet ds = new DataSet();

                da.SelectCommand = cmd;


                // Fill the DataSet using default values for DataTable names, etc
                da.Fill(ds);

                // Detach the SqlParameters from the command object, so they can be used again                
                cmd.Parameters.Clear();

                if (mustCloseConnection)
                    connection.Close();

                // Return the dataset
                return ds;
            }
        }


        #region 数据连接
        /// <summary>
        /// 测试连接字符串
        /// </summary>
        public static bool TestConnect(string strConn, EDataBaseType dbtype, out string ErrMsg)
        {
            // Returns true once Database.Open succeeds, otherwise false with the exception text;
            // the instance is disposed in either case.
            ErrMsg = "";
            Database DBInstance = null;
            try
            {
                DBInstance = ConnectionPool.getBaseInstance(strConn);
                DBInstance.Open();
                return true;
            }
            catch (Exception ee)
            {
                ErrMsg = ee.Message;
                return false;
            }
            finally
            {
                if (DBInstance != null)
                    DBInstance.Dispose();

            }
        }
        /// <summary>
        /// 测试Excel连接
        /// </summary>
        public static bool TestXlsConnect(string XlsFileName, out string ErrMsg)
        {
            OleDbConnection oleCon = null;
            ErrMsg = "";
            try
            {
                // Jet 4.0 with Excel 8.0 reads .xls workbooks; if that provider cannot be loaded
                // in the process, Open throws and the method returns false.
                string xlsConnStr = string.Format("Provider=Microsoft.Jet.OLEDB.4.0;Data Source={0};Extended Properties=Excel 8.0;",
                    XlsFileName);

                oleCon = new OleDbConnection(xlsConnStr);
                oleCon.Open();
                return true;
            }
            catch (Exception ee)
            {
                ErrMsg = ee.Message;
                return false;
            }
            finally
            {
                if (oleCon != null)
                {
                    oleCon.Close();
                    oleCon.Dispose();
                }
            }
        }
        /// <summary>
        /// 测试XML文件
        /// </summary>
        public static bool TestXMLConnect(string XmlFileName, out string ErrMsg)
        {           
            ErrMsg = "";
            DataSet tmpdsXml = new DataSet();            
            try
            {                
                // Only ReadXmlSchema is called, so success means the file yields at least one
                // table definition; no rows are loaded.
                tmpdsXml.ReadXmlSchema(XmlFileName);
                if (tmpdsXml.Tables.Count == 0)
                {
                    ErrMsg = "xml文件未包括有效的数据";
                    return false;
                }
                return true;
            }
            catch (Exception ee)
            {
                ErrMsg = ee.Message;
                return false;
            }
            finally
            {                
                tmpdsXml = null;
            }
        }
        #endregion
        #region 内部静态属性
        /// <summary>
        /// Data Provider
        /// </summary>
        public static string Provider = "System.Data.SqlClient";
        #endregion
    }
}
