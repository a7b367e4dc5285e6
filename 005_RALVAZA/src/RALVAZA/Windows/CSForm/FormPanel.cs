/*
 * Shows one record of a business view's main table in a panel and writes it back. The constructor
 * loads the view and picks its main table. BindControlVaule must be called after the child
 * controls exist: it queries the record, binds every control whose name matches a column, fills
 * the values and wires the formula relations. ReadFieldValues converts the control contents back
 * to typed values; GetTableFieldValue rekeys them for check rules, and SubmitBtn_Click updates the
 * record if one was found, or inserts a new one. m_Table, m_Record and m_FieldControls are shared
 * state set by binding and used by every later step.
 */
using System;
using System.Collections;
using System.Data;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using RALVAZA.Base.DataAccess;
using RALVAZA.Base.Entity.Business;
using RALVAZA.Windows.CSForm.Entity;
using RALVAZA.Windows.DataAccess;
using RALVAZA.Windows.Manager.Business;

namespace RALVAZA.Windows.CSForm
{
    /// <summary>
    /// 表单面板：显示业务视图主表中由条件选出的一条记录。面板中名字与主表字段同名的控件绑定该字段，
    /// 提交时按有无原记录更新或新增
    /// </summary>
    public class FormPanel : Panel
    {
        #region 成员
        /// <summary>
        /// 表单对应的业务视图
        /// </summary>
        public BizView bizView = null;
        /// <summary>
        /// The view table with the smallest BizTableID; it stays null if the view has no tables.
        /// </summary>
        private BizViewTable m_MainTable = null;
        private string m_FormXML = "";
        /// <summary>
        /// Used both to select the record and as the where clause of the update, so it must be a
        /// valid condition on the main table's columns.
        /// </summary>
        private string m_WhereExpress = "";
        /// <summary>
        /// Holds the columns and data from the last bind; it stays usable after the connection is
        /// disposed.
        /// </summary>
        private DataTable m_Table = null;
        /// <summary>
        /// Null when no row matched; SubmitBtn_Click then inserts instead of updating.
        /// </summary>
        private DataRow m_Record = null;
        /// <summary>
        /// Keyed by the upper-case column name, so every lookup must upper-case the field name
        /// first.
        /// </summary>
        private Hashtable m_FieldControls = new Hashtable();
        /// <summary>
        /// Keyed exactly as SetFieldValue received the name; on submit these values override the
        /// ones read from the form.
        /// </summary>
        private Hashtable m_SetValues = new Hashtable();
        private ArrayList m_AutoExpressions = new ArrayList();
        /// <summary>
        /// Reset at the start of every submit, and set only after the SQL ran without an exception.
        /// </summary>
        private bool m_SavedResult = false;
        #endregion

        /// <param name="BizViewID">业务视图编号</param>
        /// <param name="FormXML">表单设计 XML</param>
        /// <param name="WhereExpress">选出记录的条件(主表字段)</param>
        public FormPanel(string BizViewID, string FormXML, string WhereExpress)
        {
            string strErrMsg;
            // int.Parse throws for a non-numeric id before any lookup is made.
            bizView = new BizViewManager().getEntityByKey(int.Parse(BizViewID), out strErrMsg) as BizView;
            if (bizView == null)
                throw new Exception("业务视图" + BizViewID + "读取失败：" + strErrMsg);
            // For example, tables with BizTableID 3, 1 and 2 give the table with id 1 as the main
            // table.
            foreach (BizViewTable table in bizView.Record.Values)
            {
                if (m_MainTable == null || table.BizTableID < m_MainTable.BizTableID)
                    m_MainTable = table;
            }
            m_FormXML = FormXML;
            m_WhereExpress = WhereExpress;
            AutoScroll = true;
        }

        #region 属性
        /// <summary>
        /// 最近一次提交是否保存成功
        /// </summary>
        public bool SavedResult
        {
            get { return m_SavedResult; }
        }
        #endregion

