// 替身：008 的 Ftp/ 与 Net/ 片段所用的厂商证书类型（Certificate、CertificateChain、CertificateStore、
// DistinguishedName、ValidationResult 及其枚举）；由框架的 X509Certificate2、X509Chain、X509Store 完成。
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using RALVAZA.Tools.Ftp.Security.Cryptography.Pkcs;

namespace RALVAZA.Tools.Ftp.Security.Certificates
{
    public enum CertificateStoreName { My, TrustedPeople, AddressBook }
    public enum CertificateFindOptions { None }
    public enum CertificateFindType { SubjectKeyIdentifier }
    public enum ValidationOptions { None }

    [Flags]
    public enum ValidationStatus
    {
        TimeNotValid = 1, Revoked = 2, IncompleteChain = 4, RootNotTrusted = 8,
        UnknownCa = 16, Malformed = 32, UnknownError = 64, CnNotMatch = 128
    }

    public class ValidationResult
    {
        public ValidationResult(ValidationStatus status) { Status = status; }
        public ValidationStatus Status { get; private set; }
        public bool Valid { get { return Status == 0; } }
    }

    /// <summary>X.500 名称（DER 编码）</summary>
    public class DistinguishedName
    {
        private readonly byte[] _data;
        public DistinguishedName(byte[] data) { _data = (byte[])data.Clone(); }
        public byte[] ToArray() { return (byte[])_data.Clone(); }
        public static bool operator ==(DistinguishedName a, DistinguishedName b)
        {
            if (ReferenceEquals(a, null) || ReferenceEquals(b, null)) return ReferenceEquals(a, b);
            return Convert.ToBase64String(a._data) == Convert.ToBase64String(b._data);
        }
        public static bool operator !=(DistinguishedName a, DistinguishedName b) { return !(a == b); }
        public override bool Equals(object obj) { return this == obj as DistinguishedName; }
        public override int GetHashCode() { return Convert.ToBase64String(_data).GetHashCode(); }
    }

    public class Certificate
    {
        internal readonly X509Certificate2 X509;
        public Certificate(X509Certificate2 certificate) { X509 = certificate; }

        /// <summary>以证书私钥解密（PKCS#1 v1.5）</summary>
        public byte[] Decrypt(byte[] data, bool silent)
        {
            return ((RSACryptoServiceProvider)X509.PrivateKey).Decrypt(data, false);
        }

        public DistinguishedName GetIssuer() { return new DistinguishedName(X509.IssuerName.RawData); }

        /// <summary>序列号（高位在前）</summary>
        public byte[] GetSerialNumber()
        {
            byte[] serial = X509.GetSerialNumber();
            Array.Reverse(serial);
            return serial;
        }

        public byte[] GetSubjectKeyIdentifier()
        {
            foreach (X509Extension extension in X509.Extensions)
            {
                X509SubjectKeyIdentifierExtension ski = extension as X509SubjectKeyIdentifierExtension;
                if (ski != null) return HexToBytes(ski.SubjectKeyIdentifier);
            }
            return null;
        }

        internal static byte[] HexToBytes(string hex)
        {
            byte[] result = new byte[hex.Length / 2];
            for (int i = 0; i < result.Length; i++) result[i] = Convert.ToByte(hex.Substring(i * 2, 2), 16);
            return result;
        }
    }

    /// <summary>证书链：第一个为末端证书</summary>
    public class CertificateChain
    {
        private readonly List<Certificate> _certificates = new List<Certificate>();
        public CertificateChain(params Certificate[] certificates) { _certificates.AddRange(certificates); }
        public int Count { get { return _certificates.Count; } }
        public Certificate this[int index] { get { return _certificates[index]; } }

        private static X509Chain CreateChain(IEnumerable<X509Certificate2> extra)
        {
            X509Chain chain = new X509Chain();
            chain.ChainPolicy.RevocationMode = X509RevocationMode.NoCheck;
            foreach (X509Certificate2 certificate in extra) chain.ChainPolicy.ExtraStore.Add(certificate);
            return chain;
        }

