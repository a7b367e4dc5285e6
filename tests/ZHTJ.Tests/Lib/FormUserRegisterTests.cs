using System.Linq;
using System.Windows.Forms;
using GALBERIX.ZHTJ.Lib;
using RALVAZA.Base.Utility;
using Xunit;
using ZHTJ.Tests.Client;
using ZHTJ.Tests.Database;

namespace ZHTJ.Tests.Lib
{
    /// <summary>用户注册(FormUserRegister)：序列号由 UserKeyManage.CreateKeySerialNum 生成</summary>
    [Collection("LoginUser")]
    public class FormUserRegisterTests : System.IDisposable
    {
        readonly SeededDatabase seed = new SeededDatabase();
        public void Dispose() { seed.Dispose(); }

        static T Find<T>(Form form, string name) where T : Control
        {
            return (T)form.Controls.Find(name, true).First();
        }

        static void Fill(Form form, string serial, string key)
        {
            Find<TextBox>(form, "txtUserSerialNum").Text = serial;
            Find<TextBox>(form, "txtUserKey").Text = key;
            Find<Button>(form, "btnCheck").PerformClick();
        }

        [Fact]
        public void UserRegistersFromAGeneratedKey()
        {
            using (var db = seed.Open())
            using (var driver = new DialogDriver())
            using (var form = new FormUserRegister(db))
            {
                string key = UserKeyManage.CreateKeySerialNum(db, "100001");
                form.Show();
                Fill(form, "1100001", key);
                Assert.Contains("国土资源部", Find<RichTextBox>(form, "rtbInfo").Text);
                Assert.True(Find<Button>(form, "btnRegister").Enabled);
                Find<TextBox>(form, "txtPWD").Text = "654321";
                Find<TextBox>(form, "txtPWD2").Text = "654321";
                Find<Button>(form, "btnRegister").PerformClick();
                Assert.Contains("注册成功！", driver.Messages);
                Assert.True(form.IsRegister);
                Assert.Equal(Utility.MD5Encrypt("654321"), db.ExecuteScalar("select PassWD from Sys_UserDef where UserSerialNum = '1100001'"));
                Assert.Equal(key, db.ExecuteScalar("select KeySerialNum from Sys_UserDef where UserID = 100001"));
            }
        }

        [Fact]
        public void BadKeyIsRefused()
        {
            using (var db = seed.Open())
            using (var driver = new DialogDriver())
            using (var form = new FormUserRegister(db))
            {
                string key = UserKeyManage.CreateKeySerialNum(db, "100001");
                form.Show();
                Fill(form, "1100001", (key[0] == 'Y' ? "W" : "Y") + key.Substring(1));
                Assert.Contains("不合法的用户名或序列号！", driver.Messages);
                Assert.False(Find<Button>(form, "btnRegister").Enabled);
                Assert.False(form.IsRegister);
            }
        }
    }
}
