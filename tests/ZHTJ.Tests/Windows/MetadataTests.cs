/*
 * Checks reading of business view metadata. The constructor seeds one table, one field, one view,
 * the view's table link and one view field. The tests read these back through BizViewManager and
 * OperationLogic, including the null and exception results for missing or unreadable keys.
 */
using System.Data;
using RALVAZA.Base.Entity.Business;
using RALVAZA.Windows.FormDesign.Controller;
using RALVAZA.Windows.Manager.Business;
using Xunit;

namespace ZHTJ.Tests.Windows
{
    public class MetadataTests : ScreenTest
    {
        public MetadataTests()
        {
            // The IDs tie the rows together: field 901 belongs to table 900, and view-table 91
            // links view 90 to table 900 under alias O. View field 92 exposes field 901 as
            // ORGANNAME, visible and required.
            Seed.Exec("insert into Sys_TableDef(TABLE_ID,TABLE_NAME,TABLE_DESC) values (900,'Sys_OrganClass','机构表')",
                "insert into Sys_TableFieldDef(FIELD_ID,TABLE_ID,FIELD_NAME,FIELD_TYPE) values (901,900,'ClassName','C')",
                "insert into Sys_BizViewDef(BizView_ID,BizView_NAME,SelectSQL,BizViewClassID,AliasName) values (90,'OrganView','select * from Sys_OrganClass',1,'O')",
                "insert into Sys_BizViewTableDef(BizTable_ID,VIEW_ID,TABLE_ID,BizView_AliasName,UPDATEROLE) values (91,90,900,'O',1)",
                "insert into Sys_BizViewFieldDef(BizField_ID,BizTable_ID,FIELD_ID,AliasName,ShowName,DataType,isBizKey,isLookup,isVisible,isRequired,SortNum) values (92,91,901,'ORGANNAME','机构名称','C',0,0,1,1,1)");
        }

        [Fact]
        public void BizViewManager_BuildsViewWithTablesAndFields()
        {
            string err;
            BizView view = (BizView)new BizViewManager().getEntityByKey(90, out err);
            // err comes back as the empty string on success.
            Assert.True(err == "", err);
            Assert.Equal("OrganView", view.BizViewName);
            BizViewTable table = Assert.IsType<BizViewTable>(Assert.Single(view.Record.Values));
            Assert.Equal("Sys_OrganClass", table.TableName);
            // FieldNames holds the view field alias, FieldAttr is keyed by it, and the field's
            // Name and TableName come back upper-cased (ClassName becomes CLASSNAME).
            Assert.Equal(new object[] { "ORGANNAME" }, view.FieldNames.ToArray());
            BizViewField field = (BizViewField)view.FieldAttr["ORGANNAME"];
            Assert.Equal("CLASSNAME", field.Name);
            Assert.Equal("SYS_ORGANCLASS", field.TableName);
            Assert.Equal(1, field.IsRequired);
            // 不存在的视图返回 null；读不出的视图报业务异常，名称、原因与办法取自异常字典(Sys_ExceptionDic)
            Assert.Null(new BizViewManager().getEntityByKey(99, out err));
            var ex = Assert.Throws<RALVAZA.Base.Exceptions.ExBusiness>(() => new BizViewManager().getEntityByKey("x", out err));
            Assert.Equal("业务视图读取失败 业务视图定义不存在或无法读取 检查业务视图定义及数据库连接", ex.Name + " " + ex.Cause + " " + ex.Solution);
        }

        [Fact]
        public void OperationLogic_ReadsViewAndItsFields()
        {
            // Both helpers take the view ID as a string; the field details expose the view field's
            // ShowName as ATTR_SHOWNAME.
            Assert.Equal("OrganView", OperationLogic.GetBizViewInfo("90").Rows[0]["BizView_NAME"].ToString());
            string err;
            DataTable fields = OperationLogic.GetBizViewFieldDetails("90", out err);
            Assert.Equal("机构名称", fields.Rows[0]["ATTR_SHOWNAME"].ToString());
        }
    }
}
