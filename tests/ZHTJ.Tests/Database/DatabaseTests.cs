using System;
using System.Data;
using System.Data.Common;
using System.Data.OleDb;
using RALVAZA.Base.DataAccess;
using Xunit;

namespace ZHTJ.Tests.Database
{
    /// <summary>007 Database 的 OLE DB 路径在种子库上的各项作业</summary>
    public class DatabaseTests : IDisposable
    {
        readonly SeededDatabase seed = new SeededDatabase();
        public void Dispose() { seed.Dispose(); }

        [Fact]
        public void AccessStringOpensTheJetPathAndQueriesTheSeed()
        {
            using (var db = seed.Open())
            {
                Assert.False(db.lnIsSqlClient);
                Assert.Equal(0, db.DataBaseType);
                DataTable organs = db.ExecuteDataset("select OrganClassID, ClassName from Sys_OrganClass order by ClassDeep").Tables[0];
                Assert.Equal(3, organs.Rows.Count);
                Assert.Equal("国土资源部", organs.Rows[0]["ClassName"]);
                Assert.IsType<int>(organs.Rows[0]["OrganClassID"]);
                Assert.Equal(3, db.ExecuteScalar("select ClassDeep from Sys_OrganClass where OrganClassID = 3"));
                Assert.Null(db.ExecuteScalar("select ClassDeep from Sys_OrganClass where OrganClassID = 99"));
            }
        }

        [Fact]
        public void NonQueryReaderAndParametersWorkOnOneConnection()
        {
            using (var db = seed.Open())
            {
                IDataParameter[] ps = { db.MakeInParam("@id", OleDbType.Integer, 4, 900), db.MakeInParam("@name", OleDbType.VarWChar, 50, "测试类") };
                Assert.Equal(1, db.ExecuteNonQuery("insert into tbTaskClass (TaskClassID, ClassName, ClassDeep) values (?, ?, 1)", ps));
                Assert.Equal(1, db.ExecuteNonQuery("update tbTaskClass set Class1ID = TaskClassID where ClassName = @name", "@name", "测试类"));
                using (IDataReader dr = db.ExecuteReader("select TaskClassID, Class1ID from tbTaskClass where TaskClassID = 900"))
                {
                    Assert.True(dr.Read());
                    Assert.Equal(900, dr.GetInt32(1));
                    Assert.False(dr.Read());
                }
                Assert.Equal(2, db.ExecuteScalar("select count(*) from tbTaskClass"));
            }
        }

        [Fact]
        public void DatasetPagingFillsEcaTableFromTheStartRow()
        {
            using (var db = seed.Open())
            {
                DataSet ds = db.ExecuteDataset("select BizNavID from Sys_BizNavigation order by BizNavID", 2, 3);
                DataTable t = ds.Tables["ECATable"];
                Assert.Equal(3, t.Rows.Count);
                Assert.Equal(3, t.Rows[0][0]);
                Assert.Equal(37, t.Rows[2][0]);
            }
        }

        [Fact]
        public void CommittedTransactionStaysAndRolledBackOneIsUndone()
        {
            using (var db = seed.Open())
            {
                db.BeginTran();
                db.ExecuteNonQuery("insert into tbTaskSendTypeDic values (3, '委托')");
                db.Commit();
                db.BeginTran();
                db.ExecuteNonQuery("insert into tbTaskSendTypeDic values (4, '撤销')");
                Assert.Equal(4, db.ExecuteScalar("select count(*) from tbTaskSendTypeDic"));
                db.Rollback();
            }
            using (var db = seed.Open())
                Assert.Equal(3, db.ExecuteScalar("select count(*) from tbTaskSendTypeDic"));
        }

        [Fact]
        public void DataAdapterUpdateWritesAddedAndChangedRowsLikeTheMessageImport()
        {
            using (var db = seed.Open())
            {
                var da = (DbDataAdapter)db.ExecuteDataAdapter("select * from tbTaskMsgDetailInfo where TaskMsgDetailNum = -1");
                var ds = new DataSet();
                da.Fill(ds);
                DataRow r = ds.Tables[0].NewRow();
                r["TaskMsgDetailNum"] = 100001;
                r["TaskMsgInfo"] = "请尽快上报";
                ds.Tables[0].Rows.Add(r);
                Assert.Equal(1, da.Update(ds));
                r["TaskMsgInfo"] = "今日上报";
                Assert.Equal(1, da.Update(ds));
                Assert.Equal("今日上报", db.ExecuteScalar("select TaskMsgInfo from tbTaskMsgDetailInfo where TaskMsgDetailNum = 100001"));
            }
        }

        [Fact]
        public void SqlWithoutProviderGoesToSqlClientWhichHasNoServerHere()
        {
            using (var db = new RALVAZA.Base.DataAccess.Database("Data Source=127.0.0.1,1;Initial Catalog=zhtj;User ID=u;Password=p;Connect Timeout=1"))
            {
                Assert.True(db.lnIsSqlClient);
                Assert.Equal(1, db.DataBaseType);
                Assert.ThrowsAny<Exception>(() => db.ExecuteScalar("select 1"));
            }
        }
    }
}
