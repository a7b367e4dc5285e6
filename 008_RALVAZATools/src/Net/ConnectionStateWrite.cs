/*
 * The constructor passes mac and version to the ConnectionStateTransform base constructor and then
 * throws NotSupportedException, as do Transform and IsStreamCipher, so any attempt to create or
 * use this send-direction record transform fails.
 */
using System;
using System.Security.Cryptography;

namespace RALVAZA.Tools.Net
{
	/// <summary>
	/// 替身：厂商 TLS 组件中发送方向的记录处理（与 ConnectionStateRead 相反），不在本树中；
	/// 只为 SecurityParameters 能编译而声明，报告不支持。
	/// </summary>
	internal class ConnectionStateWrite : ConnectionStateTransform
	{
		public ConnectionStateWrite(KeyedHashAlgorithm mac, ICryptoTransform cipher, bool cbc, TlsProtocol version)
			: base(mac, version)
		{
			throw new NotSupportedException("The TLS record writer is not part of this tree.");
		}

		public override int Transform(byte[] data, int count)
		{
			throw new NotSupportedException("The TLS record writer is not part of this tree.");
		}

		public override bool IsStreamCipher
		{
			get { throw new NotSupportedException("The TLS record writer is not part of this tree."); }
		}
	}
}
