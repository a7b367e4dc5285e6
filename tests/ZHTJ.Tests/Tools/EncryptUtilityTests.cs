/*
 * Checks EncryptUtility's RSA and hash helpers against the framework's own providers. Data sealed
 * by the public-key provider opens with the private-key provider but not with the public one, and
 * the hashes equal SHA1 and Base64-encoded MD5 computed directly.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using RALVAZA.Tools.Encrypt;
using Xunit;

namespace ZHTJ.Tests.Tools
{
    public class EncryptUtilityTests
    {
        [Fact]
        public void EncryptProviderFromThePublicKeyPairsWithDecryptProviderFromThePrivateKey()
        {
            // A new key pair is made on each run; ExportParameters(false) exports only the public
            // part.
            RSACryptoServiceProvider keys = new RSACryptoServiceProvider();
            byte[] secret = Encoding.UTF8.GetBytes("会话密钥");
            byte[] sealedData = EncryptUtility.CreateRSAEncryptProvider(keys.ExportParameters(false)).Encrypt(secret, false);
            Assert.Equal(secret, EncryptUtility.CreateRSADecryptProvider(keys.ExportParameters(true)).Decrypt(sealedData, false));
            // Decryption needs the private key, so the public-only provider throws.
            Assert.ThrowsAny<CryptographicException>(() =>
                EncryptUtility.CreateRSAEncryptProvider(keys.ExportParameters(false)).Decrypt(sealedData, false));
        }

        [Fact]
        public void HashesAreSha1OfBytesOrStreamAndBase64Md5OfPassword()
        {
            byte[] data = Encoding.UTF8.GetBytes("数据包");
            byte[] sha1 = SHA1.Create().ComputeHash(data);
            Assert.Equal(sha1, EncryptUtility.GetHashData(data));
            Assert.Equal(sha1, EncryptUtility.GetHashData(new MemoryStream(data)));
            Assert.Equal(RALVAZA.Base.Utility.Utility.MD5Encrypt("111111"), EncryptUtility.MD5Encrypt("111111"));
            // MD5Encrypt hashes the bytes of the system default encoding, not UTF-8, and returns
            // the digest as Base64.
            Assert.Equal(Convert.ToBase64String(MD5.Create().ComputeHash(Encoding.Default.GetBytes("111111"))), EncryptUtility.MD5Encrypt("111111"));
        }
    }
}
