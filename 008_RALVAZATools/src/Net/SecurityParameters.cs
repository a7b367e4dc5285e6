/*
 * Holds the negotiated cipher, the two hello randoms and the master secret for one side of a
 * connection, and turns them into key material and record states. Expected order: construct; set
 * the master secret through DeriveMasterSecret or the MasterSecret setter; call GenerateKeys to
 * fill ReadState and WriteState; then compute Finished and CertificateVerify values. Each step
 * dispatches on the protocol. SSL30 uses the Ssl3 MAC and derivation classes, TLS10 and TLS11 use
 * PseudoRandomDeriveBytes, and any other value throws NotSupportedException.
 */
using System;
using System.Security.Cryptography;

namespace RALVAZA.Tools.Net
{
	internal class SecurityParameters
	{
		private TlsCipher _cipher;
		private byte[] _clientServer;
		private TlsConnectionEnd _entity;
		private byte[] _masterSecret;
		private TlsProtocol _protocolVersion;
		private ConnectionState _readState;
		private byte[] _serverClient;
		private ConnectionState _writeState;

		public SecurityParameters(TlsCipher cipher, TlsConnectionEnd connectionEnd, byte[] clientRandom, byte[] serverRandom)
		{
			this._cipher = cipher;
			this._protocolVersion = this._cipher.Protocol;
			this._entity = connectionEnd;
			// Both randoms must hold at least 32 bytes. _clientServer is the client random then
			// the server random, and it seeds master-secret derivation and export keys.
			// _serverClient is the reverse order and seeds key expansion.
			this._clientServer = new byte[64];
			Array.Copy(clientRandom, 0, this._clientServer, 0, 32);
			Array.Copy(serverRandom, 0, this._clientServer, 32, 32);
			this._serverClient = new byte[64];
			Array.Copy(serverRandom, 0, this._serverClient, 0, 32);
			Array.Copy(clientRandom, 0, this._serverClient, 32, 32);
		}

		public byte[] CalculateCertificateVerifyData(RALVAZA.Tools.Ftp.Security.Cryptography.MD5SHA1 hash)
		{
			switch (this._protocolVersion)
			{
				case TlsProtocol.SSL30:
				{
					// The SSL30 result is 36 bytes: a 16-byte MD5-based MAC of the handshake hash
					// followed by a 20-byte SHA1-based one, both keyed with the master secret,
					// which must already be set.
					byte[] data = new byte[36];
					RALVAZA.Tools.Ftp.Security.Cryptography.Ssl3Mac md5Mac = new RALVAZA.Tools.Ftp.Security.Cryptography.Ssl3Mac("MD5", this._masterSecret, RALVAZA.Tools.Ftp.Security.Cryptography.Ssl3MacType.Handshake);
					Array.Copy(md5Mac.CalculateHash(hash.MD5), 0, data, 0, 0x10);
					md5Mac.Clear();
					RALVAZA.Tools.Ftp.Security.Cryptography.Ssl3Mac sha1Mac = new RALVAZA.Tools.Ftp.Security.Cryptography.Ssl3Mac("SHA1", this._masterSecret, RALVAZA.Tools.Ftp.Security.Cryptography.Ssl3MacType.Handshake);
					Array.Copy(sha1Mac.CalculateHash(hash.SHA1), 0, data, 0x10, 20);
					sha1Mac.Clear();
					return data;
				}
				case TlsProtocol.TLS10:
				case TlsProtocol.TLS11:
					// Finishing with empty input closes the running handshake hash, and its value
					// is returned as is.
					hash.TransformFinalBlock(new byte[0], 0, 0);
					return hash.Hash;
			}
			throw new NotSupportedException("Unsupported TLS/SSL protocol version.");
		}

