/*
 * Holds a decoded set of revocation lists as raw nodes: each child met while decoding becomes a
 * new entry, and Finish then drops entries whose value starts with a byte that has the high bit
 * set.
 */
namespace RALVAZA.Tools.Ftp.Security.Cryptography.Pkcs
{
	internal class CertificateRevocationLists : CryptographicCollection, IAsn1Node
	{
		public CertificateRevocationLists() :
			base(Asn1Type.Set)
		{
		}

		internal CertificateRevocationLists Clone()
		{
			CertificateRevocationLists retval = new CertificateRevocationLists();
			for (int i = 0; i < Count; i++)
			{
				retval.Add(((RawNode)this[i]).Clone());
			}
			return retval;
		}

		IAsn1Node IAsn1Node.CreateNode(Asn1Type type, bool constructed, int position)
		{
			IAsn1Node retval = new CertificateRevocationList();
			Add(retval);
			return retval;
		}

		void IAsn1Node.Finish()
		{
			for (int i = 0; i < Count; i++)
			{
				RawNode value = (RawNode)this[i];
				byte[] blob = value.Value;
				if ((blob.Length > 0) && ((blob[0] & 0x80) != 0))
				{
					RemoveAtInternal(i);
					// Stepping back after a removal makes sure the entry that shifted into slot i
					// is checked too.
					i--;
				}
			}
		}
	}
}
