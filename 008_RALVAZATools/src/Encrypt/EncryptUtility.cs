/*
 * Wraps a given RSA key in a ready provider, hashes a byte array or a stream with SHA1, and turns
 * a string into a Base64 MD5 digest. The static methods keep no shared state, so they may be
 * called in any order.
 */
using System;
using System.Security.Cryptography;
using System.IO;
using System.Text;

namespace RALVAZA.Tools.Encrypt
{
    /// <summary>
    ///  Summary description for EncryptUtility.
    /// </summary>
    public class EncryptUtility
    {
        /// <summary>
        ///Create a RSA Encrypt Provider,for decryption
        /// </summary>
        /// <param name="PrivateKey"> Private Key</param>
        public static RSACryptoServiceProvider CreateRSADecryptProvider(RSAParameters PrivateKey)
        {
            // UseMachineKeyStore puts the provider's key container in the machine store rather
            // than the current user's profile; the imported parameters then replace the provider's
            // generated key.
            CspParameters csp = new CspParameters();
            csp.Flags = CspProviderFlags.UseMachineKeyStore;
            RSACryptoServiceProvider rsacsp = new RSACryptoServiceProvider(csp);

            // Decryption needs the private parts of the key; if PrivateKey holds only modulus and
            // exponent, the import succeeds but a later Decrypt call fails.
            rsacsp.ImportParameters(PrivateKey);
            return rsacsp;
        }

        /// <summary>
        /// Create a RSA Encrypt Provider,for encryption
        /// </summary>
        /// <param name="publicKey">public key</param>
        public static RSACryptoServiceProvider CreateRSAEncryptProvider(RSAParameters publicKey)
        {
            CspParameters csp = new CspParameters();
            csp.Flags = CspProviderFlags.UseMachineKeyStore;
            RSACryptoServiceProvider rsacsp = new RSACryptoServiceProvider(csp);
            // With only public parameters imported, this provider can encrypt or verify but cannot
            // decrypt.
            rsacsp.ImportParameters(publicKey);
            return rsacsp;
        }

        public static byte[] GetHashData(byte[] data)
        {
            // Each call gets its own SHA1 instance from CryptoConfig, so calls share no hash
            // state; the result is always 20 bytes.
            HashAlgorithm ha = HashAlgorithm.Create("SHA1");
            return ha.ComputeHash(data);
        }
        public static byte[] GetHashData(Stream data)
        {
            // The stream is read from its current position to its end, so a caller that has
            // already read part of it gets the hash of the rest only.
            HashAlgorithm ha = HashAlgorithm.Create("SHA1");
            return ha.ComputeHash(data);
        }

        /// <summary>
        /// MD5加密
        /// </summary>
        public static string MD5Encrypt(string strPassword)
        {
            MD5 cmd5 = null;
            byte[] Password = null;
            string Value = "";
            try
            {
                // Encoding.Default is the system code page on .NET Framework, so the same text can
                // give different digests on machines with different code pages. A null strPassword
                // throws here and ends in the catch below.
                Password = System.Text.Encoding.Default.GetBytes(strPassword);
                cmd5 = MD5.Create();
                Password = cmd5.ComputeHash(Password);

                // The 16-byte MD5 digest always becomes a 24-character Base64 string ending in
                // "==".
                Value = Convert.ToBase64String(Password);
                return Value;
            }
            catch (Exception err)
            {
                // Any failure, including null input, gives null instead of an exception, so
                // callers must check for null.
                return null;
            }
            finally
            {
                // Clear runs whether or not hashing succeeded, releasing the MD5 object's
                // resources.
                if (cmd5 != null)
                    cmd5.Clear();
                cmd5 = null;
                Password = null;
            }
        }
    }
}
