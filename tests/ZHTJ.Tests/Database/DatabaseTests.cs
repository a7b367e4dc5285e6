/*
 * Exercises Database on its own. It checks which provider it picks from the connection string,
 * paged reads into a table named ECATable, and transaction commit versus rollback. The first two
 * tests use a fresh seeded Jet file created for each test instance and deleted in Dispose. The
 * third gives a SQL Server string aimed at a closed port, so only provider selection and the
 * connection failure are checked.
 */
using System;
using System.Data;
using RALVAZA.Base.DataAccess;
using Xunit;

namespace ZHTJ.Tests.Database
{
    /// <summary>007 Database 自己的规则：按连接串选 OLE DB 或 SqlClient，分页读入 ECATable，事务的提交与回滚</summary>
    public class DatabaseTests : IDisposable
    {
        readonly SeededDatabase seed = new SeededDatabase();
        public void Dispose() { seed.Dispose(); }

        [Fact]
        public void DatasetPagingFillsEcaTableFromTheStartRow()
        {
            using (var db = seed.Open())
            {
                // Start row 2 with a count of 3 asks for a three-row window of the ordered IDs;
                // the asserts check its size and its first and last values.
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
                // On the same connection the uncommitted second insert is already visible, so the
                // count reads 4 before the rollback.
                Assert.Equal(4, db.ExecuteScalar("select count(*) from tbTaskSendTypeDic"));
                db.Rollback();
            }
            // A new connection sees only the committed insert, so after the rollback the count is
            // 3.
            using (var db = seed.Open())
                Assert.Equal(3, db.ExecuteScalar("select count(*) from tbTaskSendTypeDic"));
        }

        [Fact]
        public void SqlWithoutProviderGoesToSqlClientWhichHasNoServerHere()
        {
            // The string has no Provider= key, which routes it to SqlClient; port 1 and a
            // one-second timeout keep the failed connect short.
            using (var db = new RALVAZA.Base.DataAccess.Database("Data Source=127.0.0.1,1;Initial Catalog=zhtj;User ID=u;Password=p;Connect Timeout=1"))
            {
                Assert.True(db.lnIsSqlClient);
                Assert.Equal(1, db.DataBaseType);
                Assert.ThrowsAny<Exception>(() => db.ExecuteScalar("select 1"));
            }
        }
    }
}
