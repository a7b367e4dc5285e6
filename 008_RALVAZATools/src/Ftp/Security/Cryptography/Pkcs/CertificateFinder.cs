/*
 * Finds the certificate chain matching a subject identifier, either by issuer and serial number or
 * by subject key identifier. The default finder searches an optional caller store first, then the
 * My, TrustedPeople and AddressBook system stores in that order, and builds a chain from the first
 * match. A finder made by CreateFinder first scans the chains it was given and falls back to the
 * default finder when none match.
 */
using System;
using RALVAZA.Tools.Ftp.Security.Certificates;
using Certificate = RALVAZA.Tools.Ftp.Security.Certificates.Certificate;
using CertificateChain = RALVAZA.Tools.Ftp.Security.Certificates.CertificateChain;

namespace RALVAZA.Tools.Ftp.Security.Cryptography.Pkcs
{
	public abstract class CertificateFinder
	{
		private class FinderDefault : ICertificateFinder
		{
			public CertificateChain Find(SubjectIdentifier subjectIdentifier, CertificateStore additional)
			{
				CertificateChain retval;
				if (additional != null)
				{
					// The caller's store gets null as its extra chain-building store, while the
					// system stores below are passed the caller's store so their chains can draw
					// on it.
					retval = Find(additional, CertificateFindOptions.None, subjectIdentifier, null);
					if (retval != null)
						return retval;
				}
				foreach (CertificateStoreName value in new CertificateStoreName[] { CertificateStoreName.My, CertificateStoreName.TrustedPeople, CertificateStoreName.AddressBook })
				{
					// Store names that do not exist on this machine are skipped rather than
					// opened.
					if (CertificateStore.Exists(value))
					{
						CertificateStore store = new CertificateStore(value);
						retval = Find(store, CertificateFindOptions.None, subjectIdentifier, additional);
						store.Dispose();
						if (retval != null)
							return retval;
					}
				}
				return null;
			}

			private static CertificateChain Find(CertificateStore store, CertificateFindOptions options, SubjectIdentifier subjectIdentifier, CertificateStore additional)
			{
				DistinguishedName issuer = subjectIdentifier.Issuer;
				byte[] serial = subjectIdentifier.SerialNumber;
				byte[] id = subjectIdentifier.SubjectKeyIdentifier;
				Certificate[] certificates;
				if (subjectIdentifier.Type == SubjectIdentifierType.IssuerAndSerialNumber)
				{
					certificates = store.FindCertificates(issuer, serial, options);
				}
				else
				{
					certificates = store.FindCertificates(CertificateFindType.SubjectKeyIdentifier, id, options);
				}
				if (certificates.Length == 0)
				{
					return null;
				}
				// When several certificates match, only the first is used to build the chain.
				return CertificateChain.BuildFrom(certificates[0], additional);
			}
		}

		public static readonly ICertificateFinder Default = new FinderDefault();

		private class CertificateChainFinder : ICertificateFinder
		{
			private readonly CertificateChain[] _chains;

			public CertificateChainFinder(CertificateChain[] chains)
			{
				_chains = chains;
			}

			public CertificateChain Find(SubjectIdentifier subjectIdentifier, CertificateStore additional)
			{
				if (_chains != null)
				{
					for (int i = 0; i < _chains.Length; i++)
					{
						// A chain matches if any certificate in it, not only the first, matches
						// the identifier, and the whole chain is returned.
						for (int j = 0; j < _chains[i].Count; j++)
						{
							switch (subjectIdentifier.Type)
							{
								case SubjectIdentifierType.IssuerAndSerialNumber:
									if ((subjectIdentifier.Issuer == _chains[i][j].GetIssuer()) && (IntegerNode.Compare(subjectIdentifier.SerialNumber, _chains[i][j].GetSerialNumber())))
									{
										return _chains[i];
									}
									break;
								case SubjectIdentifierType.SubjectKeyIdentifier:
									if (IntegerNode.Compare(subjectIdentifier.SubjectKeyIdentifier, _chains[i][j].GetSubjectKeyIdentifier()))
									{
										return _chains[i];
									}
									break;
								default:
									break;
							}
						}
					}
				}
				// This fallback is also reached when the chains array is null.
				return CertificateFinder.Default.Find(subjectIdentifier, additional);
			}
		}

		private CertificateFinder()
		{
		}

		public static ICertificateFinder CreateFinder(params CertificateChain[] certificates)
		{
			return new CertificateChainFinder(certificates);
		}
	}
}
