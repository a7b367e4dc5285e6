/*
 * Lets a user pick an external data source and reads its structure. GetDBInfo shows the connection
 * dialog and lists the source's tables through ADODB, and its connection string and data source
 * are the inputs GetFieldList expects. GetFieldList loads a chosen table over ODBC or OLE DB and
 * turns its columns into a field description table. ReSetDataRow maps each .NET column type to a
 * one-letter code, a Chinese type name, a length and a precision, and IfDictionary turns numeric
 * and date columns into character fields. Both public methods catch every exception and return
 * false with their out values cleared.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Odbc;
using System.Data.OleDb;
using Microsoft.Data.ConnectionUI;
using ADODB;

namespace GALBERIX.ZHTJ.Lib.Manager.DataSource
{
    public class DataSourceImport
    {
        public DataSourceImport()
        {
        }

        public static bool GetDBInfo(out string strConnctionString, out Microsoft.Data.ConnectionUI.DataSource objDataSource, out List<string> TableNameList)
        {
            try
            {
                strConnctionString = "";
                //配置数据源

                Microsoft.Data.ConnectionUI.DataConnectionDialog dcd = new Microsoft.Data.ConnectionUI.DataConnectionDialog();
                // The dialog offers SQL Server, ODBC and Access sources, and it opens with the
                // ODBC source and provider selected.
                dcd.DataSources.Add(Microsoft.Data.ConnectionUI.DataSource.SqlDataSource);
                dcd.DataSources.Add(Microsoft.Data.ConnectionUI.DataSource.OdbcDataSource);
                dcd.DataSources.Add(Microsoft.Data.ConnectionUI.DataSource.AccessDataSource);
                dcd.SelectedDataSource = Microsoft.Data.ConnectionUI.DataSource.OdbcDataSource;
                dcd.SelectedDataProvider = Microsoft.Data.ConnectionUI.DataProvider.OdbcDataProvider;
                Microsoft.Data.ConnectionUI.DataSource objSource = null;

                // If the dialog is cancelled, the connection string stays empty and objSource
                // stays null; the table listing below runs either way.
                if (Microsoft.Data.ConnectionUI.DataConnectionDialog.Show(dcd) == System.Windows.Forms.DialogResult.OK)
                {
                    strConnctionString = dcd.ConnectionString;
                    objSource = dcd.SelectedDataSource;
                    // A SQL Server string from the dialog carries no Provider keyword, so
                    // "Provider=SQLOLEDB;" is put in front, making ADO and OleDbConnection use
                    // that provider. For example, "Data Source=srv;Initial Catalog=db" becomes
                    // "Provider=SQLOLEDB;Data Source=srv;Initial Catalog=db".
                    if (objSource.Name.ToUpper() == "MICROSOFTSQLSERVER")
                    {
                        if (strConnctionString.ToUpper().IndexOf("PROVIDER") < 0)
                        {
                            strConnctionString = "Provider=SQLOLEDB;" + strConnctionString;
                        }
                    }
                }

                //打开连接获取表名

                ADODB.Connection conn = new ADODB.ConnectionClass();
                conn.Open(strConnctionString, string.Empty, string.Empty, 0);

                ADODB.Recordset rs;
                object o = new object();
                object myValue = new object();
                // OpenSchema is called through reflection with the restrictions catalog, schema,
                // table name and table type set to null, null, null and "TABLE", so only user
                // tables are listed, not views or system tables.
                myValue = conn.GetType().InvokeMember("OpenSchema", System.Reflection.BindingFlags.InvokeMethod, null, conn, new object[] {
            ADODB.SchemaEnum.adSchemaTables, new object[] { null, null, null, "TABLE" } });
                rs = (Recordset)myValue;

                TableNameList = new List<string>();
                while (!rs.EOF)
                {
                    // Field 2 of the table schema rowset is TABLE_NAME.
                    o = rs.Collect[2];
                    TableNameList.Add(o.ToString());
                    rs.MoveNext();
                }
                conn.Close();

                objDataSource = objSource;

                return true;
            }
            catch
            {
                strConnctionString = "";
                objDataSource = null;
                TableNameList = null;

                return false;
            }
        }


        public static bool GetFieldList(bool IfDictionary, string strTableName, string strConnectionString, Microsoft.Data.ConnectionUI.DataSource datasource, out DataSet dsField, out DataSet dsDicData)
        {
            try
            {
                dsDicData = new DataSet();

                // ODBC sources use OdbcConnection. Every other source, SQL Server and Access
                // included, uses OleDbConnection, which needs the Provider keyword GetDBInfo adds
                // for SQL Server.
                if (datasource == Microsoft.Data.ConnectionUI.DataSource.OdbcDataSource)
                {

                    OdbcConnection conn = new OdbcConnection(strConnectionString);

                    conn.Open();

                    // The whole table is loaded into dsDicData under the name "tablename". That
                    // data is returned as is, and its column schema drives the field list.
                    OdbcDataAdapter da = new OdbcDataAdapter("select * from   " + strTableName, conn);
                    da.Fill(dsDicData, "tablename");

                    conn.Close();
                }
                else
                {

                    OleDbConnection conn = new OleDbConnection(strConnectionString);

                    conn.Open();

                    OleDbDataAdapter da = new OleDbDataAdapter("select * from   " + strTableName, conn);
                    da.Fill(dsDicData, "tablename");

                    conn.Close();
                }

                dsField = new DataSet();
                // The column is declared as "prec", but rows write "Prec". This still works
                // because DataTable column lookup falls back to a case-insensitive match when
                // there is no exact one.
                DataTable temp = new DataTable();
                temp.Columns.Add("FieldName", typeof(string));
                temp.Columns.Add("FieldType", typeof(string));
                temp.Columns.Add("FieldTypeCName", typeof(string));
                temp.Columns.Add("FieldLen", typeof(int));
                temp.Columns.Add("prec", typeof(int));
                dsField.Tables.Add(temp);

                if (dsDicData.Tables[0].Columns.Count > 0)
                {
                    for (int i = 0; i < dsDicData.Tables[0].Columns.Count; i++)
                    {
                        DataRow dr = dsField.Tables[0].NewRow();

                        dr["FieldName"] = dsDicData.Tables[0].Columns[i].ColumnName.ToString();
                        dr["FieldType"] = dsDicData.Tables[0].Columns[i].DataType.ToString();
                        // After a plain Fill, columns usually report MaxLength -1, and
                        // ReSetDataRow maps a specific type only when the length is -1.
                        dr["FieldLen"] = dsDicData.Tables[0].Columns[i].MaxLength;
                        dr["Prec"] = "0";
                        ReSetDataRow(IfDictionary, ref dr);

                        dsField.Tables[0].Rows.Add(dr);
                    }
                }

                return true;
            }
            catch
            {
                dsField = null;
                dsDicData = null;
                return false;
            }
        }

        /// <summary>
        /// Rewrites one field row in place according to its .NET type name. For example,
        /// System.Double with IfDictionary false becomes "F", length 14, precision 4; with
        /// IfDictionary true it becomes "A", length 50, precision 0.
        /// </summary>
        private static void ReSetDataRow(bool IfDictionary, ref DataRow dr)
        {
            //代表指标
            if (dr["FieldType"].ToString().ToUpper() == "SYSTEM.DOUBLE" && dr["FieldLen"].ToString() == "-1")
            {
                // Double and Decimal get the same mapping: a floating field of 14 with 4 decimals,
                // or a 50-character field for a dictionary.
                dr["FieldLen"] = IfDictionary ? 50 : 14;
                dr["FieldTypeCName"] = IfDictionary ? "字符型" : "浮点型";
                dr["FieldType"] = IfDictionary ? "A" : "F";
                dr["Prec"] = IfDictionary ? "0" : "4";
            }

            //代表字符
            else if (dr["FieldType"].ToString().ToUpper() == "SYSTEM.STRING" && dr["FieldLen"].ToString() == "-1")
            {
                // Strings become 50-character "A" fields whatever IfDictionary is, and their
                // precision stays 0.
                dr["FieldLen"] = 50;
                dr["FieldTypeCName"] = "字符型";
                dr["FieldType"] = "A";
            }

            //代表指标
            else if (dr["FieldType"].ToString().ToUpper() == "SYSTEM.DECIMAL" && dr["FieldLen"].ToString() == "-1")
            {
                dr["FieldLen"] = IfDictionary ? 50 : 14;
                dr["FieldTypeCName"] = IfDictionary ? "字符型" : "浮点型";
                dr["FieldType"] = IfDictionary ? "A" : "F";
                dr["Prec"] = IfDictionary ? "0" : "4";
            }

            //代表日期
            else if (dr["FieldType"].ToString().ToUpper() == "SYSTEM.DATETIME" && dr["FieldLen"].ToString() == "-1")
            {
                // Dates become "D" with length 8, or a 50-character "A" field for a dictionary.
                dr["FieldLen"] = IfDictionary ? 50 : 8;
                dr["FieldTypeCName"] = IfDictionary ? "字符型" : "日期型";
                dr["FieldType"] = IfDictionary ? "A" : "D";
            }
            //代表整数
            else if (dr["FieldType"].ToString().ToUpper() == "SYSTEM.INT32" && dr["FieldLen"].ToString() == "-1")
            {
                // Int32 always maps to "I" with length 4, whatever IfDictionary is.
                dr["FieldLen"] = 4;
                dr["FieldTypeCName"] = "整型";
                dr["FieldType"] = "I";
            }
            else
            {
                // Any other type, or any column whose length is not -1, falls back to a
                // 50-character "A" field. An Int64 or Boolean column, for example, ends up as
                // text.
                dr["FieldLen"] = 50;
                dr["FieldTypeCName"] = "字符型";
                dr["FieldType"] = "A";
            }
        }
    }
}
