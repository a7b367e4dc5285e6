/*
 * Defines record-layer connection states. Transform works in place on a whole record, a five-byte
 * header followed by the fragment, and returns the new record length. Null passes records through
 * unchanged. ConnectionStateTransform adds a keyed MAC and an eight-byte sequence number.
 * ConnectionStateRead decrypts, strips CBC padding and checks the MAC, advancing the sequence only
 * when a record passes.
 */
using System;
using System.Security.Cryptography;

namespace RALVAZA.Tools.Net
{
    abstract class ConnectionState
    {
        #region Constructors and Destructors

        protected ConnectionState()
        {
        }

        #endregion

        #region Fields

        /// <summary>
        /// Shared pass-through state that leaves data untouched and reports itself as a stream
        /// cipher.
        /// </summary>
        public static readonly ConnectionState Null = new ConnectionStateNull();

        #endregion

        #region Methods

        public virtual void Clear()
        {
        }

        public abstract int Transform(byte[] data, int count);

        #endregion

        #region Properties

        public abstract bool IsStreamCipher
        {
            get;
        }

        #endregion

        #region Nested Types

        private class ConnectionStateNull : ConnectionState
        {
            #region Methods

            public override int Transform(byte[] data, int count)
            {
                return count;
            }

            #endregion

            #region Properties

            public override bool IsStreamCipher
            {
                get { return true; }
            }

            #endregion
        }

        #endregion
    }

	internal abstract class ConnectionStateTransform : ConnectionState
	{
		private byte[] _sequence = new byte[8];
		private KeyedHashAlgorithm _mac;
		private TlsProtocol _version;

		public ConnectionStateTransform(KeyedHashAlgorithm mac, TlsProtocol version)
		{
			this._mac = mac;
			this._version = version;
		}

		public override void Clear()
		{
			this._mac.Clear();
			base.Clear();
		}

		/// <summary>
		/// The MAC covers the sequence number first. From version 0x301 on it then covers the whole
		/// range. Below that it takes only the byte at offset and resumes at offset+3, leaving out
		/// the two bytes in between.
		/// </summary>
		public byte[] ComputeHash(byte[] data, int offset, int count)
		{
			this._mac.Initialize();
			this._mac.TransformBlock(this._sequence, 0, 8, this._sequence, 0);
			if ((int)this._version >= 0x301)
			{
				this._mac.TransformFinalBlock(data, offset, count);
				return this._mac.Hash;
			}
			this._mac.TransformBlock(data, offset, 1, data, offset);
			this._mac.TransformFinalBlock(data, offset + 3, count - 3);
			return this._mac.Hash;
		}

		public void IncrementSequence()
		{
			// Big-endian increment with carry: ...00 FF becomes ...01 00, and all-FF wraps to all
			// zero.
			for (int i = 7; i >= 0; i--)
			{
				if (this._sequence[i] < 0xFF)
				{
					this._sequence[i]++;
					return;
				}
				this._sequence[i] = 0;
			}
			Array.Clear(this._sequence, 0, 8);
		}

		public byte[] Sequence
		{
			get
			{
				return this._sequence;
			}
		}

		public TlsProtocol Version
		{
			get
			{
				return this._version;
			}
		}
	}

	internal class ConnectionStateRead : ConnectionStateTransform
	{
		private int _blockSize;
		private bool _cbc;
		private ICryptoTransform _cipher;
		private int _hashSize;

		public ConnectionStateRead(KeyedHashAlgorithm mac, ICryptoTransform cipher, bool cbc, TlsProtocol version)
			: base(mac, version)
		{
			this._cipher = cipher;
			this._hashSize = mac.HashSize / 8;
			this._blockSize = this._cipher.InputBlockSize;
			this._cbc = cbc;
		}

		public override void Clear()
		{
			this._cipher.Dispose();
			base.Clear();
		}

		public override int Transform(byte[] data, int count)
		{
			try
			{
				// Decrypts everything after the five-byte header in place; a cipher failure
				// becomes a DecryptionFailed alert.
				this._cipher.TransformBlock(data, 5, count - 5, data, 5);
			}
			catch (Exception exception)
			{
				throw new TlsException(AlertDescription.DecryptionFailed, exception);
			}
			// num marks the end of content and the start of the MAC; without CBC it stays at count
			// minus the MAC size.
			int num = count - this._hashSize;
			bool flag = false;
			if (this._cbc)
			{
				byte num2 = data[count - 1];
				// From version 770 (0x302) on, the first cipher block after the header is an
				// explicit IV, so content must start past it.
				int minimum = ((int)this.Version >= 770) ? (5 + this._blockSize) : 5;
				if ((num - (num2 + 1)) < minimum)
				{
					// A padding length that does not fit the record is treated as no padding,
					// so the MAC is still computed and the record fails the same way.
					flag = true;
					num -= 1;
				}
				else
				{
					num -= num2 + 1;
				}
				if (num < minimum)
				{
					throw new TlsException(AlertDescription.BadRecordMac);
				}
				if ((int)this.Version >= 0x301)
				{
					// Every padding byte must equal the padding-length byte; a mismatch only sets
					// flag, so processing continues to the MAC check.
					int num3 = num + this._hashSize;
					while (num3 < count)
					{
						if (data[num3] != num2)
						{
							flag = true;
						}
						num3++;
					}
				}
				// Worked case: a 69-byte record with a 16-byte block, a 20-byte MAC and padding
				// byte 11. num goes 49, then 37, then 21 after dropping the IV, and 36 bytes of
				// content plus MAC move back to offset 5.
				if ((int)this.Version >= 770)
				{
					num -= this._blockSize;
					if (num < 5)
					{
						throw new TlsException(AlertDescription.BadRecordMac);
					}
					Array.Copy(data, 5 + this._blockSize, data, 5, (num - 5) + this._hashSize);
				}
			}
			// The header length is rewritten to the plaintext content length so the MAC input
			// carries that length.
			data[3] = (byte)((num - 5) >> 8);
			data[4] = (byte)((num - 5) & 0xFF);
			byte[] buffer = base.ComputeHash(data, 0, num);
			for (int i = 0; i < this._hashSize; i++)
			{
				if (data[num + i] != buffer[i])
				{
					flag = true;
				}
			}
			if (flag)
			{
				throw new TlsException(AlertDescription.BadRecordMac);
			}
			base.IncrementSequence();
			return num;
		}

		public override bool IsStreamCipher
		{
			get { return !this._cbc; }
		}
	}
}