        #region 绑定
        /// <summary>
        /// 绑定控件与字段，显示记录的值(没有记录时显示字段默认值)，挂上自动计算关系
        /// </summary>
        public void BindControlVaule(ArrayList autoExpressions)
        {
            // The connection is disposed in the finally block even when the query throws; the
            // DataTable it returned keeps its rows afterwards.
            Database db = WinConnectionPool.getInstance();
            try
            {
                m_Table = db.ExecuteDataset("select * from " + m_MainTable.TableName + " where " + m_WhereExpress).Tables[0];
            }
            finally
            {
                db.Dispose();
            }
            // Only the first matching row is shown and edited.
            m_Record = m_Table.Rows.Count > 0 ? m_Table.Rows[0] : null;
            // Cleared so that a repeated bind does not keep controls from an earlier bind.
            m_FieldControls.Clear();
            // Walks the whole control tree from this panel down.
            BindControls(this);
            foreach (FieldControl fc in m_FieldControls.Values)
            {
                object value = null;
                // With a record, the column value is used and may be DBNull; without one, the
                // view's default value is used, and with no default the control is cleared.
                if (m_Record != null)
                    value = m_Record[fc.BindField];
                else
                {
                    BizViewField field = FindField(fc.BindField);
                    if (field != null && !string.IsNullOrEmpty(field.DefaultValue))
                        value = field.DefaultValue;
                }
                SetControlValue(fc.BindControl, value);
            }
            // A null argument is treated as having no relations.
            m_AutoExpressions = autoExpressions ?? new ArrayList();
            foreach (AutoCalExpression ac in m_AutoExpressions)
            {
                // A relation whose result field has no bound control on this panel is skipped
                // entirely.
                FieldControl result = m_FieldControls[ac.ResultFieldControl.BindField.ToUpper()] as FieldControl;
                if (result == null)
                    continue;
                // Points the relation at the panel's real control, so Calculate writes into what
                // the user sees.
                ac.ResultFieldControl.BindControl = result.BindControl;
                ac.ParamFieldControl = new ArrayList();
                foreach (FieldControl fc in m_FieldControls.Values)
                {
                    // Matches whole words, ignoring case, and never the result field itself. For
                    // example, field A is not found in "A1+A2", because the 1 after the A leaves
                    // no word boundary.
                    if (fc != result && Regex.IsMatch(ac.Expression, @"\b" + Regex.Escape(fc.BindField) + @"\b", RegexOptions.IgnoreCase))
                    {
                        ac.ParamFieldControl.Add(fc);
                        // In a C# foreach, ac is a new variable on every pass, so each handler
                        // recalculates its own relation whenever any parameter's text changes.
                        fc.BindControl.TextChanged += delegate { Calculate(ac); };
                    }
                }
            }
        }

        private void BindControls(Control parent)
        {
            foreach (Control ctrl in parent.Controls)
            {
                // DataColumnCollection.Contains ignores case. Labels and buttons are never bound,
                // even when their name matches a column.
                if (ctrl.Name != "" && m_Table.Columns.Contains(ctrl.Name) && !(ctrl is Label) && !(ctrl is Button))
                {
                    // The column's own spelling is used as the field name, not the control's.
                    string strField = m_Table.Columns[ctrl.Name].ColumnName;
                    FieldControl fc = new FieldControl(strField);
                    fc.BindControl = ctrl;
                    // A later control with the same name, in any case, replaces the earlier one.
                    m_FieldControls[strField.ToUpper()] = fc;
                }
                // Recursion covers children of every control, including bound ones and labels.
                BindControls(ctrl);
            }
        }

        /// <summary>
        /// Looks up the field's metadata by field name and main table name, ignoring case; it
        /// returns null when the view has no field metadata or no field matches.
        /// </summary>
        private BizViewField FindField(string strField)
        {
            if (bizView.FieldAttr == null)
                return null;
            foreach (BizViewField field in bizView.FieldAttr.Values)
            {
                if (string.Compare(field.Name, strField, true) == 0 && string.Compare(field.TableName, m_MainTable.TableName, true) == 0)
                    return field;
            }
            return null;
        }

