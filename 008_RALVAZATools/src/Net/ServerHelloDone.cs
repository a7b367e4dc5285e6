/*
 * A handshake message with no body: the parsing constructor ignores its buffer, and serializing
 * writes only the base header.
 */
using System;

namespace RALVAZA.Tools.Net
{
    /// <summary>
    /// 服务器方可以选择请求客户端方证书。选择后，如果接收到合法的
    /// ClientHello 报文，服务器方会发送 ServerHelloDone 报文。
    /// </summary>
    class ServerHelloDone : Handshake
    {
        public ServerHelloDone()
            : base(HandshakeType.ServerHelloDone)
        {
        }

        public ServerHelloDone(byte[] buffer, int offset, int length)
            : base(HandshakeType.ServerHelloDone)
        {
        }

        public override void CopyTo(byte[] array, int index)
        {
            base.CopyTo(array, index);
        }

        public override int Length
        {
            // Only the four header bytes, which matches what CopyTo writes.
            get { return 4; }
        }
    }
}
