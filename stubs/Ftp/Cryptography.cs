// 替身：008 的 Ftp/ 与 Net/ 片段所用的厂商加密与互操作类型（MD5SHA1、HMAC、Ssl3Mac、Ssl3DeriveBytes、
// PseudoRandomDeriveBytes、ArcFourManaged、RSAManaged、SSPI 结构、Utils.RandomFill、EnhancedMemoryStream），只含调用者用到的成员；
// MD5、SHA1、HMAC、RSA 与随机数由框架完成。框架没有的 SSL3 MAC 与密钥导出、TLS PRF、RC4 只为编译而声明，报告不支持。
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.Cryptography;

namespace RALVAZA.Tools.Ftp.Security.Cryptography
{
    #region 散列与 MAC
    /// <summary>同时计算 MD5 与 SHA1，结果为两者相接（36 字节）</summary>
    public class MD5SHA1 : HashAlgorithm
    {
        private readonly HashAlgorithm _md5 = System.Security.Cryptography.MD5.Create();
        private readonly HashAlgorithm _sha1 = System.Security.Cryptography.SHA1.Create();
        public HashAlgorithm MD5 { get { return _md5; } }
        public HashAlgorithm SHA1 { get { return _sha1; } }
        public override void Initialize() { _md5.Initialize(); _sha1.Initialize(); }
        protected override void HashCore(byte[] array, int ibStart, int cbSize)
        {
            _md5.TransformBlock(array, ibStart, cbSize, null, 0);
            _sha1.TransformBlock(array, ibStart, cbSize, null, 0);
        }
        protected override byte[] HashFinal()
        {
            _md5.TransformFinalBlock(new byte[0], 0, 0);
            _sha1.TransformFinalBlock(new byte[0], 0, 0);
            byte[] hash = new byte[36];
            _md5.Hash.CopyTo(hash, 0);
            _sha1.Hash.CopyTo(hash, 16);
            return hash;
        }
    }

    /// <summary>HMAC，散列算法由类型给出（MD5 或 SHA1），交给框架的 HMACMD5/HMACSHA1</summary>
    public class HMAC : KeyedHashAlgorithm
    {
        private readonly KeyedHashAlgorithm _hmac;
        /// <summary>
        /// Any type not assignable to MD5 gets HMAC-SHA1, and that includes null.
        /// </summary>
        public HMAC(Type type) { _hmac = typeof(MD5).IsAssignableFrom(type) ? (KeyedHashAlgorithm)new HMACMD5() : new HMACSHA1(); HashSizeValue = _hmac.HashSize; }
        public HMAC(Type type, byte[] key) : this(type) { Key = key; }
        public override byte[] Key { get { return _hmac.Key; } set { _hmac.Key = value; } }
        public override void Initialize() { _hmac.Initialize(); }
        protected override void HashCore(byte[] array, int ibStart, int cbSize) { _hmac.TransformBlock(array, ibStart, cbSize, null, 0); }
        protected override byte[] HashFinal() { _hmac.TransformFinalBlock(new byte[0], 0, 0); return _hmac.Hash; }
    }

    public enum Ssl3MacType { Handshake, Record }

    /// <summary>SSL 3.0 的 MAC：只为编译而声明</summary>
    public class Ssl3Mac : KeyedHashAlgorithm
    {
        /// <summary>
        /// The constructor throws NotSupportedException, so no instance can exist and the members
        /// below can never run.
        /// </summary>
        public Ssl3Mac(string hashName, byte[] secret, Ssl3MacType type) { throw Absent.Algorithm("SSL 3.0 MAC"); }
        public byte[] CalculateHash(HashAlgorithm running) { throw Absent.Algorithm("SSL 3.0 MAC"); }
        public override void Initialize() { throw Absent.Algorithm("SSL 3.0 MAC"); }
        protected override void HashCore(byte[] array, int ibStart, int cbSize) { throw Absent.Algorithm("SSL 3.0 MAC"); }
        protected override byte[] HashFinal() { throw Absent.Algorithm("SSL 3.0 MAC"); }
    }

    /// <summary>SSL 3.0 的密钥导出：只为编译而声明</summary>
    public class Ssl3DeriveBytes : DeriveBytes
    {
        /// <summary>
        /// Construction already throws NotSupportedException, as with Ssl3Mac.
        /// </summary>
        public Ssl3DeriveBytes(byte[] secret, byte[] random) { throw Absent.Algorithm("SSL 3.0 key derivation"); }
        public override byte[] GetBytes(int cb) { throw Absent.Algorithm("SSL 3.0 key derivation"); }
        public override void Reset() { throw Absent.Algorithm("SSL 3.0 key derivation"); }
    }