        /// <summary>
        /// 按表达式算出结果字段(参数字段为空时按 0 算)
        /// </summary>
        private void Calculate(AutoCalExpression ac)
        {
            // Substitution works on a copy, so ac.Expression keeps its field names for the next
            // run.
            string strExpression = ac.Expression;
            foreach (FieldControl fc in ac.ParamFieldControl)
            {
                double d;
                // Empty or non-numeric text counts as 0, and numbers are written in invariant
                // culture so that the decimal point is always "." for Compute.
                string strValue = double.TryParse(fc.BindControl.Text, out d) ? d.ToString(System.Globalization.CultureInfo.InvariantCulture) : "0";
                // For example, "A+B" with A = "3" and B empty becomes "3+0", which evaluates to 3.
                strExpression = Regex.Replace(strExpression, @"\b" + Regex.Escape(fc.BindField) + @"\b", strValue, RegexOptions.IgnoreCase);
            }
            try
            {
                ac.ResultFieldControl.BindControl.Text = Convert.ToString(new DataTable().Compute(strExpression, ""));
            }
            catch (Exception)
            {
                // Any evaluation error leaves the result control empty instead of throwing out of
                // the TextChanged handler.
                ac.ResultFieldControl.BindControl.Text = "";
            }
        }

        private static void SetControlValue(Control ctrl, object value)
        {
            // A checkbox is checked only for "1" or "true" in any case; null and DBNull uncheck
            // it.
            if (ctrl is CheckBox)
                ((CheckBox)ctrl).Checked = value != null && value != DBNull.Value && (value.ToString() == "1" || value.ToString().ToLower() == "true");
            else if (ctrl is DateTimePicker)
            {
                // A date picker is left unchanged when the value is null, DBNull or not parseable
                // as a date.
                DateTime t;
                if (value != null && value != DBNull.Value && DateTime.TryParse(value.ToString(), out t))
                    ((DateTimePicker)ctrl).Value = t;
            }
            else
                ctrl.Text = value == null || value == DBNull.Value ? "" : value.ToString();
        }
        #endregion

        #region 取值与保存
        /// <summary>
        /// 取各绑定字段的值(按字段类型转换)，键为勾稽关系中的指标名 CUR.业务视图名.字段名(大写)；必填字段为空或值不合类型时提示并返回 null
        /// </summary>
        public Hashtable GetTableFieldValue()
        {
            // Null means a message was already shown and focus moved to the offending control.
            Hashtable values = ReadFieldValues();
            if (values == null)
                return null;
            Hashtable keyed = new Hashtable();
            foreach (DictionaryEntry de in values)
                keyed["CUR." + bizView.BizViewName.ToUpper() + "." + de.Key.ToString().ToUpper()] = de.Value;
            return keyed;
        }

