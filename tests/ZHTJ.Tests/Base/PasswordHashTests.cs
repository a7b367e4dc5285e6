using System;
using System.Security.Cryptography;
using System.Text;
using Xunit;

namespace ZHTJ.Tests.Base
{
    public class PasswordHashTests
    {
        [Fact]
        public void MD5EncryptIsBase64OfTheMd5OfTheDefaultEncodingBytes()
        {
            string expected = Convert.ToBase64String(MD5.Create().ComputeHash(Encoding.Default.GetBytes("111111")));
            Assert.Equal(expected, RALVAZA.Base.Utility.Utility.MD5Encrypt("111111"));
            Assert.NotEqual(expected, RALVAZA.Base.Utility.Utility.MD5Encrypt("111112"));
        }
    }
}
