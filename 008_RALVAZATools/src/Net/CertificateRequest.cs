/*
 * Builds and parses a certificate request handshake message whose body follows the base four-byte
 * header. The body is a one-byte count of certificate type bytes, then those bytes, then a
 * two-byte big-endian length of the name block, then each distinguished name prefixed by its own
 * two-byte big-endian length. The parsing constructor walks the buffer with a running position and
 * checks bounds before each read, throwing a decode error when the data is too short. CopyTo
 * writes the same layout, and Length must add up to exactly what CopyTo writes.
 */
using System;
using System.Collections;
using RALVAZA.Tools.Ftp.Security.Certificates;

namespace RALVAZA.Tools.Net
{
    /// <summary>
    /// 在匿名、固定 Diffiemhellman 和预共享密钥三种模式下，服务器方不应该向客户
    /// 端方发送证书请求，使用上述的这些协商算法也不适宜进行客户端方的证书验证。
    /// </summary>
    class CertificateRequest : Handshake
    {
        private DistinguishedName[] _names;
        private byte[] _types;

        public CertificateRequest(DistinguishedName[] names)
            : base(HandshakeType.CertificateRequest)
        {
            _names = names;
            _types = new byte[] { (byte)1 }; // try rsa_sign only.
        }

        public CertificateRequest(byte[] buffer, int offset, int length)
            : base(HandshakeType.CertificateRequest)
        {
            // Skips the four header bytes; every bounds check compares against offset + length,
            // the end of this message.
            int pos = offset + 4;
            if (offset + length < pos + 1)
                throw new TlsException(AlertDescription.DecodeError, string.Format("Invalid {0} message.", "CertificateRequest"));

            int count = buffer[pos];
            ++pos;
            if (offset + length < pos + count)
                throw new TlsException(AlertDescription.DecodeError, string.Format("Invalid {0} message.", "CertificateRequest"));
            _types = new byte[count];
            Array.Copy(buffer, pos, _types, 0, count);
            pos += count;

            if (offset + length < pos + 2)
                throw new TlsException(AlertDescription.DecodeError, string.Format("Invalid {0} message.", "CertificateRequest"));
            // Big-endian: the bytes 0x01 0x02 give 258, the size in bytes of the whole name list.
            count = buffer[pos] * 256 + buffer[pos + 1];
            pos += 2;

            int last = pos + count;
            ArrayList list = new ArrayList();
            while (pos < last) { /* pos:=pos+2+C[pos..pos+1] */
                if (offset + length < pos + 2)
                    throw new TlsException(AlertDescription.DecodeError, string.Format("Invalid {0} message.", "CertificateRequest"));
                // Each name's length is checked against the message end before copying; a name
                // block of length zero leaves an empty array.
                count = buffer[pos] * 256 + buffer[pos + 1];
                if (offset + length < pos + 2 + count)
                    throw new TlsException(AlertDescription.DecodeError, string.Format("Invalid {0} message.", "CertificateRequest"));

                byte[] data = new byte[count];
                Array.Copy(buffer, pos + 2, data, 0, count);
                DistinguishedName dn = new DistinguishedName(data);
                list.Add(dn);

                pos += 2 + count;
            }
            _names = (DistinguishedName[])list.ToArray(typeof(DistinguishedName));
        }

        public override void CopyTo(byte[] array, int index)
        {
            base.CopyTo(array, index);
            index += 4;
            array[index] = (byte)_types.Length;
            ++index;
            _types.CopyTo(array, index);
            index += _types.Length;

            index += 2; // reserves.
            // position marks the first name byte, so the length filled in later covers only the
            // names and not its own two bytes.
            int position = index;

            for (int i = 0; i < _names.Length; ++i) {
                byte[] dn = _names[i].ToArray();
                array[index] = (byte)((dn.Length >> 8) & 0xFF);
                array[index + 1] = (byte)(dn.Length & 0xFF);
                index += 2;
                dn.CopyTo(array, index);
                index += dn.Length;
            }
            // Example: names of 10 and 20 bytes give 12 + 22 = 34, written as 0x00 0x22 into the
            // two reserved bytes.
            index -= position;
            array[position - 2] = (byte)((index >> 8) & 0xFF);
            array[position - 1] = (byte)(index & 0xFF);
        }

        public DistinguishedName[] DistinguishedNames { get { return _names; } }

        public override int Length
        {
            get
            {
                // Header, type count, types and list length, plus two length bytes per name; one
                // type and names of 10 and 20 bytes give 42.
                int length = 4 + 1 + _types.Length + 2;
                for (int i = 0; i < _names.Length; ++i)
                    length += _names[i].ToArray().Length + 2;
                return length;
            }
        }
    }
}