		public byte[] CalculateVerifyData(RALVAZA.Tools.Ftp.Security.Cryptography.MD5SHA1 hash, TlsConnectionEnd connectionEnd)
		{
			string label;
			switch (this._protocolVersion)
			{
				case TlsProtocol.SSL30:
				{
					byte[] a;
					byte[] buffer = new byte[36];
					// A four-byte sender label, chosen by connection end, is fed into the running
					// hash before the two MACs are taken, so client and server results differ.
					if (connectionEnd != TlsConnectionEnd.Client)
					{
						a = new byte[] { 0x53, 0x52, 0x56, 0x52 };
					}
					else
					{
						a = new byte[] { 0x43, 0x4c, 0x4e, 0x54 };
					}
					hash.TransformBlock(a, 0, a.Length, a, 0);
					RALVAZA.Tools.Ftp.Security.Cryptography.Ssl3Mac md5Mac = new RALVAZA.Tools.Ftp.Security.Cryptography.Ssl3Mac("MD5", this._masterSecret, RALVAZA.Tools.Ftp.Security.Cryptography.Ssl3MacType.Handshake);
					Array.Copy(md5Mac.CalculateHash(hash.MD5), 0, buffer, 0, 0x10);
					md5Mac.Clear();
					RALVAZA.Tools.Ftp.Security.Cryptography.Ssl3Mac sha1Mac = new RALVAZA.Tools.Ftp.Security.Cryptography.Ssl3Mac("SHA1", this._masterSecret, RALVAZA.Tools.Ftp.Security.Cryptography.Ssl3MacType.Handshake);
					Array.Copy(sha1Mac.CalculateHash(hash.SHA1), 0, buffer, 0x10, 20);
					sha1Mac.Clear();
					return buffer;
				}
				case TlsProtocol.TLS10:
				case TlsProtocol.TLS11:
					if (connectionEnd != TlsConnectionEnd.Client)
					{
						label = "server finished";
					}
					else
					{
						label = "client finished";
					}
					break;

				default:
					throw new NotSupportedException("Unsupported TLS/SSL protocol version.");
			}
			// TLS path: the finished hash seeds the pseudo-random function with the end-specific
			// label, and the first 12 output bytes are the verify data.
			hash.TransformFinalBlock(new byte[0], 0, 0);
			return new RALVAZA.Tools.Ftp.Security.Cryptography.PseudoRandomDeriveBytes(this._masterSecret, label, hash.Hash).GetBytes(12);
		}

		public void DeriveMasterSecret(byte[] preMasterSecret)
		{
			DeriveBytes bytes;
			switch (this._protocolVersion)
			{
				case TlsProtocol.SSL30:
					bytes = new RALVAZA.Tools.Ftp.Security.Cryptography.Ssl3DeriveBytes(preMasterSecret, this._clientServer);
					break;

				case TlsProtocol.TLS10:
				case TlsProtocol.TLS11:
					bytes = new RALVAZA.Tools.Ftp.Security.Cryptography.PseudoRandomDeriveBytes(preMasterSecret, "master secret", this._clientServer);
					break;

				default:
					throw new NotSupportedException("Unsupported TLS/SSL protocol version.");
			}
			// The master secret is 48 bytes. The caller's pre-master array is then zeroed in place
			// and holds only zeros after this call.
			this._masterSecret = bytes.GetBytes(0x30);
			Array.Clear(preMasterSecret, 0, preMasterSecret.Length);
			bytes.Reset();
		}

		public void GenerateKeys()
		{
			switch (this._protocolVersion)
			{
				case TlsProtocol.SSL30:
					this.PrepareSsl3State();
					return;

				case TlsProtocol.TLS10:
				case TlsProtocol.TLS11:
					this.PrepareTls1State();
					return;
			}
			throw new NotSupportedException("Unsupported TLS/SSL protocol version.");
		}

		private void GenerateStates(KeyedHashAlgorithm clientMac, KeyedHashAlgorithm serverMac, byte[] clientWriteKey, byte[] serverWriteKey, byte[] clientIV, byte[] serverIV)
		{
			SymmetricAlgorithm algorithm;
			switch (this._cipher.CipherAlgorithm)
			{
				case TlsBulkCipherAlgorithm.RC4:
					algorithm = new RALVAZA.Tools.Ftp.Security.Cryptography.ArcFourManaged();
					break;

				case TlsBulkCipherAlgorithm.RC2:
					algorithm = new RC2CryptoServiceProvider();
					break;

				case TlsBulkCipherAlgorithm.DES:
					algorithm = new DESCryptoServiceProvider();
					break;

				case TlsBulkCipherAlgorithm.TripleDES:
					algorithm = new TripleDESCryptoServiceProvider();
					break;

				case TlsBulkCipherAlgorithm.AES:
					algorithm = new RijndaelManaged();
					break;

				default:
					throw new NotSupportedException("Unsupported cipher suite.");
			}
			// Only for CBC suites: the cipher's BlockSize is in bytes while the algorithm takes
			// bits, and padding is turned off because ConnectionStateRead removes padding itself.
			if (this._cipher.Cbc)
			{
				algorithm.BlockSize = this._cipher.BlockSize * 8;
				algorithm.Mode = CipherMode.CBC;
				algorithm.Padding = PaddingMode.None;
			}
			// Each side encrypts with its own write key and MAC and decrypts with the peer's; for
			// a client, the read state uses the server key, IV and MAC.
			switch (this._entity)
			{
				case TlsConnectionEnd.Server:
					this._writeState = new RALVAZA.Tools.Net.ConnectionStateWrite(serverMac, algorithm.CreateEncryptor(serverWriteKey, serverIV), this._cipher.Cbc, this._protocolVersion);
					this._readState = new RALVAZA.Tools.Net.ConnectionStateRead(clientMac, algorithm.CreateDecryptor(clientWriteKey, clientIV), this._cipher.Cbc, this._protocolVersion);
					return;

				case TlsConnectionEnd.Client:
					this._writeState = new RALVAZA.Tools.Net.ConnectionStateWrite(clientMac, algorithm.CreateEncryptor(clientWriteKey, clientIV), this._cipher.Cbc, this._protocolVersion);
					this._readState = new RALVAZA.Tools.Net.ConnectionStateRead(serverMac, algorithm.CreateDecryptor(serverWriteKey, serverIV), this._cipher.Cbc, this._protocolVersion);
					return;
			}
			throw new NotSupportedException("Unsupported entity.");
		}

