/*
 * Holds a key-exchange handshake body in two forms. _random is the 48-byte pre-master secret,
 * whose first two bytes carry the protocol version. _block is the encrypted or public-value
 * payload as sent on the wire. Encrypt and SetBlock turn the secret into the block, Decrypt and
 * GetBlock reverse it, and CopyTo writes the block after the header. For any version other than
 * 0x300 the block carries a two-byte big-endian length prefix.
 */
using System;

namespace RALVAZA.Tools.Net
{
	internal class ClientKeyExchange : Handshake
	{
		private byte[] _block;
		private int _protocolVersion;
		private byte[] _random;

		public ClientKeyExchange(int protocolVersion)
			: base(HandshakeType.ClientKeyExchange)
		{
			this._protocolVersion = protocolVersion;
			// Bytes 2 to 47 are random; bytes 0 and 1 get the version with the high byte first, so
			// 0x301 becomes 0x03, 0x01.
			this._random = new byte[0x30];
			RALVAZA.Tools.Ftp.Helpers.Utils.RandomFill(this._random, 2, 0x30 - 2);
			this._random[0] = (byte)((protocolVersion >> 8) & 0xff);
			this._random[1] = (byte)(protocolVersion & 0xff);
		}

		public ClientKeyExchange(int protocolVersion, byte[] Yc, byte[] preMasterSecret)
			: base(HandshakeType.ClientKeyExchange)
		{
			this.SetBlock(protocolVersion, Yc);
			this._random = preMasterSecret;
		}

		public ClientKeyExchange(byte[] buffer, int offset, int length)
			: base(HandshakeType.ClientKeyExchange)
		{
			// length includes the four header bytes; the copied body starts at buffer index 4.
			this._block = new byte[length - 4];
			Array.Copy(buffer, 4, this._block, 0, length - 4);
		}

		public override void CopyTo(byte[] array, int index)
		{
			base.CopyTo(array, index);
			this._block.CopyTo(array, 4);
		}

		public void Decrypt(int protocolVersion, RALVAZA.Tools.Ftp.Security.Certificates.Certificate cert)
		{
			byte[] block = this.GetBlock(protocolVersion);
			this._random = cert.Decrypt(block, true);
		}

		public void Decrypt(int protocolVersion, RALVAZA.Tools.Ftp.Security.Cryptography.RSAManaged rsa)
		{
			byte[] block = this.GetBlock(protocolVersion);
			this._random = rsa.Decrypt(block);
		}

		public void Encrypt(int protocolVersion, RALVAZA.Tools.Ftp.Security.Cryptography.RSAManaged rsa)
		{
			byte[] block = rsa.Encrypt(this._random);
			this.SetBlock(protocolVersion, block);
		}

		public byte[] GetBlock(int protocolVersion)
		{
			if (protocolVersion == 0x300)
			{
				return this._block;
			}
			// The prefix must equal the remaining length: a 130-byte block needs prefix bytes
			// 0x00, 0x80 for its 128-byte payload.
			if ((this._block.Length < 3) || (((this._block[0] * 0x100) + this._block[1]) != (this._block.Length - 2)))
			{
				throw new TlsException(AlertDescription.DecodeError, "Invalid {0} message.");
			}
			byte[] destinationArray = new byte[this._block.Length - 2];
			Array.Copy(this._block, 2, destinationArray, 0, destinationArray.Length);
			return destinationArray;
		}

		public byte[] GetYc()
		{
			return this.GetBlock(0x301);
		}

		private void SetBlock(int protocolVersion, byte[] block)
		{
			if (protocolVersion == 0x300)
			{
				this._block = block;
			}
			else
			{
				// For a 128-byte payload the block becomes 130 bytes starting 0x00, 0x80, and
				// Length then reports 134.
				this._block = new byte[block.Length + 2];
				this._block[0] = (byte)(block.Length >> 8);
				this._block[1] = (byte)(block.Length & 0xff);
				block.CopyTo(this._block, 2);
			}
		}

		public override int Length
		{
			get { return (this._block.Length + 4); }
		}

		public int ProtocolVersion
		{
			get
			{
				// Meaningful only once _random holds a secret, from the first constructor or a
				// Decrypt call.
				return ((this._random[0] << 8) + this._random[1]);
			}
		}

		public byte[] Random
		{
			get
			{
				return this._random;
			}
		}
	}
}
