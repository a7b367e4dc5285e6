using System;
using System.Collections;
using System.Data;
using RALVAZA.Base;
using RALVAZA.Base.Constant;
using RALVAZA.Base.Navigation;
using RALVAZA.Base.Utility;
using Xunit;

namespace ZHTJ.Tests.Database
{
    /// <summary>种子用户的登录、权限、导航菜单与对象类型</summary>
    public class UserTests : IDisposable
    {
        const string LoginName = "1100001";
        readonly SeededDatabase seed = new SeededDatabase();
        public void Dispose() { seed.Dispose(); }

        User Login(string password, out bool ok, out string err)
        {
            User user = new User(new[] { "InitPassWD" });
            using (var db = seed.Open())
                ok = Utility.Login(db, LoginName, Utility.MD5Encrypt(password), null, ref user, true, out err);
            return user;
        }

        [Fact]
        public void SeedUserLogsInWithRolesOrgansAndPermissions()
        {
            bool ok; string err;
            User user = Login("123456", out ok, out err);
            Assert.True(ok, err);
            Assert.Equal(100001, user.UserID);
            Assert.Equal("系统管理员", user.UserShowName);
            Assert.Equal("1", user.Roles);
            Assert.Equal("1", user.Organs);
            Assert.Equal(1, user.OrganID);
            Assert.Equal(Utility.MD5Encrypt("123456"), user.getAttributeValue("InitPassWD"));
            Assert.Equal(17, ((Hashtable)user.UserPermission[EPermissionGroup.BIZNAV.ToString()]).Count);
            // 同一个用户对象再次登录（如程序里唯一的登录用户），权限重新装载
            using (var db = seed.Open())
                Assert.True(Utility.Login(db, LoginName, Utility.MD5Encrypt("123456"), null, ref user, true, out err), err);
            Assert.Equal(17, ((Hashtable)user.UserPermission[EPermissionGroup.BIZNAV.ToString()]).Count);
        }

        [Fact]
        public void WrongPasswordAndUnknownUserAreRefusedWithTheirMessages()
        {
            bool ok; string err;
            Login("654321", out ok, out err);
            Assert.False(ok);
            Assert.Equal("用户名称或者密码输入有误。", err);
            User nobody = new User();
            using (var db = seed.Open())
                Assert.False(Utility.Login(db, "9999999", "x", null, ref nobody, true, out err));
            Assert.Equal("数据库中无此登录用户。", err);
        }

        [Fact]
        public void SeedKeySerialIsTheOneCreateKeySerialNumMakesAndChecksOut()
        {
            using (var db = seed.Open())
            {
                string key = (string)db.ExecuteScalar("select KeySerialNum from Sys_UserDef where UserID = 100001");
                Assert.Equal(UserKeyManage.CreateKeySerialNum(db, "100001"), key);
                Assert.Equal(UserKeyManage.GetStateLevel(db, "1") + "100001", LoginName);
                Assert.True(UserKeyManage.CheckUserKey(LoginName, key));
                Assert.False(UserKeyManage.CheckUserKey("1100002", key));
                Assert.Equal("国土资源部", UserKeyManage.GetOrganName(db, key));
            }
        }

        [Fact]
        public void PermissionsFollowGrantsAndEachGroupsDefault()
        {
            using (var db = seed.Open())
                db.ExecuteNonQuery("insert into Sys_ObjPerm values (900, '402', 1, 2, 1, 1, 100001)");
            bool ok; string err;
            User user = Login("123456", out ok, out err);
            Assert.True(PermissionUtility.getModulePermission(user, "401", EPermissionType.USEABLE));
            Assert.False(PermissionUtility.getModulePermission(user, "402", EPermissionType.USEABLE));
            Assert.False(PermissionUtility.getPermission(user, "999", EPermissionGroup.BIZNAV, EPermissionType.USEABLE));
            Assert.True(PermissionUtility.getBSFormPermission(user, "999", EPermissionType.USEABLE));
            Assert.False(PermissionUtility.getBSFormPermission(user, "999", EPermissionType.VISIBLE));
            Assert.True(PermissionUtility.getPermission(user, "999", "-1", EPermissionType.DELETE));
        }

        [Fact]
        public void NavigationRowsBuildTheMenuTheUserMayUse()
        {
            using (var db = seed.Open())
                db.ExecuteNonQuery("update Sys_BizNavigation set Implement = 1 where BizNavID = 203");
            bool ok; string err;
            User user = Login("123456", out ok, out err);
            DataTable nav;
            using (var db = seed.Open())
                nav = NavUtility.getECABizNavigation(db, out err);
            Assert.Equal(16, nav.Rows.Count);
            Assert.Equal(-1, nav.Rows[0]["PBizNavID"]);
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
                Assert.Null(ObjTypeManage.CreateObjTypeEntity(db, "2", out err));
                Assert.Equal("", err);
            }
        }
    }
}
