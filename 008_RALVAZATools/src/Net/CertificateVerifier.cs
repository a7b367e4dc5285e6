/*
 * Provides two shared certificate verifiers: one accepts every chain, and the other validates the
 * chain and turns the validation status flags into a single acceptance result. The private
 * constructor stops the class from being created or derived from outside itself, so the two static
 * fields are the way to reach the verifiers.
 */
using RALVAZA.Tools.Ftp.Security.Certificates;

namespace RALVAZA.Tools.Net
{
    public abstract class CertificateVerifier
    {
        public static readonly ICertificateVerifier AcceptAll = new VerifierAcceptAll();
        public static readonly ICertificateVerifier Default = new VerifierDefault();

        private CertificateVerifier() { }

        private class VerifierAcceptAll : ICertificateVerifier
        {
            public TlsCertificateAcceptance Verify(TlsSocket socket, string commonName, CertificateChain certificateChain)
            {
                return TlsCertificateAcceptance.Accept;
            }
        }
        private class VerifierDefault : ICertificateVerifier
        {
            public TlsCertificateAcceptance Verify(TlsSocket socket, string commonName, CertificateChain certificateChain)
            {
                if (socket.Parameters.Entity == TlsConnectionEnd.Server)
                    commonName = null; // 服务器方不要求检查通用名

                ValidationResult result = certificateChain.Validate(commonName, ValidationOptions.None);
                // The checks run in order and the first matching flag wins, so a chain that is
                // both expired and mismatched in name yields Expired; status bits that none of
                // these tests match fall through to Bad.
                if (result.Valid)
                    return TlsCertificateAcceptance.Accept;
                else if (0 != (result.Status & ValidationStatus.TimeNotValid))
                    return TlsCertificateAcceptance.Expired;
                else if (0 != (result.Status & ValidationStatus.Revoked))
                    return TlsCertificateAcceptance.Revoked;
                else if (0 != (result.Status & (ValidationStatus.IncompleteChain | ValidationStatus.RootNotTrusted | ValidationStatus.UnknownCa)))
                    return TlsCertificateAcceptance.UnknownAuthority;
                else if (0 != (result.Status & (ValidationStatus.Malformed | ValidationStatus.UnknownError)))
                    return TlsCertificateAcceptance.Other;
                else if (0 != (result.Status & ValidationStatus.CnNotMatch))
                    return TlsCertificateAcceptance.CommonNameMismatch;
                else
                    return TlsCertificateAcceptance.Bad;
            }
        }
    }
}
