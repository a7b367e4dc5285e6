using System;
using System.Security.Cryptography;

namespace RALVAZA.Tools.Net
{
	/// <summary>
	/// 发送方向的记录处理，与 ConnectionStateRead 相反：算 MAC 附在数据后，CBC 时（TLS 1.1 起先在前面加一个
	/// 随机块）补齐填充，再加密。data 前 5 字节为记录头，数组须留出 MAC、随机块与填充的空间。
	/// </summary>
	internal class ConnectionStateWrite : ConnectionStateTransform
	{
		private int _blockSize;
		private bool _cbc;
		private ICryptoTransform _cipher;

		public ConnectionStateWrite(KeyedHashAlgorithm mac, ICryptoTransform cipher, bool cbc, TlsProtocol version)
			: base(mac, version)
		{
			this._cipher = cipher;
			this._blockSize = this._cipher.OutputBlockSize;
			this._cbc = cbc;
		}

		public override void Clear()
		{
			this._cipher.Dispose();
			base.Clear();
		}

		public override int Transform(byte[] data, int count)
		{
			data[3] = (byte)((count - 5) >> 8);
			data[4] = (byte)((count - 5) & 0xFF);
			byte[] mac = base.ComputeHash(data, 0, count);
			mac.CopyTo(data, count);
			int num = count + mac.Length;
			if (this._cbc)
			{
				if ((int)this.Version >= 770)
				{
					Array.Copy(data, 5, data, 5 + this._blockSize, num - 5);
					RALVAZA.Tools.Ftp.Helpers.Utils.RandomFill(data, 5, this._blockSize);
					num += this._blockSize;
				}
				int padding = this._blockSize - 1 - ((num - 5) % this._blockSize);
				for (int i = 0; i <= padding; i++)
				{
					data[num + i] = (byte)padding;
				}
				num += padding + 1;
			}
			this._cipher.TransformBlock(data, 5, num - 5, data, 5);
			data[3] = (byte)((num - 5) >> 8);
			data[4] = (byte)((num - 5) & 0xFF);
			base.IncrementSequence();
			return num;
		}

		public override bool IsStreamCipher
		{
			get { return !this._cbc; }
		}
	}
}
