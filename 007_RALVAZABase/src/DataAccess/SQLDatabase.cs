/*
 * Wraps one SQL Server connection and an optional transaction behind helpers for text commands,
 * stored procedures and FOR XML queries. Each helper calls OpenConn, gives its command m_objTran
 * while m_blnInTran is set, and leaves the connection open. Only Commit, Rollback and Dispose
 * close the connection, and Commit and Rollback clear the flag before closing so the close is not
 * skipped. Most helpers raise the command timeout to the connection's ConnectionTimeout when that
 * is larger; the single-argument ExecuteDataset uses a fixed 240 seconds instead. The class
 * implements IDisposable, so a using block closes the connection through Dispose.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Xml;

namespace RALVAZA.Base.DataAccess
{
	/// <summary>
	/// Data base Class
	/// </summary>
	public class SQLDatabase : IDisposable
	{
		/// <summary>
		/// SqlConnection object instance
		/// </summary>
		private SqlConnection m_objConn;

		/// <summary>
		/// SqlTransction object instance
		/// </summary>
		private SqlTransaction m_objTran;
       
		/// <summary>
		/// if has transction
		/// </summary>
		private bool m_blnInTran;
        /// <summary>
        /// Stored so OpenConn can rebuild the connection once Dispose has nulled m_objConn.
        /// </summary>
        string connStr = "";

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="strConn">connection string</param>
		public SQLDatabase(string strConn)
		{

			if (m_objConn == null)
			{
				// Created but not opened; the first helper call opens it through OpenConn.
				m_objConn = new SqlConnection(strConn);
			}
			
			m_blnInTran = false;
            connStr = strConn;
		}
		#region 析构函数
		/// <summary>
		/// Disposes of all the resources used and closes the connection.
		/// </summary>
		public void Dispose()
		{            
            try
            {
                if (m_objConn != null)
                {
                    m_objConn.Close();
                    m_objConn.Dispose();
                    // With the field null, a later OpenConn creates a new connection from connStr,
                    // so the object keeps working after Dispose.
                    m_objConn = null;
                }
            }            
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                GC.SuppressFinalize(this);
            }
		}
		#endregion

		#region Private

		/// <summary>
		/// CloseConn
		/// </summary>
		private void CloseConn()
		{
			try
			{
                //Not Only One Command
                if (m_blnInTran)
                {
                    // Commands inside an open transaction need the connection kept open, so
                    // closing waits until Commit or Rollback has cleared the flag.
                    return;
                }
				
				if (m_objConn != null)
				{
					// With pooling on, closing returns the physical connection to the SqlClient
					// pool. OpenConn reopens this same object later.
					m_objConn.Close();                
				}
			}
            catch (Exception ex)
			{
				throw ex;
			}
		}
		
		/// <summary>
		/// "OpenConn"
		/// </summary>
		public void OpenConn()
		{
			try
			{
                if (m_objConn == null)
                {
                    m_objConn = new SqlConnection(connStr);
                    // Opened at once, so the state check below sees Open and skips.
                    m_objConn.Open();
                }

                // Reopens after construction or after Commit, Rollback or CloseConn closed the
                // connection. An open connection is reused as it is.
                if (m_objConn.State == ConnectionState.Broken ||
                    m_objConn.State == ConnectionState.Closed)
                {
                    m_objConn.Open();
                    // A transaction ends when its connection closes, so the flag is reset and
                    // commands stop being given the old m_objTran.
                    m_blnInTran = false;
                }

			} 
            catch (Exception ex)
			{
				throw ex;
			}
		}
		
		/// <summary>
		/// BeginTran
		/// </summary>
		public void BeginTran()
		{
            OpenConn();
			// While this transaction is open, SqlClient requires every command on the connection
			// to carry it. That is why each helper assigns m_objTran when the flag is set.
			m_objTran = m_objConn.BeginTransaction();
			m_blnInTran = true;
		}
		
		/// <summary>
		/// commit
		/// </summary>
		public void Commit()
		{
			if (m_blnInTran)
			{
				// With no open transaction, Commit only closes the connection.
				m_objTran.Commit();
				// Must be cleared before CloseConn, which returns early while the flag is set.
				m_blnInTran = false;
			}
			CloseConn();
		}
		
		/// <summary>
		/// RollBack
		/// </summary>
		public void Rollback()
		{
            if (m_blnInTran)
            {
                m_objTran.Rollback();

                // Cleared first for the same reason as in Commit, so CloseConn really closes.
                m_blnInTran = false;
            }

			CloseConn();
		}
		#endregion
		#region ExecuteDataAdapter
		/// <summary>
		/// ExecuteDataAdapter
		/// </summary>
        /// <param name="strCommand">select sql</param>
		/// <returns></returns>
		public IDataAdapter ExecuteDataAdapter(string strCommand)
		{
			// Builds an adapter for strCommand without running it. The caller fills it and later
			// calls Update, which uses statements the command builder generates from the select
			// text.
			OpenConn();
            
            SqlDataAdapter objDataAdapter = null;  
			try
			{
                objDataAdapter = new SqlDataAdapter(strCommand, m_objConn);
                
                // The builder registers itself with the adapter when constructed, so objCB need
                // not be kept. UPDATE and DELETE are generated only when the select returns a
                // primary key or unique column.
                SqlCommandBuilder objCB = new SqlCommandBuilder(objDataAdapter);
                               
                if (m_blnInTran)
                {
                    // Each command already set on the adapter gets the transaction; null ones are
                    // skipped.
                    if (objDataAdapter.SelectCommand != null) objDataAdapter.SelectCommand.Transaction = m_objTran;
                    if (objDataAdapter.InsertCommand != null) objDataAdapter.InsertCommand.Transaction = m_objTran;
                    if (objDataAdapter.UpdateCommand != null) objDataAdapter.UpdateCommand.Transaction = m_objTran;
                    if (objDataAdapter.DeleteCommand != null) objDataAdapter.DeleteCommand.Transaction = m_objTran;
                }
                
			} 
            catch (Exception ex)
			{
                throw ex;
			}
			return objDataAdapter;
		}
		#endregion    
		
		#region ExecuteReader	
		/// <summary>
		/// Execute for Datareader
		/// </summary>
		/// <param name="strCommand">Command</param>
		/// <returns>Datareader</returns>
		public IDataReader ExecuteReader(string strCommand)
		{
			OpenConn();
			
			SqlCommand command = new SqlCommand(strCommand, m_objConn);   
            // ConnectionTimeout is how many seconds opening the connection may wait. When it
            // exceeds the command's timeout (30 by default), the command timeout is raised to
            // match. Connect Timeout=60 gives 60; the default 15 leaves 30.
            if(m_objConn.ConnectionTimeout > command.CommandTimeout)
                command.CommandTimeout = m_objConn.ConnectionTimeout;
           
			try
			{
				if (m_blnInTran)
				{
					command.Transaction = m_objTran;
				}

				// The returned reader keeps the connection busy. Without MultipleActiveResultSets
				// in the connection string, no other command can run on it until the caller closes
				// the reader.
				return command.ExecuteReader();
			}
			catch (Exception ex)
			{
				throw ex;
			}
			finally
			{
				if (command != null)
				{
					command.Dispose();
				}
			}
		}

        /// <summary>
        /// Execute for Datareader
        /// </summary>
        /// <param name="strCommand">Command</param>
        /// <returns>Datareader</returns>
        public IDataReader ExecuteReader(string strCommand,bool blnHaveBolb)
        {
            OpenConn();

            SqlCommand command = new SqlCommand(strCommand, m_objConn);
            if (m_objConn.ConnectionTimeout > command.CommandTimeout)
                command.CommandTimeout = m_objConn.ConnectionTimeout;
            try
            {
                if (m_blnInTran)
                {
                    command.Transaction = m_objTran;
                }

                if (blnHaveBolb)
                {
                    // SequentialAccess streams large values instead of buffering whole rows; the
                    // caller must read the columns in order, each only once.
                    return command.ExecuteReader(CommandBehavior.SequentialAccess);
                }
                else
                {
                    return command.ExecuteReader();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (command != null)
                {
                    command.Dispose();
                }
            }
	    }	
		#endregion  
		

        /// <summary>
        /// Runs strProcName as a stored procedure. With any non-input parameter it returns the
        /// parameter collection after ExecuteNonQuery. Otherwise it runs the procedure through a
        /// reader, closes the reader at once and returns null. myParamArray must not be null.
        /// </summary>
        public object 	ExecuteProc(string strProcName, SqlParameter[] myParamArray)
		{
			OpenConn();
			
			// Declared null and created inside try so finally can test it before disposing.
			SqlCommand command = null;
			bool blnHavaOutput = false;
            try
			{
				command = new SqlCommand(strProcName, m_objConn);
			
				if (m_blnInTran)
				{
					command.Transaction = m_objTran;
				}
			
				command.CommandType = CommandType.StoredProcedure;

				for (int i = 0; i< myParamArray.Length;i++)
				{
					command.Parameters.Add(myParamArray[i]);
					// Output, InputOutput and ReturnValue all count; one such parameter anywhere
					// in the array is enough.
					if (!blnHavaOutput && myParamArray[i].Direction != ParameterDirection.Input)
					{
						blnHavaOutput = true;
					} 
				} 

				if (blnHavaOutput)
				{
					command.ExecuteNonQuery();
					// Output and return values are readable from this collection once
					// ExecuteNonQuery returns.
					return command.Parameters;
				}
				else
				{
					SqlDataReader dr = command.ExecuteReader();
					// Closing the reader right away means the caller gets no rows, only the
					// procedure's side effects.
					dr.Close();
					return null;
				}
			}
			catch(Exception ex)
			{
				throw ex;
			}
			finally
			{			
				if (command != null)
				{
					command.Dispose();
				}
			} 
		} 	
		
		#region	ExecuteDataset
		
		/// <summary>
		/// Execute for DataSet
		/// </summary>
		/// <param name="strCommand">Command</param>
		/// <returns>DataSet</returns>
		public DataSet ExecuteDataset(string strCommand)
		{
			OpenConn();
			// Created before try so the catch can dispose it before rethrowing.
			DataSet ret = new DataSet();
            SqlCommand command = new SqlCommand(strCommand, m_objConn);
            // A fixed 240-second timeout, in place of the ConnectionTimeout rule used by the other
            // helpers.
            command.CommandTimeout = 240;
			try
			{				
												
				if (m_blnInTran)
				{
					command.Transaction = m_objTran;
				}
				
				SqlDataAdapter myDataAdapter = new SqlDataAdapter(command);				
				// Fill puts each result set in its own table (Table, Table1, ...). It leaves the
				// connection open, since it was open when Fill started.
				myDataAdapter.Fill(ret);
				command.Parameters.Clear();
                myDataAdapter.Dispose();			
			}
			catch (Exception ex)
			{
				if (ret != null)
				{
					ret.Dispose();
					ret = null;
				}
				throw ex;
			}
			finally
			{
				if (command != null)
				{
					command.Dispose();
				}
				
			}
			return ret;
		} 
		/// <summary>
		/// Execute for DataSet with parameters
		/// </summary>
		public DataSet ExecuteDataset(string strCommand, IDataParameter[] myParamArray)
		{
			// Keeps the default command timeout; neither the ConnectionTimeout rule nor the 240
			// seconds applies here.
			OpenConn();
			SqlCommand command = new SqlCommand(strCommand, m_objConn);
			DataSet ret = new DataSet();
			try
			{
				if (m_blnInTran)
				{
					command.Transaction = m_objTran;
				}
				for (int i = 0; i < myParamArray.Length; i++)
				{
					command.Parameters.Add(myParamArray[i]);
				}
				SqlDataAdapter myDataAdapter = new SqlDataAdapter(command);
				myDataAdapter.Fill(ret);
				// Detaches the caller's parameter objects. A parameter can be in only one
				// collection at once, so this lets the same objects be added to another command.
				command.Parameters.Clear();
				myDataAdapter.Dispose();
			}
			finally
			{
				command.Dispose();
			}
			return ret;
		}
		#endregion
		
		#region ExequteScalar
		/// <summary>
		/// ExecuteScalar
		/// </summary>
		/// <param name="strCommand">strCommand</param>
		/// <returns></returns>
		public object ExecuteScalar(string strCommand)
		{
			OpenConn();
			SqlCommand command = new SqlCommand(strCommand, m_objConn);
            if (m_objConn.ConnectionTimeout > command.CommandTimeout)
                command.CommandTimeout = m_objConn.ConnectionTimeout;
			object objResult;
			try
			{
				if (m_blnInTran)
				{
					command.Transaction = m_objTran;
				}
				// First column of the first row: null when there are no rows, DBNull.Value for a
				// database null.
				objResult = command.ExecuteScalar();
			}
			catch (Exception ex)
			{
				throw ex;
			}
			finally
			{
				if (command != null)
				{
					command.Dispose();
				}				
			}

			return objResult;
		} 
		#endregion        

		#region ExecuteNonQuery
		
		/// <summary>
		/// Execute non-query command
		/// </summary>
		/// <param name="strSQL">Command</param>
		/// <returns>affected rows</returns>
		public int ExecuteNonQuery (string strSQL)
		{
			OpenConn();
			SqlCommand command = new SqlCommand(strSQL, m_objConn);
            if (m_objConn.ConnectionTimeout > command.CommandTimeout)
                command.CommandTimeout = m_objConn.ConnectionTimeout;
			try
			{								
				if (m_blnInTran)
				{
					command.Transaction = m_objTran;
				}
				
				// Number of affected rows; SqlClient reports -1 for statements that affect none,
				// such as DDL.
				return command.ExecuteNonQuery();                		
			}
			catch (Exception ex)
			{
				throw ex;
			}
			finally
			{
				command.Dispose();
				command = null;
			}
        }
	
		/// <summary>
		/// 执行
		/// </summary>
        /// <param name="strSql"></param>
		/// <param name="strParameterName">参数名称</param>
		/// <param name="objObject">参数值</param>
		/// <returns>影响行数</returns>
		public int ExecuteNonQuery(string strSql, string strParameterName, object objObject)
		{
			OpenConn();
			SqlCommand command = new SqlCommand(strSql, m_objConn);
            if (m_objConn.ConnectionTimeout > command.CommandTimeout)
                command.CommandTimeout = m_objConn.ConnectionTimeout;
			try
			{
                // objObject must not be null, since GetType is called on it. The Type goes into
                // the value argument of the name-and-value constructor and the next line replaces
                // it, so SqlClient infers the type from objObject. strParameterName must match a
                // marker in strSql, such as @Id.
                SqlParameter sqlPar = new SqlParameter(strParameterName, objObject.GetType());
                sqlPar.Value = objObject;
                command.Parameters.Add(sqlPar);

				if (m_blnInTran)
				{
					command.Transaction = m_objTran;
				}

				return command.ExecuteNonQuery();                
			}
			catch (Exception ex)
			{
				throw ex;
			}
            finally
            {
                command.Dispose();
                command = null;
            }       
		} 		

		/// <summary>
		/// 执行
		/// </summary>
		/// <param name="strSql"></param>
		/// <param name="myParamArray">参数数组</param>
		/// <returns>影响行数</returns>
		public int ExecuteNonQuery(string strSql, SqlParameter[] myParamArray)
		{
			OpenConn();
			SqlCommand command = new SqlCommand(strSql, m_objConn);
            if (m_objConn.ConnectionTimeout > command.CommandTimeout)
                command.CommandTimeout = m_objConn.ConnectionTimeout;
            try
            {
                if (m_blnInTran)
                {
                    command.Transaction = m_objTran;
                }

                // SqlClient binds named parameters by name, so the array order need not match the
                // markers in strSql.
                for (int i = 0; i < myParamArray.Length; i++)
                {
                    command.Parameters.Add(myParamArray[i]);
                }

                return command.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                command.Dispose();
                command = null;
            } 
		} 		

        /// <summary>
        /// 执行
        /// </summary>
        /// <param name="strSql"></param>
        /// <param name="myParamArray">参数数组</param>
        /// <returns>影响行数</returns>
        public int ExecuteNonQuery(string strSql, IDataParameter[] myParamArray)
        {
            OpenConn();
            SqlCommand command = new SqlCommand(strSql, m_objConn);
            if (m_objConn.ConnectionTimeout > command.CommandTimeout)
                command.CommandTimeout = m_objConn.ConnectionTimeout;
            try
            {
                if (m_blnInTran)
                {
                    command.Transaction = m_objTran;
                }

                for (int i = 0; i < myParamArray.Length; i++)
                {
                    // Each element must be a SqlParameter; the collection's Add throws for any
                    // other IDataParameter.
                    command.Parameters.Add(myParamArray[i]);
                }

                return command.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                command.Dispose();
                command = null;
            }
        } 

		#endregion

        #region ExecuteXmlReader
        /// <summary>
        /// Execute for Xml
        /// </summary>
        /// <param name="strSql">Command</param>
        /// <returns>Xml</returns>
        public XmlReader ExecuteXmlReader(string strSql)
        {
            OpenConn();
           
            SqlCommand command = new SqlCommand(strSql, m_objConn);    
            if (m_objConn.ConnectionTimeout > command.CommandTimeout)
                command.CommandTimeout = m_objConn.ConnectionTimeout;
            try
            {
                // The open transaction on this connection, if any, is attached to the command.
                if (m_blnInTran)
                {
                    command.Transaction = m_objTran;
                }

                // The query must return XML, for example with FOR XML. The reader keeps the
                // connection busy until the caller closes it.
                return command.ExecuteXmlReader();
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                command.Dispose();
                command = null;
            }
        }
        #endregion
	}
}