		private void PrepareSsl3State()
		{
			RALVAZA.Tools.Ftp.Security.Cryptography.Ssl3DeriveBytes bytes = new RALVAZA.Tools.Ftp.Security.Cryptography.Ssl3DeriveBytes(this._masterSecret, this._serverClient);
			// Key block order: client MAC secret, server MAC secret, client key material, server
			// key material, then client IV and server IV for non-export CBC suites.
			byte[] material = bytes.GetBytes(this._cipher.MacSize);
			byte[] buffer = bytes.GetBytes(this._cipher.MacSize);
			byte[] buffer3 = bytes.GetBytes(this._cipher.KeyMaterialSize);
			byte[] buffer4 = bytes.GetBytes(this._cipher.KeyMaterialSize);
			byte[] buffer5 = null;
			byte[] buffer6 = null;
			if (!this._cipher.Exportable)
			{
				if (this._cipher.Cbc)
				{
					buffer5 = bytes.GetBytes(this._cipher.BlockSize);
					buffer6 = bytes.GetBytes(this._cipher.BlockSize);
				}
			}
			else
			{
				// Export suites hash each key material with the randoms in MD5 and keep the first
				// KeySize bytes: the client key uses client-then-server order and the server key
				// the reverse. For example, a KeySize of 5 keeps 5 of the 16 digest bytes. CBC IVs
				// come from MD5 of the randoms alone, truncated to BlockSize.
				MD5 md = MD5.Create();
				md.Initialize();
				md.TransformBlock(buffer3, 0, buffer3.Length, buffer3, 0);
				md.TransformFinalBlock(this._clientServer, 0, this._clientServer.Length);
				buffer3 = new byte[this._cipher.KeySize];
				Array.Copy(md.Hash, 0, buffer3, 0, this._cipher.KeySize);
				md.Initialize();
				md.TransformBlock(buffer4, 0, buffer4.Length, buffer4, 0);
				md.TransformFinalBlock(this._serverClient, 0, this._serverClient.Length);
				buffer4 = new byte[this._cipher.KeySize];
				Array.Copy(md.Hash, 0, buffer4, 0, this._cipher.KeySize);
				if (this._cipher.Cbc)
				{
					md.Initialize();
					md.TransformFinalBlock(this._clientServer, 0, this._clientServer.Length);
					buffer5 = new byte[this._cipher.BlockSize];
					Array.Copy(md.Hash, 0, buffer5, 0, this._cipher.BlockSize);
					md.Initialize();
					md.TransformFinalBlock(this._serverClient, 0, this._serverClient.Length);
					buffer6 = new byte[this._cipher.BlockSize];
					Array.Copy(md.Hash, 0, buffer6, 0, this._cipher.BlockSize);
				}
			}
			KeyedHashAlgorithm clientMac = new RALVAZA.Tools.Ftp.Security.Cryptography.Ssl3Mac(this._cipher.MacAlgorithm.ToString(), material, RALVAZA.Tools.Ftp.Security.Cryptography.Ssl3MacType.Record);
			KeyedHashAlgorithm serverMac = new RALVAZA.Tools.Ftp.Security.Cryptography.Ssl3Mac(this._cipher.MacAlgorithm.ToString(), buffer, RALVAZA.Tools.Ftp.Security.Cryptography.Ssl3MacType.Record);
			this.GenerateStates(clientMac, serverMac, buffer3, buffer4, buffer5, buffer6);
		}

