/*
 * Wraps one OleDb connection and an optional transaction behind helpers that run text commands and
 * stored procedures. Most helpers call OpenConn first. Every helper gives its command m_objTran
 * while m_blnInTran is set, and leaves the connection open when it returns. Only Commit, Rollback
 * and Dispose close the connection, and Commit and Rollback clear the flag before closing so the
 * close is not skipped. For grouped work the order is BeginTran, any number of Execute calls, then
 * Commit or Rollback. Readers handed back to the caller keep the connection busy until the caller
 * closes them.
 */
using System;
using System.Data;
using System.Data.OleDb;

namespace RALVAZA.Base.DataAccess
{
	/// <summary>
	/// Data base Class
	/// </summary>
	public class OLEDatabase
	{
		/// <summary>
		/// OleDbConnection object instance
		/// </summary>
		private OleDbConnection m_objConn;
        /// <summary>
        /// OleDbTransction object instance
        /// </summary>
        private OleDbTransaction m_objTran;
        /// <summary>
        /// if has transction
        /// </summary>
        private bool m_blnInTran;

        /// <summary>
        /// Kept so OpenConn can build a fresh connection after Dispose has set m_objConn to null.
        /// </summary>
        string connStr = "";

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="strConn">connection string</param>
		public OLEDatabase(string strConn)
		{
			if (m_objConn == null)
			{
				// The connection is only created here, not opened; OpenConn opens it on first use.
				m_objConn = new OleDbConnection(strConn);
			}
		
            m_blnInTran = false;
            connStr = strConn;
		}
        #region 析构函数
		/// <summary>
		/// 析构函数Disposes of all the resources used(dispose and close the connection).
		/// </summary>
		public void Dispose()
		{			
			try
			{
				if ( m_objConn != null )
				{
					m_objConn.Close();
					m_objConn.Dispose();
					// With the field null, a later OpenConn rebuilds the connection from connStr
					// instead of touching the disposed object.
					m_objConn=null;
				}
			}
			catch(System.Exception ex)
			{
                throw ex;
			}
            finally
            {
                GC.SuppressFinalize(this);
            }
		}
		#endregion

		#region Fun

