/*
 * Encrypts and decrypts with RSA using a key pair held in memory, imports and exports that pair as
 * XML, builds RSA providers, SHA-256 hashes and PKCS#1 signature formatters from RSAParameters,
 * and does DES encryption through CryptoStream. RSAserver creates a 2048-bit pair when it is
 * constructed and keeps its parameters in _keys. Each Encrypt and Decrypt call builds a new
 * provider from _keys through EncryptUtility, so a key set through PublicKey or PrivateKey is used
 * from the next call on. Input longer than one RSA block is cut into chunks whose ciphertexts are
 * joined, and Decrypt cuts that output back into key-sized blocks. The DES methods keep no state
 * and take the algorithm instance as the key.
 */
using System;
using System.Security.Cryptography;
using System.IO;
using System.Collections.Generic;
using System.Xml;
using System.Runtime.Serialization.Formatters.Binary;



namespace RALVAZA.Base.Utility
{
    /// <summary>
    /// RSA公用钥文加密、私用钥文解密的服务器端类
    /// </summary>
    public class RSAserver
    {
        /// <summary>
        /// Full key parameters, private parts included; Encrypt, Decrypt and both key getters read
        /// them, and the property setters overwrite them.
        /// </summary>
        RSAParameters _keys;
        /// <summary>
        /// Provider that created the pair in the constructor; Encrypt and Decrypt build their own
        /// providers from _keys instead of using it.
        /// </summary>
        RSACryptoServiceProvider _rsa;
        /// <summary>
        /// 构造函数
        /// </summary>
        public RSAserver()
        {
            this._rsa = new RSACryptoServiceProvider(2048);
            // Passing true exports the private parameters as well, which Decrypt and PrivateKey
            // need.
            this._keys = this._rsa.ExportParameters(true);
        }
        /// <summary>
        /// 使用Public Key加密数据
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public byte[] Encrypt(byte[] data)
        {
            try
            {
                // Only the modulus and exponent are copied, so the provider built here holds the
                // public key alone.
                RSAParameters pk = new RSAParameters();
                pk.Exponent = this._keys.Exponent;
                pk.Modulus = this._keys.Modulus;
                RSACryptoServiceProvider rsa = EncryptUtility.CreateRSAEncryptProvider(pk);
                // For the generated 2048-bit key this is 256, the size of every ciphertext block;
                // reserving 42 bytes for padding leaves 214 plaintext bytes per chunk.
                int maxLength = rsa.KeySize / 8;
                //减去填充所需的字节数
                int dataLength = maxLength - 42;
                int dataTotalLength = data.Length;
                // Example: 500 bytes gives 500 / 214 = 2, so the loop runs for i = 0, 1, 2 and
                // encrypts 214, 214 and 72 bytes into three 256-byte blocks, 768 bytes in all.
                int iterations = dataTotalLength / dataLength;
                Queue<byte[]> qu = new Queue<byte[]>();
                // The loop runs iterations + 1 times so that the shorter trailing chunk is
                // included; when the length is an exact multiple of 214, the last pass has
                // bufferLength 0 and encrypts an empty block, which Decrypt turns back into an
                // empty piece.
                for (int i = 0; i <= iterations; i++)
                {
                    //数据块小于可加密大小时就取剩余的字符串的长度
                    int bufferLength = (dataTotalLength - dataLength * i) > dataLength ? dataLength : dataTotalLength - dataLength * i;
                    byte[] buf = new byte[bufferLength];
                    Buffer.BlockCopy(data, dataLength * i, buf, 0, buf.Length);
                    // Passing false selects PKCS#1 v1.5 padding, and Decrypt uses the same
                    // setting; a 214-byte chunk is within that padding's limit for a 256-byte key.
                    byte[] outStr = rsa.Encrypt(buf, false);
                    qu.Enqueue(outStr);
                }
                // Each pass allocates a new array and copies the bytes gathered so far and then
                // the next block into it, so the blocks keep their input order.
                byte[] result = new byte[0];
                //组合所有加密块
                while (qu.Count != 0)
                {
                    byte[] temp = qu.Dequeue();
                    int length = result.Length + temp.Length;
                    byte[] buf = new byte[length];
                    Buffer.BlockCopy(result, 0, buf, 0, result.Length);
                    Buffer.BlockCopy(temp, 0, buf, result.Length, temp.Length);
                    result = buf;
                }
                qu = null;
                return result;
            }
            catch (Exception ex)
            {
                // Any failure, including a null data argument, is thrown again as a plain
                // Exception that carries only the original message.
                Exception e = new Exception("Encrypt Fail,Reason:" + ex.Message);
                throw e;
            }
        }
        /// <summary>
        /// 使用Private Key解密数据
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public byte[] Decrypt(byte[] data)
        {
            try
            {
                // All private components are copied so that the provider built from them can
                // decrypt.
                RSAParameters pk = new RSAParameters();
                pk.Exponent = this._keys.Exponent;
                pk.Modulus = this._keys.Modulus;
                pk.D = this._keys.D;
                pk.DP = this._keys.DP;
                pk.DQ = this._keys.DQ;
                pk.P = this._keys.P;
                pk.Q = this._keys.Q;
                pk.InverseQ = this._keys.InverseQ;
                RSACryptoServiceProvider rsa = EncryptUtility.CreateRSADecryptProvider(pk);
                int maxLength = rsa.KeySize / 8;
                // No padding is subtracted here, because each ciphertext block is exactly the key
                // size in bytes: 256 for the generated key.
                int dataLength = maxLength;
                int dataTotalLength = data.Length;
                // Input is read in whole blocks only, so bytes past the last full block are never
                // decrypted; 768 bytes gives three blocks.
                int iterations = dataTotalLength / dataLength;
                Queue<byte[]> qu = new Queue<byte[]>();
                for (int i = 0; i < iterations; i++)
                {
                    byte[] buf = new byte[dataLength];
                    Buffer.BlockCopy(data, dataLength * i, buf, 0, buf.Length);
                    // A block that was not made by the matching public key with the same padding
                    // makes this call throw, and the catch below wraps that exception.
                    byte[] decryptedText = rsa.Decrypt(buf, false);
                    qu.Enqueue(decryptedText);
                }
                byte[] result = new byte[0];
                //组合所有加密块
                while (qu.Count != 0)
                {
                    // Joins the decrypted pieces in queue order by reallocating on each pass, the
                    // same way Encrypt joins its blocks.
                    byte[] temp = qu.Dequeue();
                    int length = result.Length + temp.Length;
                    byte[] buf = new byte[length];
                    Buffer.BlockCopy(result, 0, buf, 0, result.Length);
                    Buffer.BlockCopy(temp, 0, buf, result.Length, temp.Length);
                    result = buf;
                }
                qu = null;
                return result;
            }
            catch (Exception ex)
            {
                // Failures are thrown again with only the original message, as in Encrypt.
                Exception e = new Exception("Decrypt Fail,Reason:" + ex.Message);
                throw e;
            }
        }
        /// <summary>
        /// 加密对象
        /// </summary>
        /// <param name="SerializableObject">可以序列化的对象对象</param>
        /// <returns></returns>

