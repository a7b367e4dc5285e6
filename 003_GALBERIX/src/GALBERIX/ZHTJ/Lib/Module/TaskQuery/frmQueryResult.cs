/*
 * Runs a saved query and shows its result in a pivot grid, with editable user conditions laid out
 * above it. On load the form builds a QueryCtrl from the owner node's ID, fills it with view info
 * and fields, lays out the condition cells, sets pivot totals, adds a save-layout button and
 * restores any saved layout. Toolbar clicks are dispatched by button name to design, run, export
 * or delete. Running rebuilds the pivot fields from the returned table's columns, renames captions
 * from the personal config, binds the data and reapplies the saved layout. Saving and restoring
 * build the layout file path the same way, from query ID and name.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraPivotGrid;
using GALBERIX.ZHTJ.Lib.Controller.DataUpdate;
using GALBERIX.ZHTJ.Lib.Properties;
using RALVAZA.Base.DataAccess;
using RALVAZA.Base.Tools;
using RALVAZA.Lib.QueryDesigner;
using RALVAZA.Windows.DataAccess;
using RALVAZA.Windows.DataTree;
using RALVAZA.Windows.FormDesign.Controller;
using RALVAZA.Windows.Module;
using RALVAZA.Windows.SourceGridExt;
using SourceGrid;
using DataTable = System.Data.DataTable;
using System.Drawing;

namespace GALBERIX.ZHTJ.Lib.Module.TaskQuery
{
    public partial class frmQueryResult : AbstractDataWindow
    {
        /// <summary>
        /// Stays null until Load runs; ShowQryResult and the save handler check for null, but
        /// RestoreLayout, QueryDesign and delQuery use it directly.
        /// </summary>
        private QueryCtrl queryCtrl = null;

        public frmQueryResult()
        {
            InitializeComponent();
        }

        private void frmQueryResult_Load(object sender, EventArgs e)
        {
            // The order matters: Info.ViewID is only set by this Fill, and the next two calls read
            // it to load view info and field definitions.
            queryCtrl = new QueryCtrl(BizViewDB.Fill(WinConnectionPool.getInstance(), OwnerDataCtrl.info.ID));
            queryCtrl.FillBaseInfo(OperationLogic.GetBizViewInfo(queryCtrl.Info.ViewID));
            queryCtrl.FillFields(BizViewDB.GeBizField(WinConnectionPool.getInstance(), queryCtrl.Info.ViewID));
            // Built after the fields are filled, because the condition editors look up each
            // condition's field definition through qCtrl.
            InitUserCond(grdUserCond, queryCtrl);
            // Fields are built per run in ShowQryResult from the returned columns, so none are
            // kept from the designer.
            grdResult.Fields.Clear();
            grdResult.OptionsView.ShowRowTotals = true;
            grdResult.OptionsView.ShowColumnTotals = true;
            grdResult.OptionsView.ShowRowGrandTotals = true;
            grdResult.OptionsView.ShowColumnGrandTotals = true;

            // Grouping and sorting in the pivot then treat values that differ only in letter case
            // as equal.
            grdResult.OptionsData.CaseSensitive = false;
            //toolStrip的"保存布局"的功能按钮
            ToolStripButton btnSaveLayOut = new ToolStripButton("保存当前查询的布局");
            btnSaveLayOut.TextImageRelation = TextImageRelation.ImageAboveText;
            btnSaveLayOut.DisplayStyle = ToolStripItemDisplayStyle.ImageAndText;
            btnSaveLayOut.Image = Resources.Save;
            btnSaveLayOut.Click += new EventHandler(btnSaveLayOut_Click);
            AddButton2ToolStrip(btnSaveLayOut, 2);
            // At load the grid has no fields yet; the layout is restored again after ShowQryResult
            // adds them.
            RestoreLayout();
        }


        /// <summary>
        /// 保存布局
        /// </summary>
        private void btnSaveLayOut_Click(object sender, EventArgs e)
        {
            // An unnamed query has no layout file name, so nothing is saved.
            if (queryCtrl == null || queryCtrl.Info.QryName == "")
                return;
            // Must match the path in RestoreLayout; e.g. ID 12 and name "A" give
            // StartupPath\QueryLayout\12_A.xml.
            string path = LayoutPath + queryCtrl.Info.ID.ToString() + "_" + queryCtrl.Info.QryName + ".xml";
            try
            {
                // FullLayout writes all layout options, including each field's area and order.
                grdResult.SaveLayoutToXml(path, OptionsLayoutBase.FullLayout);
                MessageBox.Show("保存成功!");
            }
            catch (Exception exp)
            {
                // Write errors are shown with the exception source as the caption and are not
                // rethrown.
                XtraMessageBox.Show(exp.Message, exp.Source);
            }
        }

        /// <summary>
        /// 还原布局
        /// </summary>
        private void RestoreLayout()
        {
            // A missing file leaves the grid as it is, so a query run without a saved layout keeps
            // the default field placement.
            string path = LayoutPath + queryCtrl.Info.ID.ToString() + "_" + queryCtrl.Info.QryName + ".xml";
            if (File.Exists(path))
                grdResult.RestoreLayoutFromXml(path, OptionsLayoutBase.FullLayout);
        }


        /// <summary>
        /// 布局文件路径
        /// </summary>
        private string LayoutPath
        {
            get
            {
                // Creates the folder on every read where it is absent, so callers can write into
                // it without checking.
                string path = Application.StartupPath + @"\QueryLayout\";
                if (!Directory.Exists(path))
                    Directory.CreateDirectory(path);
                return path;
            }
        }

        /// <summary>
        /// 工具条的CLICK事件
        /// </summary>
        public override void OnFunControlClickEvent(object sender, EventArgs e)
        {
            // The base class handles the click first; names are lowered, so matching ignores case,
            // and names not listed here do nothing in this switch.
            base.OnFunControlClickEvent(sender, e);
            ToolStripButton btn = (ToolStripButton)sender;
            switch (btn.Name.ToLower())
            {
                case "designqry":
                    QueryDesign();
                    break;
                case "excquery":
                    ShowQryResult();
                    break;
                case "exportresult":
                    ExportExcel();
                    break;
                case "delquery":
                    delQuery();
                    break;
            }
        }
        /// <summary>
        /// 执行查询
        /// </summary>
        private void ShowQryResult()
        {
            if (queryCtrl != null)
            {
                Database db = null;
                try
                {
                    //把查询条件的焦点设为初始状态
                    if (!grdUserCond.Selection.ActivePosition.IsEmpty())
                        grdUserCond.Selection.Focus(new Position(0, 0), true);

                    db = WinConnectionPool.getInstance();

                    // The processor is chosen by the connection's database type and reads the
                    // query definition and current condition values from queryCtrl.
                    AbstractQueryProcessor qp = AbstractQueryProcessor.CreateInstance((DatabaseType)db.DataBaseType,
                                                                                      queryCtrl);
                    DataSet ds = qp.QryResultIM(db);

                    if (ds != null)
                    {
                        // UsedColumns get no pivot field at all; CombinationColumn entries are
                        // placed in the row area.
                        string[] UsedColumns = new[] {"TaskInfoID", "DeclareOrganID", "AcceptOrganID"};
                        string[] CombinationColumn = new[] {"行政区划", "省级行政", "市级行政", "县级行政"};

                        //是否启用台账设置
                        List<PersonalDef> currentConfig = FormMain.GetPersonalConfig();

                        grdResult.Fields.Clear();
                        int areaindex = 0;
                        // The field for this column is moved to the front of the list, so it is
                        // added first.
                        string firstSortColumn = CombinationColumn[0];

                        //字段的PIVOT布局排序
                        List<PivotGridField> fields = new List<PivotGridField>();
                        foreach (DataColumn column in ds.Tables[0].Columns)
                        {
                            if (Array.IndexOf(UsedColumns, column.ColumnName) >= 0)
                                continue;
                            PivotGridField pfield = new PivotGridField();
                            pfield.Name = "col" + column.ColumnName;
                            pfield.FieldName = column.ColumnName;
                            // Only kept columns advance the index; e.g. TaskInfoID, 行政区划, a
                            // decimal 金额 and a string 名称 give 行政区划 index 0 in rows, 金额 index 1 in
                            // data, 名称 index 2 hidden.
                            pfield.AreaIndex = areaindex++;

                            if (Array.IndexOf(CombinationColumn, column.ColumnName) >= 0)
                            {
                                pfield.Area = PivotArea.RowArea;
                            }
                            else
                            {
                                // Any other string column is hidden; every non-string column,
                                // dates included, goes to the data area to be summed.
                                if (column.DataType == typeof (string))
                                    pfield.Visible = false;
                                else
                                    pfield.Area = PivotArea.DataArea;
                            }

                            //台账设置取出来的字段名要跟数据返回的字段保持一致
                            if (currentConfig != null)
                            {
                                foreach (PersonalDef aPersonalConfig in currentConfig)
                                {
                                    // Every entry is checked in order, so when several match the
                                    // last one wins, and a later entry can rename a caption set by
                                    // an earlier one; the DataColumn's caption is changed too.
                                    bool nameEqual = column.Caption == aPersonalConfig.Caption_old;
                                    if (nameEqual)
                                        column.Caption = aPersonalConfig.Caption_new;
                                }
                            }

                            pfield.Caption = column.Caption;
                            // The compare ignores case.
                            if (String.Compare(pfield.FieldName, firstSortColumn, true) == 0)
                                fields.Insert(0, pfield);
                            else
                                fields.Add(pfield);
                        }
                        //按拖动条栏目的顺序来添加！!
                        foreach (PivotGridField pivotGridField in fields)
                        {
                            grdResult.Fields.Add(pivotGridField);
                        }

                        // Bound after all fields exist, so each field resolves to its column by
                        // FieldName.
                        grdResult.DataSource = ds.Tables[0].DefaultView;
                        //有默认的栏目不显示！！所以可以直接打开个性化设置的窗体
                        if (grdResult.Fields.GetVisibleFieldCount(PivotArea.DataArea)
                            + grdResult.Fields.GetVisibleFieldCount(PivotArea.RowArea)
                            + grdResult.Fields.GetVisibleFieldCount(PivotArea.FilterArea)
                            + grdResult.Fields.GetVisibleFieldCount(PivotArea.ColumnArea) < grdResult.Fields.Count)
                        {
                            grdResult.FieldsCustomization();
                        }
                        // Reapplied after the fields are rebuilt so the saved areas and order
                        // replace the defaults set above.
                        RestoreLayout();
                    }
                    else
                    {
                        MessageBox.Show("没有查询结果，请更新最新任务数据！");
                    }
                }
                catch (Exception exp)
                {
                    // Any failure in building or binding is logged and replaced by a general
                    // message; the finally block still disposes the connection.
                    ErrProcessor.WriteLog(exp, "任务查询", false);
                    MessageBox.Show("查询错误，更新服器中最新数据后再试！");
                }
                finally
                {
                    if (db != null) db.Dispose();
                }
            }
        }
        /// <summary>
        /// 查询设计
        /// </summary>
        private void QueryDesign()
        {
            // Opened as a maximized MDI child of this form's parent and handed this form's
            // queryCtrl and owner data control.
            frmQueryDesigner qdChild = new frmQueryDesigner();
            qdChild.WindowState = FormWindowState.Maximized;
            qdChild.MdiParent = MdiParent;
            qdChild.queryCtrl = queryCtrl;
            qdChild.OwnerDataCtrl = OwnerDataCtrl;
            qdChild.Show();
        }
        /// <summary>
        /// 删除查询
        /// </summary>
        private void delQuery()
        {
            // Only on Yes: the query is deleted, then its node is removed through the owner data
            // control.
            if (MessageBox.Show("是否确定删除此查询？", "提示", MessageBoxButtons.YesNo) == DialogResult.Yes)
            {
                queryCtrl.Del();
                OwnerDataCtrl.DelNode();
            }
        }
        /// <summary>
        /// 导出Excel
        /// </summary>
        private void ExportExcel()
        {
            using (SaveFileDialog sfd = new SaveFileDialog())
            {
                sfd.Filter = "Excel文件|*.xls";
                // Cancelling the dialog does nothing.
                if ((sfd.ShowDialog() == DialogResult.OK) && (sfd.FileNames.Length > 0))
                {
                    try
                    {
                        grdResult.ExportToXls(sfd.FileName);
                        // The file is opened only if the export actually wrote it; export errors
                        // are shown in a message box.
                        if (File.Exists(sfd.FileName))
                            DevAge.Shell.Utilities.OpenFile(sfd.FileNames[0]);

                    }
                    catch (Exception exp)
                    {
                        MessageBox.Show(exp.Message);
                    }
                }
            }
        }

        /// <summary>
        /// 初始化用户输入的条件
        /// </summary>
        private void InitUserCond(SourceGrid.Grid grd, QueryCtrl qCtrl)
        {
            //这里查询条件分列放置了，所以搞了个临时的变量！！
            List<QryCondInfo> tempconds = new List<QryCondInfo>();
            // Only conditions with a field, an operator and a join symbol, all non-blank after
            // trimming, get an editor.
            foreach (QryCondInfo cond in qCtrl.Info.UserConds)
            {
                if (!string.IsNullOrEmpty(cond.Field.Trim()) &&
                    !string.IsNullOrEmpty(cond.OPSymbol.Trim()) &&
                    !string.IsNullOrEmpty(cond.JoinSymbol.Trim()))
                {
                    tempconds.Add(cond);
                }
            }
            // Without conditions the panel is hidden and the docked result panel takes its space.
            if (tempconds.Count > 0)
            {
                pnlUserCond.Visible = true;
                grd.Selection.EnableMultiSelection = false;
                grd.Selection.FocusStyle = FocusStyle.RemoveFocusCellOnLeave;

                SourceGrid.Cells.Views.Cell viewDate = RALVAZA.Windows.SourceGridExt.CellBuilder.CaptionView;
                viewDate.BackColor = grd.BackColor;
                SourceGrid.Cells.Views.Cell viewObject = RALVAZA.Windows.SourceGridExt.CellBuilder.ContentView;
                // Two conditions share a pair of grid rows, so row pairs = ceil(n/2); e.g. 5
                // conditions give 3 pairs, a 6 by 4 grid.
                int rcount = tempconds.Count % 2 == 0 ? tempconds.Count / 2 : tempconds.Count / 2 + 1;
                grd.Redim(rcount * 2, 4);

                // Columns 0 and 2 hold labels, columns 1 and 3 the matching editors.
                int[] colwidth = { 150, 180, 150, 180 };

                for (int j = 0; j < colwidth.Length; j++)
                {
                    grd.Columns[j].Width = colwidth[j];
                }

                for (int i = 0; i < tempconds.Count; i++)
                {
                    // Even indexes go left, odd ones right; e.g. i = 3 gives pair 1, label at row
                    // 2 column 2 and editor at row 2 column 3.
                    int j = i % 2;
                    int r = i / 2;
                    QueryCondDesignerView dv = new QueryCondDesignerView(tempconds[i], qCtrl);
                    j = j * 2;

                    grd[r * 2, j] = CellBuilder.CreateLableCell(dv.EdtDisPlayName + ":");
                    grd[r * 2, j].View = viewDate;

                    // The second row of each pair gets an empty label cell in the label column,
                    // with the same view as the caption.
                    grd[r * 2 + 1, j] = CellBuilder.CreateLableCell("");
                    grd[r * 2 + 1, j].View = viewDate;

                    j++;

                    // Type "D" gets a date editor bound to EdtConditionD, dictionary fields a list
                    // of the dictionary values bound to EdtConditionLst, and the rest a text box
                    // bound to EdtCondition.
                    if (dv.EdtField.FieldType == "D")
                    {
                        grd[r * 2, j] = CellBuilder.CreateDateTimeCell(dv, "EdtConditionD", "yyyy年M月d日");
                    }
                    else if (dv.EdtField.IsDict)
                    {
                        grd[r * 2, j] = CellBuilder.Create(dv, "EdtConditionLst", dv.EdtField.DictList.Values);
                        grd[r * 2, j].View = viewObject;
                    }
                    else
                    {
                        grd[r * 2, j] = CellBuilder.CreateTextboxCell(dv, "EdtCondition");
                        grd[r * 2, j].View = viewObject;
                    }
                }
                // Sized to show every row; the panel adds 20 pixels for the group box frame.
                grd.Height = (grd.DefaultHeight*grd.RowsCount);
                pnlUserCond.Height = grd.Height + 20;
                grd.Selection.ResetSelection(true);
            }
            else
                pnlUserCond.Visible = false;
        }

        private void grdResult_DoubleClick(object sender, EventArgs e)
        {
        }

        private void gridControl1_DoubleClick(object sender, EventArgs e)
        {
        }
    }
}
