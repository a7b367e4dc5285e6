// 替身：008 的 Pkcs/ 片段所用的厂商 ASN.1/PKCS 类型（IAsn1Node、Asn1Encoder、Asn1Decoder、IntegerNode、
// OidNode、RawNode、ObjectIdentifier、CryptographicCollection、CertificateRevocationList、ICertificateFinder、
// SubjectIdentifier）；按 DER 规则编码与解码。
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using RALVAZA.Tools.Ftp.Security.Certificates;

namespace RALVAZA.Tools.Ftp.Security.Cryptography.Pkcs
{
    /// <summary>标记字节去掉构造位（0x20）后的值</summary>
    public enum Asn1Type : byte { Integer = 0x02, ObjectIdentifier = 0x06, Sequence = 0x10, Set = 0x11 }

    /// <summary>解码时依次收到 Begin、子节点（CreateNode）或内容（GrowNode）、Finish；编码时 Save</summary>
    public interface IAsn1Node
    {
        void Begin(Asn1Type type, bool constructed, int position);
        IAsn1Node CreateNode(Asn1Type type, bool constructed, int position);
        void GrowNode(byte[] buffer, int offset, int count);
        void Finish();
        void Save(Asn1Encoder output);
    }

    public class Asn1Encoder
    {
        private readonly MemoryStream _output = new MemoryStream();

        public static byte[] Encode(IAsn1Node node)
        {
            Asn1Encoder encoder = new Asn1Encoder();
            node.Save(encoder);
            return encoder._output.ToArray();
        }

        internal void WriteRaw(byte[] data) { _output.Write(data, 0, data.Length); }

        public void WriteDataNode(Asn1Type type, byte[] data)
        {
            _output.WriteByte((byte)((byte)type | (type == Asn1Type.Sequence || type == Asn1Type.Set ? 0x20 : 0)));
            int length = data.Length;
            if (length < 128) _output.WriteByte((byte)length);
            else
            {
                int n = length < 256 ? 1 : length < 65536 ? 2 : length < 16777216 ? 3 : 4;
                _output.WriteByte((byte)(0x80 | n));
                for (int i = n - 1; i >= 0; i--) _output.WriteByte((byte)(length >> (8 * i)));
            }
            WriteRaw(data);
        }

        internal void WriteConstructed(Asn1Type type, IEnumerable<IAsn1Node> nodes)
        {
            Asn1Encoder inner = new Asn1Encoder();
            foreach (IAsn1Node node in nodes) node.Save(inner);
            WriteDataNode(type, inner._output.ToArray());
        }

        public void WriteSequence(params IAsn1Node[] nodes) { WriteConstructed(Asn1Type.Sequence, nodes); }
    }

    public static class Asn1Decoder
    {
        public static void CheckType(Asn1Type expected, Asn1Type type, bool constructed)
        {
            bool expectConstructed = expected == Asn1Type.Sequence || expected == Asn1Type.Set;
            if (type != expected || constructed != expectConstructed)
                throw new CryptographicException(string.Format("Expected ASN.1 {0}, found 0x{1:X2}.", expected, (byte)type));
        }

        public static void Decode(IAsn1Node node, byte[] data)
        {
            if (Read(node, data, 0, 0) != data.Length) throw new CryptographicException("Extra data after ASN.1 node.");
        }

        private static void Header(byte[] data, ref int pos, out Asn1Type type, out bool constructed, out int end)
        {
            if (pos + 2 > data.Length) throw new CryptographicException("Truncated ASN.1 data.");
            type = (Asn1Type)(data[pos] & ~0x20);
            constructed = (data[pos] & 0x20) != 0;
            int length = data[pos + 1];
            pos += 2;
            if (length >= 0x80)
            {
                int n = length & 0x7F;
                if (n == 0 || n > 4 || pos + n > data.Length) throw new CryptographicException("Invalid ASN.1 length.");
                length = 0;
                for (int i = 0; i < n; i++) length = (length << 8) | data[pos++];
            }
            end = pos + length;
            if (length < 0 || end > data.Length) throw new CryptographicException("Truncated ASN.1 data.");
        }

        /// <summary>读入 pos 处的一个节点，返回其后的位置；RawNode 保留整段编码</summary>
        private static int Read(IAsn1Node node, byte[] data, int pos, int position)
        {
            int start = pos, end;
            Asn1Type type;
            bool constructed;
            Header(data, ref pos, out type, out constructed, out end);
            RawNode raw = node as RawNode;
            if (raw != null)
            {
                raw.Value = new byte[end - start];
                Array.Copy(data, start, raw.Value, 0, end - start);
                return end;
            }
            node.Begin(type, constructed, position);
            if (!constructed) node.GrowNode(data, pos, end - pos);
            for (int index = 0; constructed && pos < end; index++)
            {
                int childPos = pos, childEnd;
                Asn1Type childType;
                bool childConstructed;
                Header(data, ref childPos, out childType, out childConstructed, out childEnd);
                IAsn1Node child = node.CreateNode(childType, childConstructed, index);
                pos = child == null ? childEnd : Read(child, data, pos, index);
            }
            node.Finish();
            return end;
        }
    }