        public byte[] Encrypt(object SerializableObject)
        {
            // The serializer's result is cast to byte[], so a result of any other type throws
            // InvalidCastException before any encryption happens.
            byte[] data = (byte[])Utility.SerializeObject(SerializableObject);
            return Encrypt(data);
        }
        /// <summary>
        /// 解密对象
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public object DecryptObject(byte[] data)
        {
            byte[] temp = Decrypt(data);
            // Reverses Encrypt(object): the data is decrypted to bytes, which are then handed to
            // the matching deserializer.
            return Utility.UnSerializeObject(temp);
        }
        /// <summary>
        /// Public Key
        /// </summary>
        public string PublicKey
        {
            get
            {
                // Writes a root element with Base64 Modulus and Exponent children, the same shape
                // that the setter and ReadChild parse.
                string pk = "<root><Modulus>" + Convert.ToBase64String(this._keys.Modulus) + "</Modulus>";
                pk += "<Exponent>" + Convert.ToBase64String(this._keys.Exponent) + "</Exponent></root>";
                return pk;
            }
            set
            {
                // Blank input clears only Modulus and Exponent. The private components in _keys
                // stay as they are, and they also stay unchanged when a new public key is loaded.
                if (value == null || value.Trim() == "")
                {
                    this._keys.Modulus = null;
                    this._keys.Exponent = null;
                }
                else
                {
                    XmlDocument doc = new XmlDocument();
                    // With no resolver set, external entities or DTD references in the supplied
                    // XML are not resolved.
                    doc.XmlResolver = null;
                    doc.LoadXml(value);
                    // If the XML has no root element, root is null and ReadChild then throws
                    // NullReferenceException.
                    XmlElement root = (XmlElement)doc.SelectSingleNode("root");
                    this._keys.Modulus = this.ReadChild(root, "Modulus");
                    this._keys.Exponent = this.ReadChild(root, "Exponent");
                }
            }
        }
        /// <summary>
        /// Private Key
        /// </summary>
        public string PrivateKey
        {
            get
            {
                // The output holds every private component; Convert.ToBase64String throws
                // ArgumentNullException if any of them is null, for example after PublicKey has
                // been cleared.
                System.Text.StringBuilder strRet = new System.Text.StringBuilder();
                strRet.Append("<root><Modulus>" + Convert.ToBase64String(this._keys.Modulus) + "</Modulus>");
                strRet.Append("<Exponent>" + Convert.ToBase64String(this._keys.Exponent) + "</Exponent>");
                strRet.Append("<D>" + Convert.ToBase64String(this._keys.D) + "</D>");
                strRet.Append("<DP>" + Convert.ToBase64String(this._keys.DP) + "</DP>");
                strRet.Append("<P>" + Convert.ToBase64String(this._keys.P) + "</P>");
                strRet.Append("<Q>" + Convert.ToBase64String(this._keys.Q) + "</Q>");
                strRet.Append("<DQ>" + Convert.ToBase64String(this._keys.DQ) + "</DQ>");
                strRet.Append("<InverseQ>" + Convert.ToBase64String(this._keys.InverseQ) + "</InverseQ></root>");
                return strRet.ToString();
            }
            set
            {
                //写
                if (value == null || value.Trim() == "") return;
                // Blank input has already returned before this point and left every current
                // parameter in place; otherwise all eight children must be present, or ReadChild
                // throws.
                XmlDocument doc = new XmlDocument();
                doc.XmlResolver = null;
                doc.LoadXml(value);
                XmlElement root = (XmlElement)doc.SelectSingleNode("root");
                this._keys.Modulus = this.ReadChild(root, "Modulus");
                this._keys.Exponent = this.ReadChild(root, "Exponent");
                this._keys.D = this.ReadChild(root, "D");
                this._keys.DP = this.ReadChild(root, "DP");
                this._keys.DQ = this.ReadChild(root, "DQ");
                this._keys.P = this.ReadChild(root, "P");
                this._keys.Q = this.ReadChild(root, "Q");
                this._keys.InverseQ = this.ReadChild(root, "InverseQ");
            }
        }

