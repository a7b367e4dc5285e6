/*
 * Logs the seeded user 1100001 into a fresh seeded database through Utility.Login, then checks
 * three things. These are permissions per group, the navigation menu built from Sys_BizNavigation
 * rows, and object type entities read from their definition rows. A test that changes the seed
 * does so with Exec before logging in, so the login and menu see the changed rows.
 */
using System;
using System.Data;
using RALVAZA.Base;
using RALVAZA.Base.Constant;
using RALVAZA.Base.Navigation;
using RALVAZA.Base.Utility;
using Xunit;

namespace ZHTJ.Tests.Database
{
    /// <summary>种子用户的权限、导航菜单与对象类型(007 的登录 Utility.Login 之后)</summary>
    public class UserTests : IDisposable
    {
        const string LoginName = "1100001";
        readonly SeededDatabase seed = new SeededDatabase();
        public void Dispose() { seed.Dispose(); }

        /// <summary>
        /// The password goes to Login as its MD5 digest; the User starts with the InitPassWD field
        /// name and is filled through the ref argument, and ok and err carry the login outcome,
        /// which these tests do not assert.
        /// </summary>
        User Login(string password, out bool ok, out string err)
        {
            User user = new User(new[] { "InitPassWD" });
            using (var db = seed.Open())
                ok = Utility.Login(db, LoginName, Utility.MD5Encrypt(password), null, ref user, true, out err);
            return user;
        }

        [Fact]
        public void PermissionsFollowGrantsAndEachGroupsDefault()
        {
            // Adds a grant row for module 402 before login; the test then expects 402 to be
            // unusable while 401 stays usable.
            seed.Exec("insert into Sys_ObjPerm values (900, '402', 1, 2, 1, 1, 100001)");
            bool ok; string err;
            User user = Login("123456", out ok, out err);
            Assert.True(PermissionUtility.getModulePermission(user, "401", EPermissionType.USEABLE));
            Assert.False(PermissionUtility.getModulePermission(user, "402", EPermissionType.USEABLE));
            // Object 999 has no grant row, so these four checks show each group's default: false
            // for BIZNAV, true for USEABLE but false for VISIBLE on BS forms, and true for DELETE
            // in group -1.
            Assert.False(PermissionUtility.getPermission(user, "999", EPermissionGroup.BIZNAV, EPermissionType.USEABLE));
            Assert.True(PermissionUtility.getBSFormPermission(user, "999", EPermissionType.USEABLE));
            Assert.False(PermissionUtility.getBSFormPermission(user, "999", EPermissionType.VISIBLE));
            Assert.True(PermissionUtility.getPermission(user, "999", "-1", EPermissionType.DELETE));
        }

        [Fact]
        public void NavigationRowsBuildTheMenuTheUserMayUse()
        {
            // Sets Implement on navigation row 203 before the table is read, so the menu is built
            // from the changed row.
            seed.Exec("update Sys_BizNavigation set Implement = 1 where BizNavID = 203");
            bool ok; string err;
            User user = Login("123456", out ok, out err);
            DataTable nav;
            using (var db = seed.Open())
                nav = NavUtility.getECABizNavigation(db, out err);
            // The first row's parent is -1, which marks a top-level entry in the tree the menu
            // builder walks.
            Assert.Equal(16, nav.Rows.Count);
            Assert.Equal(-1, nav.Rows[0]["PBizNavID"]);
            // From the expected output, {0} is the group's name and {2} its number in the two
            // group formats, while the link format gets the form class with a tempid query as {0};
            // menu items are limited to what this user may use.
            string menu = new OutLookBarNav("[{0}#{2}:{1}]", "({0}#{2}:{1})", "<a href='{0}'>{1}</a>").CreateMenuPanel(nav, user);
            Assert.StartsWith("[任务管理#1:", menu);
            Assert.Contains("(系统管理#4:", menu);
            Assert.Contains("<a href='RALVAZA.Windows.Module.SysManage.FormPermManage?tempid=", menu);
            Assert.DoesNotContain("数据交换库", menu);
        }

        [Fact]
        public void ObjectTypeEntityComesFromItsDefinitionRow()
        {
            string err;
            using (var db = seed.Open())
            {
                var t = ObjTypeManage.CreateObjTypeEntity(db, "1", out err);
                Assert.Equal("Sys_BizNavModuleClass", t.ClassTableName);
                Assert.Equal("BizNav_GUID", t.IDField);
                Assert.Equal("NavName", t.NameField);
                // Type 2 has no definition row, so the result is null with an empty err, not an
                // error message.
                Assert.Null(ObjTypeManage.CreateObjTypeEntity(db, "2", out err));
                Assert.Equal("", err);
            }
        }
    }
}
