/*
 * Reads a SQL Server table's column names from the system catalog and uses such a name list to
 * reshape a DataGridView. Every listed column is hidden first, and then only the chosen columns
 * are made visible with new header text. The ArrayList that GetColumns returns has the same shape
 * that both SetShowColumns overloads take as arColumns, and a null list makes either overload do
 * nothing.
 */
using System;
using System.Data;

using RALVAZA.Base;
using RALVAZA.Windows.DataTree;
using System.Collections;
using System.Windows.Forms;

namespace RALVAZA.Windows.Controller
{

    public class DataGridViewUtility
    {
        #region 获取数据表所有列名
        /// <summary>
        /// Column names come from syscolumns rows whose id equals OBJECT_ID of the given name.
        /// Single quotes in the name are doubled so it stays inside the string literal, and a null
        /// name is sent as an empty string. When no row comes back, as when no such table exists,
        /// ar is set to null rather than an empty list, so callers must check for null before using
        /// it.
        /// </summary>
        public static void GetColumns(RALVAZA.Base.DataAccess.Database db, string strTableName, out ArrayList ar)
        {
            ArrayList arcolumns = new ArrayList();
            string strSql = "SELECT  C.NAME AS FIELDNAME FROM SYSCOLUMNS  C  INNER JOIN SYSTYPES T ON  C.XUSERTYPE=T.XUSERTYPE WHERE C.ID = OBJECT_ID('" + (strTableName ?? "").Replace("'", "''") + "')";
            DataSet dtTable= db.ExecuteDataset(strSql);
            if (dtTable.Tables[0].Rows.Count> 0)
            {
                for(int i=0;i<dtTable.Tables[0].Rows.Count;i++){
                    arcolumns.Add(dtTable.Tables[0].Rows[i]["FIELDNAME"].ToString());
                }
                ar = arcolumns;
            }
            else
            {
                ar=null;
            }
        }
        #endregion


        #region 设置表格列隐藏（批量隐藏所有列,显列出指定列）

        /// <summary>
        /// Hiding runs before showing, so a column that appears in both lists ends up visible.
        /// Names not present in the grid are skipped in both passes. htShowColumns must not be null
        /// because its Count is read; its keys are column names and its values become the header
        /// text.
        /// </summary>
        public static void SetShowColumns(DataGridView dgv, ArrayList arColumns,Hashtable htShowColumns)
        {
            if (arColumns != null)
            {
                //隐藏所有列
                for (int i = 0; i < arColumns.Count; i++)
                {
                    if (dgv.Columns.Contains(arColumns[i].ToString())){dgv.Columns[arColumns[i].ToString()].Visible = false;}
                } 
                //逐条显示指定列，并且修改列标题
                if (htShowColumns.Count>0)
                {
                    System.Collections.IDictionaryEnumerator chash = htShowColumns.GetEnumerator(); 
                    while (chash.MoveNext())
                    {
                        if (dgv.Columns.Contains(chash.Key.ToString())) {dgv.Columns[chash.Key.ToString()].Visible = true;dgv.Columns[chash.Key.ToString()].HeaderText = chash.Value.ToString();}
                        
                    }
                }
            }
        }

        #endregion

        #region 设置表格列隐藏（批量隐藏所有列,仅显示一列）

        /// <summary>
        /// After every listed column is hidden, the one shown column fills the leftover width and
        /// its cells are centered. The header alignment is set on the grid's shared header style,
        /// so it centers every column header, not only this one.
        /// </summary>
        public static void SetShowColumns(DataGridView dgv, ArrayList arColumns,string strShowColumn,string strShwoColumnHeaderText)
        {
            if (arColumns != null)
            {
                //隐藏所有列
                for (int i = 0; i < arColumns.Count; i++)
                {
                    if (dgv.Columns.Contains(arColumns[i].ToString())) { dgv.Columns[arColumns[i].ToString()].Visible = false; }
                }
                //显示指定列，并且修改列标题
                if (dgv.Columns.Contains(strShowColumn))
                {
                    dgv.Columns[strShowColumn].Visible = true; dgv.Columns[strShowColumn].HeaderText = strShwoColumnHeaderText;
                    dgv.Columns[strShowColumn].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
                    dgv.Columns[strShowColumn].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
                    dgv.ColumnHeadersDefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
                }
            }
        }

        #endregion    

    }

}