        /// <summary>
        /// 字符串转员字节数组
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public byte[] StrToByteArray(string str)
        {
            // Uses the GB2312 encoding; characters that it cannot represent are replaced, so they
            // do not come back through ByteArrayToStr.
            byte[] arr = System.Text.Encoding.GetEncoding("gb2312").GetBytes(str);
            return arr;
        }
        /// <summary>
        /// 字节数组转字符串
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        public string ByteArrayToStr(byte[] Data)
        {
            return System.Text.Encoding.GetEncoding("gb2312").GetString(Data);
        }
        private byte[] ReadChild(XmlElement parent, string name)
        {
            // A bare name in SelectSingleNode selects a direct child element of that name. If
            // there is none, child is null and reading InnerText throws; text that is not valid
            // Base64 throws FormatException.
            XmlElement child = (XmlElement)parent.SelectSingleNode(name);
            return Convert.FromBase64String(child.InnerText);
        }
    }
    /// <summary>
    /// 公钥/密钥hashinstance create class
    /// </summary>
    public class EncryptUtility
    {
        /// <summary>
        /// create private key rsa instance
        /// </summary>
        /// <returns></returns>
        public static RSACryptoServiceProvider CreateRSADecryptProvider(RSAParameters PrivateKey)
        {
            CspParameters cspParameters = new CspParameters();
            // The machine key store keeps the CSP key container at machine level rather than in
            // the current user's profile.
            cspParameters.Flags = CspProviderFlags.UseMachineKeyStore;
            RSACryptoServiceProvider rsaProvider = new RSACryptoServiceProvider(cspParameters);
            // Importing replaces the random key the provider starts with; when only the public
            // parameters are given, the provider can encrypt or verify but cannot decrypt.
            rsaProvider.ImportParameters(PrivateKey);
            return rsaProvider;
        }
        /// <summary>
        /// create public key rsa instance
        /// </summary>
        /// <param name="publicKey"></param>
        /// <returns></returns>
        public static RSACryptoServiceProvider CreateRSAEncryptProvider(RSAParameters publicKey)
        {
            CspParameters cspParameters = new CspParameters();
            cspParameters.Flags = CspProviderFlags.UseMachineKeyStore;
            RSACryptoServiceProvider rsaProvider = new RSACryptoServiceProvider(cspParameters);
            rsaProvider.ImportParameters(publicKey);
            return rsaProvider;
        }
        /// <summary>
        /// 获取hash
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public static byte[] GetHashData(byte[] data)
        {
            // SHA-256 is the same hash algorithm the signature formatters below are set to, so
            // these hashes can be signed or verified directly.
            HashAlgorithm ha = HashAlgorithm.Create("SHA256");
            return ha.ComputeHash(data);
        }
        /// <summary>
        /// 获得哈希
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public static byte[] GetHashData(Stream data)
        {
            HashAlgorithm ha = HashAlgorithm.Create("SHA256");
            return ha.ComputeHash(data);
        }

    }
    /// <summary>
    /// 公钥、私钥 hash 标识类
    /// </summary>
    public class SignatureUtility
    {
        /// <summary>
        /// 公钥签署
        /// </summary>
        /// <param name="publicKey"></param>
        /// <returns></returns>
        public static RSAPKCS1SignatureDeformatter CreateRSADeformatter(RSAParameters publicKey)
        {
            CspParameters cspParameters = new CspParameters();
            cspParameters.Flags = CspProviderFlags.UseMachineKeyStore;
            RSACryptoServiceProvider rsaProvider = new RSACryptoServiceProvider(cspParameters);
            rsaProvider.ImportParameters(publicKey);
            // Checks PKCS#1 signatures over a SHA-256 hash, such as one from GetHashData, using
            // only the public parameters.
            RSAPKCS1SignatureDeformatter deformatter = new RSAPKCS1SignatureDeformatter(rsaProvider);
            deformatter.SetHashAlgorithm("SHA256");
            return deformatter;
        }