    /// <summary>TLS 1.0/1.1 的 PRF：只为编译而声明</summary>
    public class PseudoRandomDeriveBytes : DeriveBytes
    {
        /// <summary>
        /// Construction already throws NotSupportedException, as with Ssl3Mac.
        /// </summary>
        public PseudoRandomDeriveBytes(byte[] secret, string label, byte[] seed) { throw Absent.Algorithm("TLS PRF"); }
        public void Clear() { throw Absent.Algorithm("TLS PRF"); }
        public override byte[] GetBytes(int cb) { throw Absent.Algorithm("TLS PRF"); }
        public override void Reset() { throw Absent.Algorithm("TLS PRF"); }
    }
    #endregion

    #region 对称与非对称算法
    /// <summary>RC4 流密码：只为编译而声明</summary>
    public class ArcFourManaged : SymmetricAlgorithm
    {
        /// <summary>
        /// Construction already throws NotSupportedException, as with Ssl3Mac.
        /// </summary>
        public ArcFourManaged() { throw Absent.Algorithm("RC4"); }
        public override ICryptoTransform CreateEncryptor(byte[] rgbKey, byte[] rgbIV) { throw Absent.Algorithm("RC4"); }
        public override ICryptoTransform CreateDecryptor(byte[] rgbKey, byte[] rgbIV) { throw Absent.Algorithm("RC4"); }
        public override void GenerateKey() { throw Absent.Algorithm("RC4"); }
        public override void GenerateIV() { throw Absent.Algorithm("RC4"); }
    }

    /// <summary>RSA（PKCS#1 v1.5 填充），由框架的 RSA 完成</summary>
    public class RSAManaged
    {
        /// <summary>
        /// Each instance holds its own key pair, generated by the framework, and exposes no way to
        /// load a key. Only data encrypted by the same instance can therefore be decrypted.
        /// </summary>
        private readonly RSACryptoServiceProvider _rsa = new RSACryptoServiceProvider();
        public byte[] Encrypt(byte[] data) { return _rsa.Encrypt(data, false); }
        public byte[] Decrypt(byte[] data) { return _rsa.Decrypt(data, false); }
    }

    internal static class Absent
    {
        public static NotSupportedException Algorithm(string name) { return new NotSupportedException(name + " is not part of this tree."); }
    }
    #endregion

    #region SSPI 互操作结构
    public enum CredentialUse { Outbound = 2 }

    [Flags]
    public enum ContextReq { CONNECTION = 0x800 }

    /// <summary>SEC_WINNT_AUTH_IDENTITY（Unicode）</summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct AuthIdentity
    {
        private string _user;
        private int _userLength;
        private string _domain;
        private int _domainLength;
        private string _password;
        private int _passwordLength;
        private int _flags;

        public AuthIdentity(string user, string password, string domain)
        {
            _user = user; _userLength = user == null ? 0 : user.Length;
            _domain = domain; _domainLength = domain == null ? 0 : domain.Length;
            _password = password; _passwordLength = password == null ? 0 : password.Length;
            _flags = 2; // SEC_WINNT_AUTH_IDENTITY_UNICODE
        }
    }

    /// <summary>SecBufferDesc：一个 SecBuffer</summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct SecBufferDesc
    {
        private int _version;
        private int _count;
        private IntPtr _buffers;
        public SecBufferDesc(IntPtr buffers) { _version = 0; _count = 1; _buffers = buffers; }
    }
    #endregion
}

namespace RALVAZA.Tools.Ftp.Helpers
{
    public static class Utils
    {
        /// <summary>以框架的密码学随机数填充数组的一段</summary>
        public static void RandomFill(byte[] buffer, int offset, int count)
        {
            using (RandomNumberGenerator rng = RandomNumberGenerator.Create()) rng.GetBytes(buffer, offset, count);
        }
    }
}

namespace RALVAZA.Tools.Ftp.IO
{
    /// <summary>可按位置取出和丢弃前部字节的内存流</summary>
    public class EnhancedMemoryStream : MemoryStream
    {
        public byte[] GetBytes(int offset, int count)
        {
            byte[] result = new byte[count];
            Array.Copy(GetBuffer(), offset, result, 0, count);
            return result;
        }

        public void RemoveFirst(int count)
        {
            byte[] rest = GetBytes(count, (int)Length - count);
            SetLength(0);
            Write(rest, 0, rest.Length);
        }

        public void Clear() { SetLength(0); }
    }
}
