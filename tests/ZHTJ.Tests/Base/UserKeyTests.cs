using RALVAZA.Base.Utility;
using Xunit;

namespace ZHTJ.Tests.Base
{
    public class UserKeyTests
    {
        // 管理端按 等级 + 用户ID 生成登录名，按 等级/用户/角色/机构 生成序列号；注册端检查并解出角色与机构
        [Fact]
        public void KeyFromCreateKeySerialNumPassesCheckAndDecodes()
        {
            string serial = "3" + "15".PadLeft(6, '0');
            string key = UserKeyManage.CreateKeySerialNum("3", "15", "2", "4301");
            Assert.Equal(11, key.Length);
            Assert.True(UserKeyManage.CheckUserKey(serial, key));
            Assert.Equal("2", UserKeyManage.GetRoleID(key));
            Assert.Equal("4301", UserKeyManage.GetOrganID(key));
            Assert.Equal("15", UserKeyManage.GetUserID(serial));
        }

        [Fact]
        public void CheckUserKeyRefusesAChangedCharacterOrAnotherUser()
        {
            string serial = "3000015";
            string key = UserKeyManage.CreateKeySerialNum("3", "15", "2", "4301");
            for (int i = 0; i < key.Length; i++)
            {
                char other = key[i] == 'Y' ? 'W' : 'Y';
                Assert.False(UserKeyManage.CheckUserKey(serial, key.Substring(0, i) + other + key.Substring(i + 1)));
            }
            Assert.False(UserKeyManage.CheckUserKey("3000016", key));
            Assert.False(UserKeyManage.CheckUserKey("300015", key));
            Assert.False(UserKeyManage.CheckUserKey(serial, key.ToLower()));
        }
    }
}