        /// <summary>
        /// 私钥签署
        /// </summary>
        /// <param name="privateKey"></param>
        /// <returns></returns>
        public static RSAPKCS1SignatureFormatter CreateRSAFormatter(RSAParameters privateKey)
        {
            CspParameters cspParameters = new CspParameters();
            cspParameters.Flags = CspProviderFlags.UseMachineKeyStore;
            RSACryptoServiceProvider rsaProvider = new RSACryptoServiceProvider(cspParameters);
            rsaProvider.ImportParameters(privateKey);
            // Creating signatures needs the private parameters; the caller passes a SHA-256 hash
            // to CreateSignature.
            RSAPKCS1SignatureFormatter formatter = new RSAPKCS1SignatureFormatter(rsaProvider);
            formatter.SetHashAlgorithm("SHA256");
            return formatter;
        }
    }
    /// <summary>
    /// 对称DES加解密服务器类
    /// </summary>
    public class DESServer
    {
        /// <summary>
        /// 生成DES key
        /// </summary>
        /// <returns></returns>
        public static DESCryptoServiceProvider CreateDESKEY()
        {
            // A new provider comes with a randomly generated Key and IV; the same instance, or one
            // with the same Key and IV, must be passed to both Encrypt and Decrypt.
            return new DESCryptoServiceProvider();
        }
        /// <summary>
        /// 对称加密
        /// </summary>
        /// <param name="PlainText"></param>
        /// <param name="key"></param>
        /// <returns></returns>
        public static byte[] Encrypt(byte[] PlainText, SymmetricAlgorithm key)
        {
            MemoryStream itemp = null;
            CryptoStream iEncStream = null;
            byte[] data = new byte[0];
            // Any exception is caught and discarded, and the empty array set above is returned, so
            // callers get a zero-length result instead of an error.
            try
            {
                itemp = new MemoryStream();
                iEncStream = new CryptoStream(itemp, key.CreateEncryptor(), CryptoStreamMode.Write);
                iEncStream.Write(PlainText, 0, PlainText.Length);
                // FlushFinalBlock pads and writes the last block; without it before ToArray, the
                // final partial block would be missing from data.
                iEncStream.FlushFinalBlock();
                data = itemp.ToArray();
            }
            catch (Exception)
            {

            }
            finally
            {
                // The CryptoStream is closed first and then the memory stream beneath it.
                if (iEncStream != null) iEncStream.Close();
                if (itemp != null) itemp.Close();
            }
            return data;
        }
        /// <summary>
        /// 对称解密
        /// </summary>
        /// <param name="CypherText"></param>
        /// <param name="key"></param>
        /// <returns></returns>
        public static byte[] Decrypt(byte[] CypherText, SymmetricAlgorithm key)
        {
            MemoryStream itemp = null;
            CryptoStream decrStream = null;
            byte[] data = new byte[0];
            try
            {
                // The ciphertext array backs the input stream, and decryption pulls data through
                // it on each Read.
                itemp = new MemoryStream(CypherText);
                decrStream = new CryptoStream(itemp, key.CreateDecryptor(), CryptoStreamMode.Read);
                MemoryStream plain = new MemoryStream();
                byte[] buffer = new byte[1024];
                int count;
                // Reads 1024 bytes at a time until Read returns 0. A wrong key or bad padding
                // throws CryptographicException here, and unlike in Encrypt it reaches the caller
                // after finally closes both streams.
                while ((count = decrStream.Read(buffer, 0, buffer.Length)) > 0)
                    plain.Write(buffer, 0, count);
                data = plain.ToArray();
            }
            finally
            {
                if (decrStream != null) decrStream.Close();
                if (itemp != null) itemp.Close();
            }
            return data;
        }
    }
}
