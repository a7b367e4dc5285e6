// 替身：008 的 Ftp/ 与 Net/ 片段所用的厂商证书类型（Certificate、CertificateChain、CertificateStore、
// DistinguishedName、ValidationResult 及其枚举），只含调用者用到的成员；由框架的 X509Certificate2、X509Chain、X509Store 完成。
using System;
using System.Collections.Generic;
using System.Runtime.Remoting.Metadata.W3cXsd2001;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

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
        public ValidationStatus Status { get; internal set; }
        public bool Valid { get { return Status == 0; } }
    }

    /// <summary>X.500 名称（DER 编码）</summary>
    public class DistinguishedName
    {
        private readonly X500DistinguishedName _name;
        public DistinguishedName(byte[] data) { _name = new X500DistinguishedName(data); }
        public byte[] ToArray() { return _name.RawData; }
        public static bool operator ==(DistinguishedName a, DistinguishedName b)
        {
            return ReferenceEquals(a, b) || !ReferenceEquals(a, null) && !ReferenceEquals(b, null) && a._name.Name == b._name.Name;
        }
        public static bool operator !=(DistinguishedName a, DistinguishedName b) { return !(a == b); }
    }

    public class Certificate
    {
        internal readonly X509Certificate2 X509;
        internal Certificate(X509Certificate2 certificate) { X509 = certificate; }

        /// <summary>以证书私钥解密（PKCS#1 v1.5）</summary>
        public byte[] Decrypt(byte[] data, bool silent) { return ((RSACryptoServiceProvider)X509.PrivateKey).Decrypt(data, false); }

        public DistinguishedName GetIssuer() { return new DistinguishedName(X509.IssuerName.RawData); }

        /// <summary>序列号（高位在前）</summary>
        public byte[] GetSerialNumber() { return SoapHexBinary.Parse(X509.SerialNumber).Value; }

        public byte[] GetSubjectKeyIdentifier()
        {
            X509SubjectKeyIdentifierExtension ski = X509.Extensions["2.5.29.14"] as X509SubjectKeyIdentifierExtension;
            return ski == null ? null : SoapHexBinary.Parse(ski.SubjectKeyIdentifier).Value;
        }
    }

    /// <summary>证书链：第一个为末端证书</summary>
    public class CertificateChain
    {
        private static readonly X509ChainStatusFlags[] Mapped = { X509ChainStatusFlags.NotTimeValid, X509ChainStatusFlags.Revoked, X509ChainStatusFlags.PartialChain, X509ChainStatusFlags.UntrustedRoot };
        private readonly List<Certificate> _certificates = new List<Certificate>();
        public int Count { get { return _certificates.Count; } }
        public Certificate this[int index] { get { return _certificates[index]; } }

        private static X509Chain Chain(X509Certificate2Collection extra)
        {
            X509Chain chain = new X509Chain();
            chain.ChainPolicy.ExtraStore.AddRange(extra);
            return chain;
        }

        public static CertificateChain BuildFrom(Certificate certificate, CertificateStore additional)
        {
            X509Chain chain = Chain(additional == null ? new X509Certificate2Collection() : additional.Certificates);
            chain.Build(certificate.X509);
            CertificateChain result = new CertificateChain();
            result._certificates.Add(certificate);
            for (int i = 1; i < chain.ChainElements.Count; i++) result._certificates.Add(new Certificate(chain.ChainElements[i].Certificate));
            return result;
        }

        /// <summary>验证证书链；commonName 不为空时还检查末端证书的通用名</summary>
        public ValidationResult Validate(string commonName, ValidationOptions options)
        {
            // The options argument is ignored; the chain is rebuilt from the stored certificates
            // alone, under X509Chain's default policy.
            X509Certificate2 leaf = this[0].X509;
            X509Chain chain = Chain(new X509Certificate2Collection(_certificates.ConvertAll(c => c.X509).ToArray()));
            ValidationResult result = new ValidationResult();
            if (!chain.Build(leaf))
                foreach (X509ChainStatus s in chain.ChainStatus)
                {
                    // Only the four flags in Mapped keep their own bit (index 2, PartialChain,
                    // gives 1 << 2 = IncompleteChain). Every other chain status becomes
                    // UnknownError, so this stub never sets UnknownCa or Malformed.
                    int i = Array.IndexOf(Mapped, s.Status);
                    result.Status |= i < 0 ? ValidationStatus.UnknownError : (ValidationStatus)(1 << i);
                }
            if (commonName != null && string.Compare(commonName, leaf.GetNameInfo(X509NameType.SimpleName, false), StringComparison.OrdinalIgnoreCase) != 0)
                result.Status |= ValidationStatus.CnNotMatch;
            return result;
        }
    }

    /// <summary>当前用户的系统证书存储区</summary>
    public class CertificateStore : IDisposable
    {
        private readonly X509Store _store;

        public CertificateStore(CertificateStoreName name)
        {
            _store = new X509Store(name.ToString(), StoreLocation.CurrentUser);
            _store.Open(OpenFlags.ReadOnly);
        }

        public static bool Exists(CertificateStoreName name)
        {
            X509Store store = new X509Store(name.ToString(), StoreLocation.CurrentUser);
            try { store.Open(OpenFlags.ReadOnly | OpenFlags.OpenExistingOnly); return true; }
            catch (CryptographicException) { return false; }
            finally { store.Close(); }
        }

        internal X509Certificate2Collection Certificates { get { return _store.Certificates; } }

        private static Certificate[] Wrap(X509Certificate2Collection found)
        {
            List<Certificate> result = new List<Certificate>();
            foreach (X509Certificate2 x509 in found) result.Add(new Certificate(x509));
            return result.ToArray();
        }

        /// <summary>
        /// The options argument is ignored. Because validOnly is false, expired or otherwise
        /// invalid certificates are returned too.
        /// </summary>
        public Certificate[] FindCertificates(DistinguishedName issuer, byte[] serialNumber, CertificateFindOptions options)
        {
            return Wrap(Certificates.Find(X509FindType.FindByIssuerDistinguishedName, new X500DistinguishedName(issuer.ToArray()).Name, false)
                .Find(X509FindType.FindBySerialNumber, new SoapHexBinary(serialNumber).ToString(), false));
        }

        /// <summary>
        /// Both type and options are ignored; the search is always by subject key identifier.
        /// </summary>
        public Certificate[] FindCertificates(CertificateFindType type, byte[] value, CertificateFindOptions options)
        {
            return Wrap(Certificates.Find(X509FindType.FindBySubjectKeyIdentifier, new SoapHexBinary(value).ToString(), false));
        }

        public void Dispose() { _store.Close(); }
    }
}
