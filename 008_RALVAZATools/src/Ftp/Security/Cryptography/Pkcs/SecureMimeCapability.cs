namespace RALVAZA.Tools.Ftp.Security.Cryptography.Pkcs
{
    using System.Security.Cryptography;

    /// <summary>
    ///     Represents an S/MIME capability in an <see cref="SecureMimeCapabilityCollection" />.
    /// </summary>
    public class SecureMimeCapability : IAsn1Node
    {
        private OidNode _capability;
        private RawNode _parameters;

        internal SecureMimeCapability()
        {
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="SecureMimeCapability" /> class.
        /// </summary>
        /// <param name="oid">
        ///     An <see cref="ObjectIdentifier" /> object that identifies the security algorithm or S/MIME
        ///     attribute that is supported by the S/MIME capabilities collection.
        /// </param>
        public SecureMimeCapability(ObjectIdentifier oid)
        {
            _capability = new OidNode(oid);
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="SecureMimeCapability" /> class.
        /// </summary>
        /// <param name="oid">
        ///     An <see cref="ObjectIdentifier" /> object that identifies the security algorithm or S/MIME
        ///     attribute that is supported by the S/MIME capabilities collection.
        /// </param>
        /// <param name="parameters">
        ///     An array of <see cref="byte" />. The array contains the DER encoded security algorithm or S/MIME
        ///     attribute parameter values.
        /// </param>
        public SecureMimeCapability(ObjectIdentifier oid, byte[] parameters)
            : this(oid)
        {
            // A null array leaves the capability without parameters, and Parameters then returns
            // null.
            if (parameters != null)
            {
                RawNode node = new RawNode();
                Asn1Decoder.Decode(node, parameters);
                _parameters = node;
            }
        }

        /// <summary>
        /// The copy shares the identifier node with this instance, and only the parameters node
        /// goes through its own Clone.
        /// </summary>
        internal SecureMimeCapability Clone()
        {
            SecureMimeCapability copy = new SecureMimeCapability();
            copy._capability = _capability;
            if (_parameters != null)
            {
                copy._parameters = _parameters.Clone();
            }
            return copy;
        }

        void IAsn1Node.Begin(Asn1Type type, bool constructed, int position)
        {
            Asn1Decoder.CheckType(Asn1Type.Sequence, type, constructed);
        }

        /// <summary>
        /// Position 0 is the identifier and position 1 the optional parameters; any later element
        /// gets no node.
        /// </summary>
        IAsn1Node IAsn1Node.CreateNode(Asn1Type type, bool constructed, int position)
        {
            switch (position)
            {
                case 0:
                    _capability = new OidNode();
                    return _capability;

                case 1:
                    _parameters = new RawNode();
                    return _parameters;

                default:
                    return null;
            }
        }

        /// <summary>
        /// Decoding a sequence without a first element is rejected, so the Oid property has an
        /// identifier to read after any successful decode.
        /// </summary>
        void IAsn1Node.Finish()
        {
            if (_capability == null)
            {
                throw new CryptographicException("S/MIME capability does not contain an identifier.");
            }
        }

        /// <summary>
        /// A sequence has no content of its own; its elements arrive through CreateNode.
        /// </summary>
        void IAsn1Node.GrowNode(byte[] buffer, int offset, int count)
        {
        }

        /// <summary>
        /// The parameters element is optional and is left out entirely when absent, so the output
        /// is then a sequence holding only the identifier.
        /// </summary>
        void IAsn1Node.Save(Asn1Encoder output)
        {
            if (_parameters == null)
            {
                output.WriteSequence(_capability);
            }
            else
            {
                output.WriteSequence(_capability, _parameters);
            }
        }

        /// <summary>
        ///     Gets the <see cref="ObjectIdentifier" /> object that identifies the security algorithm or S/MIME
        ///     attribute that is supported by the S/MIME capabilities collection.
        /// </summary>
        public ObjectIdentifier Oid
        {
            get { return _capability.Oid; }
        }

        /// <summary>
        ///     Gets the DER encoded security algorithm or S/MIME attribute parameter values.
        /// </summary>
        public byte[] Parameters
        {
            get { return _parameters == null ? null : _parameters.Value; }
        }
    }
}