		/// <summary>
		/// CloseConn
		/// </summary>
		private void CloseConn()
		{
			try
			{
                // A transaction needs its connection kept open, so closing is skipped while one is
                // open. Commit and Rollback clear m_blnInTran before calling here, so their close
                // goes through.
                if (m_blnInTran)
                {
                    return;
                }
				if (m_objConn != null)
				{
					// Close without Dispose keeps the object reusable: OpenConn sees the Closed
					// state and reopens it.
					m_objConn.Close();
				}
			}
			catch(Exception ex)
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
				if (m_objConn==null)
				{
					// Reached only after Dispose. The new connection is opened at once, so the
					// state check below finds it Open and does nothing more.
					m_objConn = new OleDbConnection(connStr);
					m_objConn.Open();
				}
				
				// Covers the first call after construction and a connection closed by Commit,
				// Rollback or CloseConn. An already open connection is left alone, so repeated
				// helper calls reuse it.
				if (m_objConn.State == ConnectionState.Broken || 
					m_objConn.State == ConnectionState.Closed)
				{
					m_objConn.Open();
					// A reopened connection carries no transaction, so the flag is cleared and
					// later commands are not given the old m_objTran.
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
            // BeginTransaction needs an open connection, so OpenConn runs first.
            OpenConn();

            m_objTran = m_objConn.BeginTransaction();

            // From here each helper attaches m_objTran to its command, and CloseConn stops closing
            // the connection, until Commit or Rollback.
            m_blnInTran = true;
		}
		
		/// <summary>
		/// Commit
		/// </summary>
		public void Commit()
		{
            if (m_blnInTran)
            {
                // With no open transaction, Commit only closes the connection.
                m_objTran.Commit();

                // Cleared before CloseConn; otherwise CloseConn would return early and leave the
                // connection open.
                m_blnInTran = false;
            }

			CloseConn();
		}
		
		/// <summary>
		/// Rollback
		/// </summary>
		public void Rollback()
		{			
            if (m_blnInTran)
            {
                m_objTran.Rollback();

                // Same order as in Commit: the flag must be false before CloseConn for the close
                // to happen.
                m_blnInTran = false;
            }

			CloseConn();
		}
		#endregion
		#region ExecuteDataAdapter
		/// <summary>
		/// ExecuteDataAdapter
		/// </summary>
		/// <returns></returns>
        public IDataAdapter ExecuteDataAdapter(string strCommand)
		{

            // Builds an updatable adapter for strCommand without running it; the caller fills it
            // and later calls Update. OpenConn is not called here. Fill opens a closed connection
            // itself and closes it again.
            OleDbDataAdapter objDataAdapter = null;
            OleDbCommandBuilder objCB = null;
			try
			{
                objDataAdapter = new OleDbDataAdapter(strCommand, m_objConn);

                // Creating the builder registers it with the adapter, so Update can generate
                // INSERT, UPDATE and DELETE statements from the select text. UPDATE and DELETE are
                // generated only when the select returns a key column.
                objCB = new OleDbCommandBuilder(objDataAdapter);
                // Generated statements wrap names in brackets, so a column named Order Date
                // becomes [Order Date].
                objCB.QuotePrefix = "[";
                objCB.QuoteSuffix = "]";
                               
                // Only the select command exists yet; the commands the builder generates later
                // are given the transaction as each row is updated.
                if (m_blnInTran)
                {
                    // The handler stays attached for the adapter's lifetime but checks m_blnInTran
                    // on each row, so rows updated after Commit or Rollback run without a
                    // transaction.
                    objDataAdapter.RowUpdating += OnAdapterRowUpdating;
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
			// No command is disposed here because the caller still uses the adapter's commands.
			return objDataAdapter;
		}

		/// <summary>
		/// Puts the generated update command into the open transaction.
		/// </summary>
		private void OnAdapterRowUpdating(object sender, System.Data.Common.RowUpdatingEventArgs e)
		{
			// Runs before each row's generated command executes, which is the first point where
			// that command exists and can be bound to the transaction.
			if (m_blnInTran && e.Command != null)
			{
				e.Command.Transaction = m_objTran;
			}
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
			// The returned reader keeps using m_objConn, so the caller must close it before this
			// connection runs another command.
			OpenConn();
			
			OleDbCommand command = new OleDbCommand(strCommand, m_objConn);               
			try
			{
				if (m_blnInTran)
				{
					command.Transaction = m_objTran;
				}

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
        public IDataReader ExecuteReader(string strCommand, bool blnHaveBolb)
        {
            OpenConn();

            OleDbCommand command = new OleDbCommand(strCommand, m_objConn);
            try
            {
                if (m_blnInTran)
                {
                    command.Transaction = m_objTran;
                }

                // SequentialAccess streams each row's columns in order, so large binary or text
                // values are not buffered whole. The caller must then read the columns left to
                // right, each only once.
                if (blnHaveBolb)
                {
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
        /// Runs strProcName as a stored procedure, and the parameter directions decide what comes
        /// back. myParamArray must not be null, since its Length is read. An empty array takes the
        /// reader path.
        /// </summary>
        public object 	ExecuteProc(string strProcName, OleDbParameter[] myParamArray)
		{
			OpenConn();
			
			OleDbCommand command = new OleDbCommand(strProcName, m_objConn);     

			bool blnHavaOutput = false;
            try
			{
					
				if (m_blnInTran)
				{
					command.Transaction = m_objTran;
				}
			
				// The command text is then the procedure name alone; OleDb binds the parameters by
				// position, in the order they were added.
				command.CommandType = CommandType.StoredProcedure;

				for (int i = 0; i< myParamArray.Length;i++)
				{
					command.Parameters.Add(myParamArray[i]);
					// Any direction other than Input counts (Output, InputOutput or ReturnValue).
					// For the directions Input then Output, the flag turns on at the second
					// parameter and stays on.
					if (!blnHavaOutput && myParamArray[i].Direction != ParameterDirection.Input)
					{
						blnHavaOutput = true;
					} 
				} 

				if (blnHavaOutput)
				{
					command.ExecuteNonQuery();
					// The collection is returned so the caller can read the output and return
					// values, which are filled in once ExecuteNonQuery completes.
					return command.Parameters;
				}
				else
				{
					// With only input parameters, the procedure's rows come back as an open
					// reader, which keeps the connection busy until the caller closes it.
					return command.ExecuteReader();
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
			
			OleDbCommand command = new OleDbCommand(strCommand, m_objConn);
            // Created before try so the catch can dispose a partly filled DataSet before
            // rethrowing.
            DataSet ret = new DataSet();
			try
			{				
						
				if (m_blnInTran)
				{
					command.Transaction = m_objTran;
				}
				
				OleDbDataAdapter myDataAdapter = new OleDbDataAdapter(command);
                
				// Fill puts each result set in its own table (Table, Table1, ...). It leaves the
				// connection open, because the connection was open when Fill began.
				myDataAdapter.Fill(ret);
				command.Parameters.Clear();
                myDataAdapter.Dispose();
			
			}
			catch (Exception ex)
			{
				// On failure the caller gets the exception, never a partly filled DataSet.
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
			// Same steps as the single-argument overload, plus the parameters. Errors from Fill
			// propagate after finally disposes the command.
			OpenConn();
			OleDbCommand command = new OleDbCommand(strCommand, m_objConn);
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
				OleDbDataAdapter myDataAdapter = new OleDbDataAdapter(command);
				myDataAdapter.Fill(ret);
				// Detaches the caller's parameter objects from this command. A parameter can
				// belong to only one collection at a time, so this lets the same array be passed
				// to another command.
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
			OleDbCommand command = new OleDbCommand(strCommand, m_objConn);
			try
			{
						
				if (m_blnInTran)
				{
					command.Transaction = m_objTran;
				}
				// Returns the first column of the first row: null when there are no rows,
				// DBNull.Value when that value is a database null.
				return command.ExecuteScalar();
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

		#region ExecuteNonQuery
		
		/// <summary>
		/// Execute non-query command
		/// </summary>
		/// <param name="strSQL">Command</param>
		/// <returns>affected rows</returns>
		public int ExecuteNonQuery (string strSQL)
		{
			OpenConn();

            OleDbCommand command = new OleDbCommand(strSQL, m_objConn);      
			try
			{
								
				if (m_blnInTran)
				{
					command.Transaction = m_objTran;
				}
				
				// Returns the number of affected rows as reported by the provider.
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

            OleDbCommand command = new OleDbCommand(strSql, m_objConn);     
			try
			{
                // objObject must not be null, since GetType is called on it. The Type lands in the
                // constructor's value argument and is replaced on the next line, so the provider
                // infers the parameter type from objObject.
                OleDbParameter Par = new OleDbParameter(strParameterName, objObject.GetType());
                Par.Value = objObject;
                // OleDb text commands bind parameters by position to ? markers, so
                // strParameterName is not matched against the SQL text.
                command.Parameters.Add(Par);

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
        public int ExecuteNonQuery(string strSql, OleDbParameter[] myParamArray)
		{
			OpenConn();

            OleDbCommand command = new OleDbCommand(strSql, m_objConn);     
            try
            {
                if (m_blnInTran)
                {
                    command.Transaction = m_objTran;
                }

                // Added in array order, which must match the order of the ? markers in strSql.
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
            // Same as the OleDbParameter[] overload. Each element must be an OleDbParameter, or
            // the collection's Add throws.
            OpenConn();

            OleDbCommand command = new OleDbCommand(strSql, m_objConn);     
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
    }
}
