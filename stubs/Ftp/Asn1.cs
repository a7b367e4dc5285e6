// 替身：008 的 Pkcs/ 片段所用的厂商 ASN.1/PKCS 类型（IAsn1Node、Asn1Encoder、Asn1Decoder、IntegerNode、
// OidNode、RawNode、ObjectIdentifier、CryptographicCollection、CertificateRevocationList、ICertificateFinder、
// SubjectIdentifier），只含调用者用到的成员。厂商的 DER 编码与解码不在本树中，只为编译而声明，报告不支持。
using System;
using System.Collections.ObjectModel;
using RALVAZA.Tools.Ftp.Security.Certificates;

namespace RALVAZA.Tools.Ftp.Security.Cryptography.Pkcs
{
    public enum Asn1Type : byte { Integer = 0x02, ObjectIdentifier = 0x06, Sequence = 0x10, Set = 0x11 }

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
        public static byte[] Encode(IAsn1Node node) { throw Asn1Decoder.Absent(); }
        public void WriteDataNode(Asn1Type type, byte[] data) { throw Asn1Decoder.Absent(); }
        public void WriteSequence(params IAsn1Node[] nodes) { throw Asn1Decoder.Absent(); }
    }

    public static class Asn1Decoder
    {
        internal static NotSupportedException Absent() { return new NotSupportedException("The ASN.1 codec is not part of this tree."); }
        public static void CheckType(Asn1Type expected, Asn1Type type, bool constructed) { throw Absent(); }
        public static void Decode(IAsn1Node node, byte[] data) { throw Absent(); }
    }

    /// <summary>保留整段编码的节点</summary>
    public class RawNode : IAsn1Node
    {
        public byte[] Value { get; protected set; }
        public RawNode Clone() { throw Asn1Decoder.Absent(); }
        void IAsn1Node.Begin(Asn1Type type, bool constructed, int position) { throw Asn1Decoder.Absent(); }
        IAsn1Node IAsn1Node.CreateNode(Asn1Type type, bool constructed, int position) { throw Asn1Decoder.Absent(); }
        void IAsn1Node.GrowNode(byte[] buffer, int offset, int count) { throw Asn1Decoder.Absent(); }
        void IAsn1Node.Finish() { throw Asn1Decoder.Absent(); }
        void IAsn1Node.Save(Asn1Encoder output) { throw Asn1Decoder.Absent(); }
    }

    public class CertificateRevocationList : RawNode { }

    public class IntegerNode : RawNode
    {
        public static byte[] Trim(byte[] value) { throw Asn1Decoder.Absent(); }
        public static bool Compare(byte[] a, byte[] b) { throw Asn1Decoder.Absent(); }
    }

    public class ObjectIdentifier { }

    public class OidNode : RawNode
    {
        public OidNode() { }
        public OidNode(ObjectIdentifier oid) { throw Asn1Decoder.Absent(); }
        public ObjectIdentifier Oid { get { throw Asn1Decoder.Absent(); } }
    }

    /// <summary>由同类节点组成的 SET 或 SEQUENCE</summary>
    public abstract class CryptographicCollection : Collection<IAsn1Node>, IAsn1Node
    {
        /// <summary>
        /// The type argument is ignored in this stub, so a collection does not record whether it
        /// stands for a SET or a SEQUENCE.
        /// </summary>
        protected CryptographicCollection(Asn1Type type) { }
        protected void RemoveAtInternal(int index) { RemoveAt(index); }
        void IAsn1Node.Begin(Asn1Type type, bool constructed, int position) { throw Asn1Decoder.Absent(); }
        IAsn1Node IAsn1Node.CreateNode(Asn1Type type, bool constructed, int position) { throw Asn1Decoder.Absent(); }
        void IAsn1Node.GrowNode(byte[] buffer, int offset, int count) { throw Asn1Decoder.Absent(); }
        void IAsn1Node.Finish() { throw Asn1Decoder.Absent(); }
        void IAsn1Node.Save(Asn1Encoder output) { throw Asn1Decoder.Absent(); }
    }

    public enum SubjectIdentifierType { IssuerAndSerialNumber, SubjectKeyIdentifier }

    /// <summary>以颁发者与序列号、或以使用者密钥标识符指明一张证书</summary>
    public class SubjectIdentifier
    {
        /// <summary>
        /// With no constructor and no setters, every instance of this stub keeps default values:
        /// Type is IssuerAndSerialNumber and the other three properties are null, so no certificate
        /// is actually identified.
        /// </summary>
        public SubjectIdentifierType Type { get; }
        public DistinguishedName Issuer { get; }
        public byte[] SerialNumber { get; }
        public byte[] SubjectKeyIdentifier { get; }
    }

    public interface ICertificateFinder
    {
        CertificateChain Find(SubjectIdentifier subjectIdentifier, CertificateStore additional);
    }
}
