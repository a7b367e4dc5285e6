/*
 * Exercises the project's encryption helpers. In one test, two RSAserver instances swap public
 * keys and carry a multi-block byte payload and a serialized Hashtable in each direction. The
 * other tests check a DES round trip with a generated key and an RSA PKCS#1 signature over a hash
 * from EncryptUtility. Each test builds its own keys, so the tests share no state and can run in
 * any order.
 */
using System;
using System.Collections;
using System.Security.Cryptography;
using System.Text;
using RALVAZA.Base.Utility;
using Xunit;

namespace ZHTJ.Tests.Base
{
    public class CryptoTests
    {
        // 客户端与服务器各有一个 RSAserver：交换公钥（gb2312 字节），各用对方公钥加密，用自己的私钥解密
        [Fact]
        public void TwoRSAserversExchangeKeysAndPassChunkedBytesAndObjects()
        {
            RSAserver client = new RSAserver();
            // The public key leaves as bytes from StrToByteArray and comes back through
            // ByteArrayToStr, as it would after crossing the wire. clientPrivate is kept so that a
            // fresh instance can decrypt the reply later.
            byte[] clientPublic = client.StrToByteArray(client.PublicKey);
            string clientPrivate = client.PrivateKey;
            RSAserver server = new RSAserver();
            byte[] serverPublic = server.StrToByteArray(server.PublicKey);

            client.PublicKey = client.ByteArrayToStr(serverPublic);
            // 400 copies of a three-byte UTF-8 character give 1200 bytes. The bound 128 * 10
            // checks that the ciphertext is longer than ten 128-byte blocks, so the payload was
            // split across several RSA operations.
            byte[] package = Encoding.UTF8.GetBytes(new string('报', 400));
            byte[] sealedPackage = client.Encrypt(package);
            Assert.True(sealedPackage.Length > 128 * 10);
            Assert.Equal(package, server.Decrypt(sealedPackage));

            RSAserver reply = new RSAserver();
            reply.PublicKey = reply.ByteArrayToStr(clientPublic);
            Hashtable answer = new Hashtable();
            answer["任务"] = "2009年统计";
            answer["行数"] = 12;
            byte[] sealedAnswer = reply.Encrypt((object)answer);

            RSAserver clientAgain = new RSAserver();
            // A new instance that gets only the saved private key string decrypts the reply, so
            // decryption needs the key and no earlier state of the instance.
            clientAgain.PrivateKey = clientPrivate;
            Hashtable opened = (Hashtable)clientAgain.DecryptObject(sealedAnswer);
            Assert.Equal("2009年统计", opened["任务"]);
            Assert.Equal(12, opened["行数"]);
            // 别的私钥解不开：Mono 的 PKCS#1 解密不总是报错，但得不到原来的对象
            try { Assert.Null(server.DecryptObject(sealedAnswer)); }
            catch (Exception e) when (!(e is Xunit.Sdk.XunitException)) { }
        }

        [Fact]
        public void DESRoundTrips()
        {
            DESCryptoServiceProvider key = DESServer.CreateDESKEY();
            byte[] plain = Encoding.UTF8.GetBytes("统计数据");
            byte[] cipher = DESServer.Encrypt(plain, key);
            Assert.NotEqual(plain, cipher);
            Assert.Equal(plain, DESServer.Decrypt(cipher, key));
        }

        [Fact]
        public void SignatureMadeWithThePrivateKeyVerifiesOnlyForTheSignedHash()
        {
            RSACryptoServiceProvider keys = new RSACryptoServiceProvider();
            byte[] hash = EncryptUtility.GetHashData(Encoding.UTF8.GetBytes("上报数据"));
            Assert.Equal(32, hash.Length);   // SHA-256
            // Signing uses the exported parameters with the private part (true), and verifying
            // uses only the public part (false). Adding one character to the input changes the
            // hash, so the check on that hash returns false.
            byte[] signature = SignatureUtility.CreateRSAFormatter(keys.ExportParameters(true)).CreateSignature(hash);
            RSAPKCS1SignatureDeformatter check = SignatureUtility.CreateRSADeformatter(keys.ExportParameters(false));
            Assert.True(check.VerifySignature(hash, signature));
            Assert.False(check.VerifySignature(EncryptUtility.GetHashData(Encoding.UTF8.GetBytes("上报数据!")), signature));
        }
    }
}
