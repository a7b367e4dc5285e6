/*
 * Runs Utility's primary-key generator and KeyCheckerUtility's hardware key checks against a
 * seeded database. The first key for a table is counted from the table itself. Later keys come
 * from its row in Sys_MaxKey, stored under upper-case names. DelMaxKey drops that row so counting
 * starts from the table again. The hardware check stores the first digest it sees for a user and
 * then accepts only that one.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.IO;
using System.Windows.Forms;
using RALVAZA.Base.DataAccess;
using RALVAZA.Base.Exceptions;
using RALVAZA.Base.Utility;
using Xunit;

namespace ZHTJ.Tests.Database
{
    /// <summary>主键生成与硬件 KEY（007 Utility）在种子库上</summary>
    public class UtilityTests : IDisposable
    {
        readonly SeededDatabase seed = new SeededDatabase();
        public void Dispose() { seed.Dispose(); }

        [Fact]
        public void AccessKeysCountOnFromTheTableThenFromSysMaxKey()
        {
            using (var db = seed.Open())
            {
                // The first call returns 100003 and records it in Sys_MaxKey; the second reads
                // that record and returns 100004.
                Assert.Equal("100003", Utility.getMaxPKVlaue(db, "Sys_UserDef", "UserID", 1));
                Assert.Equal("100004", Utility.getMaxPKVlaue(db, "Sys_UserDef", "UserID", 1));
                Assert.Equal(100004, db.ExecuteScalar("select MaxKey from Sys_MaxKey where TableName = 'SYS_USERDEF' and KeyName = 'USERID'"));
                // Another table keeps its own count; with 2 as the last argument its first key is
                // 200001.
                Assert.Equal("200001", Utility.GetAccessMaxKey(db, "tbTaskMsgDetailInfo", "TaskMsgDetailNum", 2));
                // Removing the Sys_UserDef record leaves only the tbTaskMsgDetailInfo one, so the
                // next Sys_UserDef key is counted from the table again and is 100003.
                Utility.DelMaxKey(db, "Sys_UserDef", 1);
                Assert.Equal(1, db.ExecuteScalar("select count(*) from Sys_MaxKey"));
                Assert.Equal("100003", Utility.getMaxPKVlaue(db, "Sys_UserDef", "UserID", 1));
                // An unknown table gives null instead of throwing.
                Assert.Null(Utility.GetAccessMaxKey(db, "NoSuchTable", "ID", 1));
            }
        }

        [Fact]
        public void HardwareDigestBindsOnFirstUseAndRefusesAnother()
        {
            using (var db = seed.Open())
            {
                // tbClientKey is not in the seed, so the test creates it; ST_ID ties each row to a
                // staff member found by login name.
                db.ExecuteNonQuery("create table tbClientKey (ST_ID INT, HardwareMemoryInfo TEXT, HardwareDigestNumber TEXT, SuperKeyDigestNum TEXT)");
                // OLE DB fills ? placeholders by position, so parameter order in the array must
                // match the SQL; the @names are only labels.
                db.ExecuteNonQuery("insert into Sys_StaffDef (ST_ID, ST_LoginName) values (?, ?)",
                    new IDataParameter[] { db.MakeInParam("@id", OleDbType.Integer, 4, 7), db.MakeInParam("@name", OleDbType.VarWChar, 50, "clerk") });
                db.ExecuteNonQuery("insert into tbClientKey (ST_ID, SuperKeyDigestNum) values (?, ?)",
                    new IDataParameter[] { db.MakeInParam("@id", OleDbType.Integer, 4, 7), db.MakeInParam("@super", OleDbType.VarWChar, 50, "S-1") });
                // The row has no hardware digest yet, so the first check stores D-1 and passes;
                // after that only D-1 matches for this user.
                Assert.True(KeyCheckerUtility.IsSecretKey(db, "D-1", "tbClientKey", "clerk"));
                Assert.Equal("D-1", db.ExecuteScalar("select HardwareDigestNumber from tbClientKey where ST_ID = 7"));
                Assert.False(KeyCheckerUtility.IsSecretKey(db, "D-2", "tbClientKey", "clerk"));
                Assert.True(KeyCheckerUtility.IsSecretKey(db, "D-1", "tbClientKey", "clerk"));
                // An unknown key table yields false rather than an exception.
                Assert.False(KeyCheckerUtility.IsSecretKey(db, "D-1", "NoSuchTable", "clerk"));
                Assert.True(KeyCheckerUtility.IsSuperKey(db, "S-1", "tbClientKey"));
                Assert.False(KeyCheckerUtility.IsSuperKey(db, "D-1", "tbClientKey"));
            }
        }
    }
}
