/*
 * Holds DSA domain parameters p, q and g as integer nodes. The decoder fills them by asking for
 * the node at each position of a sequence, and Save writes them back as a sequence in the same
 * order. GetDSAParameters passes each value through IntegerNode.Trim into the platform
 * DSAParameters structure.
 */
using System;

namespace RALVAZA.Tools.Ftp.Security.Cryptography.Pkcs
{
	internal class DssParms : IAsn1Node
	{
		private readonly IntegerNode _g;
		private readonly IntegerNode _p;
		private readonly IntegerNode _q;

		internal DssParms()
		{
			_p = new IntegerNode();
			_q = new IntegerNode();
			_g = new IntegerNode();
		}

		internal DssParms(IntegerNode p, IntegerNode q, IntegerNode g)
		{
			_p = new IntegerNode();
			_q = new IntegerNode();
			_g = new IntegerNode();
			// The fresh nodes created above are replaced by the given ones, which are stored by
			// reference.
			_p = p;
			_q = q;
			_g = g;
		}
		#region IAsn1Node Members
		public void Save(Asn1Encoder output)
		{
			output.WriteSequence(_p, _q, _g);
		}

		IAsn1Node IAsn1Node.CreateNode(Asn1Type type, bool constructed, int position)
		{
			switch (position)
			{
				case 0:
					return _p;
				case 1:
					return _q;
				case 2:
					return _g;
			}
			// Positions after the third have no node.
			return null;
		}

		void IAsn1Node.Begin(Asn1Type type, bool constructed, int position)
		{
			Asn1Decoder.CheckType(Asn1Type.Sequence, type, constructed);
		}

		void IAsn1Node.Finish()
		{
		}

		void IAsn1Node.GrowNode(byte[] buffer, int offset, int count)
		{
		}
		#endregion

		#region DSA
		public System.Security.Cryptography.DSAParameters GetDSAParameters()
		{
			byte[] p = IntegerNode.Trim(_p.Value);
			byte[] q = IntegerNode.Trim(_q.Value);
			byte[] g = IntegerNode.Trim(_g.Value);
			return new System.Security.Cryptography.DSAParameters { P=p, Q=q, G=g };
		}
		#endregion
	}
}