		private void PrepareTls1State()
		{
			Type hashType;
			// Same key block order as the SSL path, drawn from key expansion output seeded with
			// the server random then the client random.
			RALVAZA.Tools.Ftp.Security.Cryptography.PseudoRandomDeriveBytes bytes2 = new RALVAZA.Tools.Ftp.Security.Cryptography.PseudoRandomDeriveBytes(this._masterSecret, "key expansion", this._serverClient);
			byte[] material = bytes2.GetBytes(this._cipher.MacSize);
			byte[] buffer = bytes2.GetBytes(this._cipher.MacSize);
			byte[] buffer3 = bytes2.GetBytes(this._cipher.KeyMaterialSize);
			byte[] buffer4 = bytes2.GetBytes(this._cipher.KeyMaterialSize);
			byte[] rgbIV = null;
			byte[] buffer6 = null;
			if (!this._cipher.Exportable)
			{
				if (this._cipher.Cbc)
				{
					rgbIV = bytes2.GetBytes(this._cipher.BlockSize);
					buffer6 = bytes2.GetBytes(this._cipher.BlockSize);
				}
			}
			else
			{
				// Export suites re-derive each final key from its key material with its own label,
				// both using the client-then-server seed, and take KeySize bytes.
				RALVAZA.Tools.Ftp.Security.Cryptography.PseudoRandomDeriveBytes bytes3 = new RALVAZA.Tools.Ftp.Security.Cryptography.PseudoRandomDeriveBytes(buffer3, "client write key", this._clientServer);
				buffer3 = bytes3.GetBytes(this._cipher.KeySize);
				bytes3.Clear();
				RALVAZA.Tools.Ftp.Security.Cryptography.PseudoRandomDeriveBytes bytes4 = new RALVAZA.Tools.Ftp.Security.Cryptography.PseudoRandomDeriveBytes(buffer4, "server write key", this._clientServer);
				buffer4 = bytes4.GetBytes(this._cipher.KeySize);
				bytes4.Clear();
				if (this._cipher.Cbc)
				{
					// Export IVs come from an empty secret with the IV block label: the first
					// BlockSize bytes are the client IV and the next BlockSize bytes the server
					// IV.
					RALVAZA.Tools.Ftp.Security.Cryptography.PseudoRandomDeriveBytes bytes5 = new RALVAZA.Tools.Ftp.Security.Cryptography.PseudoRandomDeriveBytes(new byte[0], "IV block", this._clientServer);
					rgbIV = bytes5.GetBytes(this._cipher.BlockSize);
					buffer6 = bytes5.GetBytes(this._cipher.BlockSize);
					bytes5.Clear();
				}
			}
			bytes2.Clear();
			// The MAC algorithm picks the hash type for both HMAC instances; anything other than
			// MD5 or SHA1 throws.
			switch (this._cipher.MacAlgorithm)
			{
				case TlsMacAlgorithm.MD5:
					hashType = typeof(MD5CryptoServiceProvider);
					break;

				case TlsMacAlgorithm.SHA1:
					hashType = typeof(SHA1CryptoServiceProvider);
					break;

				default:
					throw new NotSupportedException("Unsupported MAC algorithm.");
			}
			RALVAZA.Tools.Ftp.Security.Cryptography.HMAC clientMac = new RALVAZA.Tools.Ftp.Security.Cryptography.HMAC(hashType, material);
			RALVAZA.Tools.Ftp.Security.Cryptography.HMAC hmac = new RALVAZA.Tools.Ftp.Security.Cryptography.HMAC(hashType, buffer);
			this.GenerateStates(clientMac, hmac, buffer3, buffer4, rgbIV, buffer6);
		}

		public TlsCipher Cipher
		{
			get { return this._cipher; }
		}

		/// <summary>
		/// Setting this lets GenerateKeys and the verify methods run without DeriveMasterSecret.
		/// </summary>
		public byte[] MasterSecret
		{
			get
			{
				return this._masterSecret;
			}
			set
			{
				this._masterSecret = value;
			}
		}

		/// <summary>
		/// ReadState and WriteState stay null until GenerateKeys runs.
		/// </summary>
		public ConnectionState ReadState
		{
			get { return this._readState; }
		}

		public ConnectionState WriteState
		{
			get { return this._writeState; }
		}
	}
}
