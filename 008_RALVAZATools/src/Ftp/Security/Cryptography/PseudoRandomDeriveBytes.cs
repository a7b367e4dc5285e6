using System;
using System.Security.Cryptography;

namespace RALVAZA.Tools.Ftp.Security.Cryptography
{
	/// <summary>
	/// TLS 1.0/1.1 的 PRF：P_MD5(S1, label + seed) 异或 P_SHA1(S2, label + seed)，S1、S2 为密钥的前半与后半
	/// （长度为奇数时中间一个字节两半共用）。
	/// </summary>
	internal class PseudoRandomDeriveBytes : DeriveBytes
	{
		private HashDeriveBytes _md5;
		private HashDeriveBytes _sha1;

		public PseudoRandomDeriveBytes(byte[] secret, string label, byte[] seed)
		{
			byte[] labelSeed = new byte[label.Length + seed.Length];
			System.Text.Encoding.ASCII.GetBytes(label, 0, label.Length, labelSeed, 0);
			seed.CopyTo(labelSeed, label.Length);
			int half = (secret.Length + 1) / 2;
			byte[] s1 = new byte[half];
			byte[] s2 = new byte[half];
			Array.Copy(secret, 0, s1, 0, half);
			Array.Copy(secret, secret.Length - half, s2, 0, half);
			_md5 = new HashDeriveBytes(typeof(MD5CryptoServiceProvider), s1, labelSeed);
			_sha1 = new HashDeriveBytes(typeof(SHA1CryptoServiceProvider), s2, labelSeed);
		}

		public void Clear()
		{
			_md5.Clear();
			_sha1.Clear();
		}

		public override byte[] GetBytes(int count)
		{
			byte[] result = _md5.GetBytes(count);
			byte[] sha1 = _sha1.GetBytes(count);
			for (int i = 0; i < count; i++)
			{
				result[i] ^= sha1[i];
			}
			return result;
		}

		public override void Reset()
		{
			_md5.Reset();
			_sha1.Reset();
		}
	}
}
