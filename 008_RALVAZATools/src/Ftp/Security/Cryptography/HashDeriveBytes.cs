/*
 * Expands a secret and seed into a stream of pseudorandom bytes by chaining keyed hashes. Output
 * is queued in a buffer, so bytes left over from one GetBytes call are served by the next until
 * Reset restarts from the seed.
 */
using System;
using System.Security.Cryptography;
using RALVAZA.Tools.Ftp.IO;

namespace RALVAZA.Tools.Ftp.Security.Cryptography
{
	internal class HashDeriveBytes : DeriveBytes
	{
		private byte[] _a;
		private KeyedHashAlgorithm _halg;
		private byte[] _seed;
		private byte[] _t;
		private EnhancedMemoryStream _buffer = new EnhancedMemoryStream();

		public HashDeriveBytes(Type type, byte[] secret, byte[] seed)
		{
			_seed = seed;
			_halg = new HMAC(type);
			_halg.Key = secret;
			_t = new byte[_halg.HashSize / 8 + seed.Length];
			Reset();
		}

		public void Clear()
		{
			_a = null;
			_seed = null;
			_t = null;
		}

		public override byte[] GetBytes(int count)
		{
			while (_buffer.Length < count)
			{
				// A starts as the seed and is rehashed each round; the output block is the hash of
				// the new A followed by the seed.
				_a = _halg.ComputeHash(_a);
				Array.Copy(_a, 0, _t, 0, _a.Length);
				Array.Copy(_seed, 0, _t, _a.Length, _seed.Length);
				byte[] hash = _halg.ComputeHash(_t);
				_buffer.Write(hash, 0, hash.Length);
			}
			byte[] retval = _buffer.GetBytes(0, count);
			_buffer.RemoveFirst(count);
			return retval;
		}

		public override void Reset()
		{
			_buffer.Clear();
			_a = _seed;
		}
	}
}
