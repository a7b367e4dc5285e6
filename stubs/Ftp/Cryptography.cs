// 替身：008 的 Ftp/ 与 Net/ 片段所用的厂商加密与互操作类型（MD5SHA1、Ssl3Mac、Ssl3DeriveBytes、HMAC、
// ArcFourManaged、RSAManaged、SSPI 结构、Utils.RandomFill、EnhancedMemoryStream）；
// 计算由框架的 MD5/SHA1/RSA 完成，RC4 与 HMAC、SSL3 MAC 按其标准算法计算。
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
        public MD5SHA1() { HashSizeValue = 288; }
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

    /// <summary>HMAC（RFC 2104），散列算法由类型给出</summary>
    public class HMAC : KeyedHashAlgorithm
    {
        private readonly HashAlgorithm _hash;
        private bool _started;
        public HMAC(Type type) { _hash = (HashAlgorithm)Activator.CreateInstance(type); HashSizeValue = _hash.HashSize; KeyValue = new byte[0]; }
        public HMAC(Type type, byte[] key) : this(type) { Key = key; }
        internal static byte[] Pad(HashAlgorithm hash, byte[] key, byte value)
        {
            if (key.Length > 64) key = hash.ComputeHash(key);
            byte[] pad = new byte[64];
            for (int i = 0; i < 64; i++) pad[i] = (byte)((i < key.Length ? key[i] : 0) ^ value);
            return pad;
        }
        public override void Initialize() { _started = false; }
        protected override void HashCore(byte[] array, int ibStart, int cbSize)
        {
            if (!_started)
            {
                _hash.Initialize();
                byte[] ipad = Pad(_hash, KeyValue, 0x36);
                _hash.TransformBlock(ipad, 0, 64, null, 0);
                _started = true;
            }
            _hash.TransformBlock(array, ibStart, cbSize, null, 0);
        }
        protected override byte[] HashFinal()
        {
            HashCore(new byte[0], 0, 0);
            _hash.TransformFinalBlock(new byte[0], 0, 0);
            byte[] inner = _hash.Hash;
            byte[] opad = Pad(_hash, KeyValue, 0x5C);
            _hash.Initialize();
            _hash.TransformBlock(opad, 0, 64, null, 0);
            _hash.TransformFinalBlock(inner, 0, inner.Length);
            _started = false;
            return _hash.Hash;
        }
    }

    public enum Ssl3MacType { Handshake, Record }

    /// <summary>SSL 3.0 的 MAC：hash(secret + pad2 + hash(… + pad1))，记录 MAC 把 secret + pad1 放在数据前，握手 MAC 放在后</summary>
    public class Ssl3Mac : KeyedHashAlgorithm
    {
        private readonly string _name;
        private readonly Ssl3MacType _type;
        private readonly int _padSize;
        private HashAlgorithm _inner;

        public Ssl3Mac(string hashName, byte[] secret, Ssl3MacType type)
        {
            _name = hashName;
            _type = type;
            _padSize = hashName == "MD5" ? 48 : 40;
            KeyValue = (byte[])secret.Clone();
            HashSizeValue = hashName == "MD5" ? 128 : 160;
            Initialize();
        }

        private byte[] Pad(byte value)
        {
            byte[] pad = new byte[_padSize];
            for (int i = 0; i < pad.Length; i++) pad[i] = value;
            return pad;
        }

        private byte[] Outer(byte[] inner)
        {
            HashAlgorithm outer = HashAlgorithm.Create(_name);
            outer.TransformBlock(KeyValue, 0, KeyValue.Length, null, 0);
            outer.TransformBlock(Pad(0x5C), 0, _padSize, null, 0);
            outer.TransformFinalBlock(inner, 0, inner.Length);
            return outer.Hash;
        }

        /// <summary>结束一个已送入握手报文的散列，得到握手 MAC</summary>
        public byte[] CalculateHash(HashAlgorithm running)
        {
            running.TransformBlock(KeyValue, 0, KeyValue.Length, null, 0);
            running.TransformFinalBlock(Pad(0x36), 0, _padSize);
            return Outer(running.Hash);
        }

        public override void Initialize()
        {
            _inner = HashAlgorithm.Create(_name);
            if (_type == Ssl3MacType.Record)
            {
                _inner.TransformBlock(KeyValue, 0, KeyValue.Length, null, 0);
                _inner.TransformBlock(Pad(0x36), 0, _padSize, null, 0);
            }
        }

        protected override void HashCore(byte[] array, int ibStart, int cbSize) { _inner.TransformBlock(array, ibStart, cbSize, null, 0); }

        protected override byte[] HashFinal()
        {
            if (_type == Ssl3MacType.Handshake) return CalculateHash(_inner);
            _inner.TransformFinalBlock(new byte[0], 0, 0);
            return Outer(_inner.Hash);
        }
    }

    /// <summary>SSL 3.0 的密钥导出：MD5(secret + SHA1("A" / "BB" / … + secret + random)) 依次相接</summary>
    public class Ssl3DeriveBytes : DeriveBytes
    {
        private readonly byte[] _secret;
        private readonly byte[] _random;
        private readonly MemoryStream _buffer = new MemoryStream();
        private int _round;

        public Ssl3DeriveBytes(byte[] secret, byte[] random) { _secret = (byte[])secret.Clone(); _random = random; }

        public override byte[] GetBytes(int cb)
        {
            while (_buffer.Length - _buffer.Position < cb)
            {
                _round++;
                byte[] prefix = new byte[_round];
                for (int i = 0; i < _round; i++) prefix[i] = (byte)('A' + _round - 1);
                SHA1 sha = SHA1.Create();
                sha.TransformBlock(prefix, 0, prefix.Length, null, 0);
                sha.TransformBlock(_secret, 0, _secret.Length, null, 0);
                sha.TransformFinalBlock(_random, 0, _random.Length);
                MD5 md5 = System.Security.Cryptography.MD5.Create();
                md5.TransformBlock(_secret, 0, _secret.Length, null, 0);
                md5.TransformFinalBlock(sha.Hash, 0, sha.Hash.Length);
                long position = _buffer.Position;
                _buffer.Seek(0, SeekOrigin.End);
                _buffer.Write(md5.Hash, 0, md5.Hash.Length);
                _buffer.Position = position;
            }
            byte[] result = new byte[cb];
            _buffer.Read(result, 0, cb);
            return result;
        }

        public override void Reset() { _buffer.SetLength(0); _round = 0; }
    }
    #endregion

    #region 对称与非对称算法
    /// <summary>RC4 流密码</summary>
    public class ArcFourManaged : SymmetricAlgorithm
    {
        public ArcFourManaged()
        {
            LegalKeySizesValue = new KeySizes[] { new KeySizes(40, 2048, 8) };
            LegalBlockSizesValue = new KeySizes[] { new KeySizes(8, 8, 0) };
            BlockSizeValue = 8;
            FeedbackSizeValue = 8;
            KeySizeValue = 128;
        }
        public override ICryptoTransform CreateEncryptor(byte[] rgbKey, byte[] rgbIV) { return new ArcFourTransform(rgbKey); }
        public override ICryptoTransform CreateDecryptor(byte[] rgbKey, byte[] rgbIV) { return new ArcFourTransform(rgbKey); }
        public override void GenerateKey() { KeyValue = new byte[KeySizeValue / 8]; Helpers.Utils.RandomFill(KeyValue, 0, KeyValue.Length); }
        public override void GenerateIV() { IVValue = new byte[0]; }

        private class ArcFourTransform : ICryptoTransform
        {
            private readonly byte[] _s = new byte[256];
            private int _i, _j;
            public ArcFourTransform(byte[] key)
            {
                for (int i = 0; i < 256; i++) _s[i] = (byte)i;
                for (int i = 0, j = 0; i < 256; i++)
                {
                    j = (j + _s[i] + key[i % key.Length]) & 0xFF;
                    byte t = _s[i]; _s[i] = _s[j]; _s[j] = t;
                }
            }
            public int InputBlockSize { get { return 1; } }
            public int OutputBlockSize { get { return 1; } }
            public bool CanTransformMultipleBlocks { get { return true; } }
            public bool CanReuseTransform { get { return false; } }
            public int TransformBlock(byte[] input, int inOffset, int count, byte[] output, int outOffset)
            {
                for (int n = 0; n < count; n++)
                {
                    _i = (_i + 1) & 0xFF;
                    _j = (_j + _s[_i]) & 0xFF;
                    byte t = _s[_i]; _s[_i] = _s[_j]; _s[_j] = t;
                    output[outOffset + n] = (byte)(input[inOffset + n] ^ _s[(_s[_i] + _s[_j]) & 0xFF]);
                }
                return count;
            }
            public byte[] TransformFinalBlock(byte[] input, int inOffset, int count)
            {
                byte[] output = new byte[count];
                TransformBlock(input, inOffset, count, output, 0);
                return output;
            }
            public void Dispose() { Array.Clear(_s, 0, 256); }
        }
    }

    /// <summary>RSA（PKCS#1 v1.5 填充），由框架的 RSA 完成</summary>
    public class RSAManaged
    {
        private readonly RSACryptoServiceProvider _rsa = new RSACryptoServiceProvider();
        public byte[] Encrypt(byte[] data) { return _rsa.Encrypt(data, false); }
        public byte[] Decrypt(byte[] data) { return _rsa.Decrypt(data, false); }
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
        private static readonly RandomNumberGenerator _rng = RandomNumberGenerator.Create();

        /// <summary>以密码学随机数填充数组的一段</summary>
        public static void RandomFill(byte[] buffer, int offset, int count)
        {
            byte[] random = new byte[count];
            lock (_rng) _rng.GetBytes(random);
            Array.Copy(random, 0, buffer, offset, count);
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