        public static CertificateChain BuildFrom(Certificate certificate, CertificateStore additional)
        {
            X509Chain chain = CreateChain(additional == null ? new X509Certificate2[0] : additional.All());
            chain.Build(certificate.X509);
            CertificateChain result = new CertificateChain(certificate);
            for (int i = 1; i < chain.ChainElements.Count; i++) result._certificates.Add(new Certificate(chain.ChainElements[i].Certificate));
            return result;
        }

        /// <summary>验证证书链；commonName 不为空时还检查末端证书的通用名</summary>
        public ValidationResult Validate(string commonName, ValidationOptions options)
        {
            List<X509Certificate2> extra = new List<X509Certificate2>();
            for (int i = 1; i < Count; i++) extra.Add(this[i].X509);
            X509Chain chain = CreateChain(extra);
            ValidationStatus status = 0;
            if (!chain.Build(this[0].X509))
            {
                foreach (X509ChainStatus s in chain.ChainStatus)
                {
                    X509ChainStatusFlags f = s.Status;
                    if ((f & X509ChainStatusFlags.NotTimeValid) != 0) status |= ValidationStatus.TimeNotValid;
                    else if ((f & X509ChainStatusFlags.Revoked) != 0) status |= ValidationStatus.Revoked;
                    else if ((f & X509ChainStatusFlags.PartialChain) != 0) status |= ValidationStatus.IncompleteChain;
                    else if ((f & X509ChainStatusFlags.UntrustedRoot) != 0) status |= ValidationStatus.RootNotTrusted;
                    else if ((f & (X509ChainStatusFlags.NotSignatureValid | X509ChainStatusFlags.InvalidExtension | X509ChainStatusFlags.InvalidBasicConstraints)) != 0) status |= ValidationStatus.Malformed;
                    else if (f != X509ChainStatusFlags.NoError) status |= ValidationStatus.UnknownError;
                }
            }
            if (commonName != null && string.Compare(commonName, this[0].X509.GetNameInfo(X509NameType.SimpleName, false), StringComparison.OrdinalIgnoreCase) != 0)
                status |= ValidationStatus.CnNotMatch;
            return new ValidationResult(status);
        }
    }

    /// <summary>当前用户的系统证书存储区</summary>
    public class CertificateStore : IDisposable
    {
        private readonly X509Store _store;

        public CertificateStore(CertificateStoreName name)
        {
            _store = new X509Store((StoreName)Enum.Parse(typeof(StoreName), name.ToString()), StoreLocation.CurrentUser);
            _store.Open(OpenFlags.ReadOnly);
        }

        public static bool Exists(CertificateStoreName name)
        {
            X509Store store = new X509Store((StoreName)Enum.Parse(typeof(StoreName), name.ToString()), StoreLocation.CurrentUser);
            try { store.Open(OpenFlags.ReadOnly | OpenFlags.OpenExistingOnly); return true; }
            catch (CryptographicException) { return false; }
            finally { store.Close(); }
        }

        internal X509Certificate2[] All()
        {
            X509Certificate2[] all = new X509Certificate2[_store.Certificates.Count];
            _store.Certificates.CopyTo(all, 0);
            return all;
        }

        public Certificate[] FindCertificates(DistinguishedName issuer, byte[] serialNumber, CertificateFindOptions options)
        {
            List<Certificate> found = new List<Certificate>();
            foreach (X509Certificate2 x509 in All())
            {
                Certificate certificate = new Certificate(x509);
                if (certificate.GetIssuer() == issuer && IntegerNode.Compare(certificate.GetSerialNumber(), serialNumber)) found.Add(certificate);
            }
            return found.ToArray();
        }

        public Certificate[] FindCertificates(CertificateFindType type, byte[] value, CertificateFindOptions options)
        {
            List<Certificate> found = new List<Certificate>();
            foreach (X509Certificate2 x509 in All())
            {
                Certificate certificate = new Certificate(x509);
                byte[] id = certificate.GetSubjectKeyIdentifier();
                if (id != null && Convert.ToBase64String(id) == Convert.ToBase64String(value)) found.Add(certificate);
            }
            return found.ToArray();
        }

        public void Dispose() { _store.Close(); }
    }
}