        /// <summary>
        /// 读出表单上各绑定字段的值(键为字段名)，必填为空或格式不对时提示并返回 null
        /// </summary>
        private Hashtable ReadFieldValues()
        {
            Hashtable values = new Hashtable();
            foreach (FieldControl fc in m_FieldControls.Values)
            {
                Control ctrl = fc.BindControl;
                // A checkbox always yields "1" or "0" and a date picker a fixed-format date, so
                // only text controls can be empty.
                string strText = ctrl is CheckBox ? (((CheckBox)ctrl).Checked ? "1" : "0")
                    : ctrl is DateTimePicker ? ((DateTimePicker)ctrl).Value.ToString("yyyy-MM-dd HH:mm:ss") : ctrl.Text.Trim();
                BizViewField field = FindField(fc.BindField);
                string strShowName = field != null && !string.IsNullOrEmpty(field.ShowName) ? field.ShowName : fc.BindField;
                if (strText == "")
                {
                    // Only IsRequired == 1 makes an empty value an error; any other empty value is
                    // stored as DBNull.
                    if (field != null && field.IsRequired == 1)
                    {
                        MessageBox.Show(strShowName + "不能为空！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                        ctrl.Focus();
                        return null;
                    }
                    values[fc.BindField] = DBNull.Value;
                    continue;
                }
                // BindField holds the column's own spelling, so this lookup always finds the
                // column.
                Type type = m_Table.Columns[fc.BindField].DataType;
                try
                {
                    // String and object columns take the text as it is; other types go through
                    // Convert.ChangeType, so for example "abc" in an integer column throws and
                    // reaches the catch block below.
                    values[fc.BindField] = type == typeof(string) || type == typeof(object) ? strText : Convert.ChangeType(strText, type);
                }
                catch (Exception)
                {
                    MessageBox.Show(strShowName + "的值“" + strText + "”格式不正确！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    ctrl.Focus();
                    return null;
                }
            }
            return values;
        }

        /// <summary>
        /// 指定一个字段提交时的值(不在表单上的字段也可以)
        /// </summary>
        public void SetFieldValue(string strField, object value)
        {
            // Stored under the name as given and applied over the form values at the next submit;
            // the panel does not need a control for this field.
            m_SetValues[strField] = value;
            // If the field is bound on the panel, its control also shows the new value.
            FieldControl fc = m_FieldControls[strField.ToUpper()] as FieldControl;
            if (fc != null)
                SetControlValue(fc.BindControl, value);
        }

        /// <summary>
        /// 提交：有原记录时更新，没有时新增(主键 FieldPKID 未给值时取新编号)
        /// </summary>
        public void SubmitBtn_Click(object sender, EventArgs e)
        {
            m_SavedResult = false;
            Hashtable values = ReadFieldValues();
            if (values == null)
                return;
            // Forced values win over what the form holds, and they may add columns that no control
            // shows.
            foreach (DictionaryEntry de in m_SetValues)
                values[de.Key] = de.Value;
            Database db = WinConnectionPool.getInstance();
            try
            {
                string strSql;
                string strFields = "", strParams = "", strSets = "";
                // Only a new record in a table that has FieldPKID and no given value gets a key,
                // taken from getMaxPKVlaue for the main table and the current user's organ, and
                // parsed as an int.
                if (m_Record == null && m_Table.Columns.Contains("FieldPKID") && !values.ContainsKey("FieldPKID"))
                    values["FieldPKID"] = int.Parse(RALVAZA.Base.Utility.Utility.getMaxPKVlaue(db, m_MainTable.TableName, "FieldPKID", RALVAZA.Windows.Controller.LoginUser.CreateInstance().OrganID));
                // One pass builds the column list, the parameter list and the assignments, so all
                // three share one order; keys A and B give "A,B", "@A,@B" and "A=@A,B=@B".
                IDataParameter[] paras = new IDataParameter[values.Count];
                int i = 0;
                foreach (DictionaryEntry de in values)
                {
                    string strName = "@" + de.Key;
                    strFields += (i > 0 ? "," : "") + de.Key;
                    strParams += (i > 0 ? "," : "") + strName;
                    strSets += (i > 0 ? "," : "") + de.Key + "=" + strName;
                    // The parameter kind follows the connection type, and a null value is sent as
                    // DBNull.
                    paras[i] = Database.MakeInParam(db.lnIsSqlClient, strName, de.Value ?? DBNull.Value);
                    i++;
                }
                // The update reuses the condition that selected the record, so it writes to the
                // same rows that were read.
                if (m_Record != null)
                    strSql = "update " + m_MainTable.TableName + " set " + strSets + " where " + m_WhereExpress;
                else
                    strSql = "insert into " + m_MainTable.TableName + "(" + strFields + ") values(" + strParams + ")";
                db.ExecuteNonQuery(strSql, paras);
                m_SavedResult = true;
            }
            catch (Exception ex)
            {
                // On failure the error is shown and SavedResult stays false.
                MessageBox.Show("保存失败：" + ex.Message, "提示", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            finally
            {
                db.Dispose();
            }
        }
        #endregion
    }
}
