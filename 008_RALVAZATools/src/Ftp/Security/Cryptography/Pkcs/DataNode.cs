/*
 * Collects the content bytes of one ASN.1 element and writes them back as a type and value pair.
 * Begin opens a buffer, GrowNode appends to it and Finish turns it into the stored value, so calls
 * must come in that order. For a constructed element CreateNode hands out an inner node that
 * forwards its content into the same buffer, and that inner node rejects a further level of
 * nesting.
 */
using System;
using System.Security;
using System.Security.Cryptography;
using System.IO;
using System.Security.Cryptography.X509Certificates;

namespace RALVAZA.Tools.Ftp.Security.Cryptography.Pkcs {
  internal abstract class DataNode : IAsn1Node {
    #region Fields

    private MemoryStream _buffer;
    private InnerDataNode _inner;
    private Asn1Type _type;
    private Byte[] _value;

    #endregion

    #region Constructors

    /// <summary>
    /// Leaves the value null, so Length throws until Begin and Finish have run.
    /// </summary>
    protected DataNode () { }

    protected DataNode (Asn1Type type, Byte[] data) {
      _type = type;
      _value = data;
    }

    #endregion

    #region Methods

    public virtual void Begin (Asn1Type type, Boolean constructed, Int32 position) {
      _type   = type;
      _buffer = new MemoryStream ();

      if (constructed) {
        _inner = new InnerDataNode (this);
      }
    }

    public virtual IAsn1Node CreateNode (Asn1Type type, Boolean constructed, Int32 position) {
      // Returns null unless Begin saw a constructed element.
      return _inner;
    }

    public virtual void Finish () {
      _value  = _buffer.ToArray ();
      _buffer = null;
    }

    public virtual void GrowNode (Byte [] buffer, Int32 offset, Int32 count) {
      _buffer.Write (buffer, offset, count);
    }

    void IAsn1Node.Save (Asn1Encoder output) {
      output.WriteDataNode (_type, _value);
    }

    protected virtual void Save (Asn1Encoder output, Byte type) { }

    public Byte[] ToBytes () {
      return Asn1Encoder.Encode (this);
    }

    #endregion

    #region Properties

    /// <summary>
    /// Counts one tag byte, the length bytes and the content. Under 128 bytes the length takes one
    /// byte; above that a prefix byte plus one to four count bytes follow. For 200 bytes: 1 + 2 +
    /// 200 = 203.
    /// </summary>
    public Int32 Length {
      get {
        int vlen = _value.Length;

        if      (vlen < 128)      return vlen + 2;
        else if (vlen < 256)      return vlen + 3;
        else if (vlen < 65536)    return vlen + 4;
        else if (vlen < 16777216) return vlen + 5;

        else                      return vlen + 6;
      }
    }

    public Asn1Type Type {
      get { return _type; }
    }

    public Byte[] Value {
      get { return _value; }
    }

    #endregion

    #region Helper Classes

    private class InnerDataNode : IAsn1Node {
      private readonly DataNode _outer;

      public InnerDataNode (DataNode outer) {
        _outer = outer;
      }

      /// <summary>
      /// Does nothing, because each segment's bytes go straight into the outer buffer and are
      /// concatenated there.
      /// </summary>
      public void Begin (Asn1Type type, Boolean constructed, Int32 position) {
		}

      public IAsn1Node CreateNode (Asn1Type type, Boolean constructed, Int32 position) {
		// Only one level of constructed nesting is accepted below a data node.
		throw new CryptographicException ("Constructed node encountered within constructed primitive node.");
      }

      public void Finish () { }

      public void GrowNode (Byte[] buffer, Int32 offset, Int32 count) {
        _outer.GrowNode (buffer, offset, count);
      }

      void IAsn1Node.Save (Asn1Encoder output) { }
    }

    #endregion
  }
}