    /// <summary>保留整段 DER 编码的节点</summary>
    public class RawNode : IAsn1Node
    {
        public byte[] Value { get; internal set; }
        public RawNode Clone() { RawNode copy = (RawNode)MemberwiseClone(); copy.Value = (byte[])Value.Clone(); return copy; }
        void IAsn1Node.Begin(Asn1Type type, bool constructed, int position) { }
        IAsn1Node IAsn1Node.CreateNode(Asn1Type type, bool constructed, int position) { return null; }
        void IAsn1Node.GrowNode(byte[] buffer, int offset, int count) { }
        void IAsn1Node.Finish() { }
        void IAsn1Node.Save(Asn1Encoder output) { output.WriteRaw(Value); }
    }

    public class CertificateRevocationList : RawNode { }

    /// <summary>基本类型节点：收集内容字节</summary>
    public abstract class PrimitiveNode : IAsn1Node
    {
        private readonly Asn1Type _type;
        private MemoryStream _buffer;
        protected PrimitiveNode(Asn1Type type) { _type = type; }
        public byte[] Value { get; protected set; }
        void IAsn1Node.Begin(Asn1Type type, bool constructed, int position) { Asn1Decoder.CheckType(_type, type, constructed); _buffer = new MemoryStream(); }
        IAsn1Node IAsn1Node.CreateNode(Asn1Type type, bool constructed, int position) { return null; }
        void IAsn1Node.GrowNode(byte[] buffer, int offset, int count) { _buffer.Write(buffer, offset, count); }
        void IAsn1Node.Finish() { Value = _buffer.ToArray(); _buffer = null; }
        void IAsn1Node.Save(Asn1Encoder output) { output.WriteDataNode(_type, Value); }
    }

    public class IntegerNode : PrimitiveNode
    {
        public IntegerNode() : base(Asn1Type.Integer) { }

        /// <summary>去掉前导零字节（至少留一个字节）</summary>
        public static byte[] Trim(byte[] value)
        {
            int i = 0;
            while (i < value.Length - 1 && value[i] == 0) i++;
            byte[] result = new byte[value.Length - i];
            Array.Copy(value, i, result, 0, result.Length);
            return result;
        }

        /// <summary>两个大端整数的值相等</summary>
        public static bool Compare(byte[] a, byte[] b)
        {
            if (a == null || b == null) return a == b;
            return Convert.ToBase64String(Trim(a)) == Convert.ToBase64String(Trim(b));
        }
    }

    /// <summary>对象标识符（点分形式）</summary>
    public class ObjectIdentifier
    {
        public ObjectIdentifier(string value) { Value = value; }
        public string Value { get; private set; }
        public override string ToString() { return Value; }
    }

    public class OidNode : PrimitiveNode
    {
        public OidNode() : base(Asn1Type.ObjectIdentifier) { }

        public OidNode(ObjectIdentifier oid) : this()
        {
            byte[] encoded = CryptoConfig.EncodeOID(oid.Value);
            Value = new byte[encoded.Length - 2];
            Array.Copy(encoded, 2, Value, 0, Value.Length);
        }

        public ObjectIdentifier Oid
        {
            get
            {
                List<string> parts = new List<string>();
                long n = 0;
                foreach (byte b in Value)
                {
                    n = (n << 7) | (uint)(b & 0x7F);
                    if ((b & 0x80) != 0) continue;
                    if (parts.Count == 0) { long first = Math.Min(n / 40, 2); parts.Add(first.ToString()); parts.Add((n - first * 40).ToString()); }
                    else parts.Add(n.ToString());
                    n = 0;
                }
                return new ObjectIdentifier(string.Join(".", parts.ToArray()));
            }
        }
    }

    /// <summary>由同类节点组成的 SET 或 SEQUENCE</summary>
    public abstract class CryptographicCollection : IAsn1Node
    {
        private readonly Asn1Type _type;
        private readonly List<IAsn1Node> _items = new List<IAsn1Node>();
        protected CryptographicCollection(Asn1Type type) { _type = type; }
        public int Count { get { return _items.Count; } }
        public IAsn1Node this[int index] { get { return _items[index]; } }
        public void Add(IAsn1Node item) { _items.Add(item); }
        protected void RemoveAtInternal(int index) { _items.RemoveAt(index); }
        public void Begin(Asn1Type type, bool constructed, int position) { Asn1Decoder.CheckType(_type, type, constructed); _items.Clear(); }
        public virtual IAsn1Node CreateNode(Asn1Type type, bool constructed, int position) { return null; }
        public void GrowNode(byte[] buffer, int offset, int count) { }
        public virtual void Finish() { }
        public void Save(Asn1Encoder output) { output.WriteConstructed(_type, _items); }
    }

    public enum SubjectIdentifierType { IssuerAndSerialNumber, SubjectKeyIdentifier }

    /// <summary>以颁发者与序列号、或以使用者密钥标识符指明一张证书</summary>
    public class SubjectIdentifier
    {
        public SubjectIdentifier(DistinguishedName issuer, byte[] serialNumber)
        {
            Type = SubjectIdentifierType.IssuerAndSerialNumber; Issuer = issuer; SerialNumber = serialNumber;
        }
        public SubjectIdentifier(byte[] subjectKeyIdentifier)
        {
            Type = SubjectIdentifierType.SubjectKeyIdentifier; SubjectKeyIdentifier = subjectKeyIdentifier;
        }
        public SubjectIdentifierType Type { get; private set; }
        public DistinguishedName Issuer { get; private set; }
        public byte[] SerialNumber { get; private set; }
        public byte[] SubjectKeyIdentifier { get; private set; }
    }

    public interface ICertificateFinder
    {
        CertificateChain Find(SubjectIdentifier subjectIdentifier, CertificateStore additional);
    }
}
