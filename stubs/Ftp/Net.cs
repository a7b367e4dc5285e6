// 替身：008 的 Net/ 片段所用的厂商 FTP 客户端与 TLS 类型（Ftp、FtpWebRequest、Handshake、TlsException 等）。
// 只含调用者用到的成员；FTP 客户端核心不在本树中，Ftp 的方法只为 FtpMethod 的反射表而声明。
using System;
using System.IO;
using System.Net;

namespace RALVAZA.Tools.Net
{
    #region FTP
    public enum FtpSecurity { }
    public enum FtpListingType { }
    public enum FtpSecureUpgradeType { }
    public enum FtpTransferType { }
    public enum FtpExceptionStatus { ServerProtocolViolation }

    public class FtpItem { }

    public class FtpResponse
    {
        /// <summary>
        /// Code and Raw are get-only with no initializer or constructor, so they always read 0 and
        /// null.
        /// </summary>
        public int Code { get; }
        public string Raw { get; }
    }

    [Serializable]
    public class FtpException : Exception
    {
        /// <summary>
        /// The status argument is ignored; only the message is kept.
        /// </summary>
        public FtpException(string message, FtpExceptionStatus status) : base(message) { }
    }

    public static class ProxySocket
    {
        public static byte[] GetAddressBytes(IPAddress address) { return address.GetAddressBytes(); }
    }

    /// <summary>FTP 请求，由框架自带的 FTP 请求完成</summary>
    public class FtpWebRequest
    {
        private readonly System.Net.FtpWebRequest _request;
        /// <summary>
        /// Nothing here sets Method, credentials or other options on the framework request, so it
        /// runs with System.Net.FtpWebRequest's defaults.
        /// </summary>
        public FtpWebRequest(Uri uri) { _request = (System.Net.FtpWebRequest)WebRequest.Create(uri); }
        public Stream GetRequestStream() { return _request.GetRequestStream(); }
        public WebResponse GetResponse() { return _request.GetResponse(); }
    }

    /// <summary>FTP 客户端：核心不在本树中，各方法报告不支持</summary>
    public class Ftp
    {
        private static NotSupportedException Absent() { return new NotSupportedException("FTP client core is not part of this tree."); }
        public long AppendFile(string localPath, string remotePath, long offset, long length) { throw Absent(); }
        public long AppendFile(Stream source, string remotePath, long length) { throw Absent(); }
        public void ChangeDirectory(string path) { throw Absent(); }
        public void ClearCommandChannel() { throw Absent(); }
        public void Connect(string serverName, int serverPort) { throw Absent(); }
        public void Connect(string serverName, int serverPort, TlsParameters parameters, FtpSecurity security) { throw Absent(); }
        public void CreateDirectory(string path) { throw Absent(); }
        public void DeleteFile(string path) { throw Absent(); }
        public bool DirectoryExists(string path) { throw Absent(); }
        public void Disconnect() { throw Absent(); }
        public bool FileExists(string path) { throw Absent(); }
        public string GetCurrentDirectory() { throw Absent(); }
        public DateTime GetFileDateTime(string path) { throw Absent(); }
        public long GetFileLength(string path) { throw Absent(); }
        public long GetFile(string remotePath, string localPath, long offset, long length) { throw Absent(); }
        public long GetFile(string remotePath, Stream target, long offset) { throw Absent(); }
        public FtpItem[] GetList(string path) { throw Absent(); }
        public Stream GetRawList(string path, FtpListingType type) { throw Absent(); }
        public string GetSystemName() { throw Absent(); }
        public void KeepAlive() { throw Absent(); }
        public void Login(string userName, string password) { throw Absent(); }
        public void Logoff() { throw Absent(); }
        public long PutFile(string localPath, string remotePath, long offset, long remoteOffset, long length) { throw Absent(); }
        public long PutFile(Stream source, string remotePath, long remoteOffset, long length) { throw Absent(); }
        public string PutUniqueFile(string localPath) { throw Absent(); }
        public string PutUniqueFile(Stream source) { throw Absent(); }
        public FtpResponse ReadResponse() { throw Absent(); }
        public void Reinitialize() { throw Absent(); }
        public void RemoveDirectory(string path) { throw Absent(); }
        public void Rename(string fromPath, string toPath) { throw Absent(); }
        public void Secure(TlsParameters parameters, FtpSecureUpgradeType type) { throw Absent(); }
        public FtpResponse SendCommand(string command) { throw Absent(); }
        public void SetFileDateTime(string path, DateTime dateTime) { throw Absent(); }
        public void SetTransferType(FtpTransferType type) { throw Absent(); }
        public FtpResponse Site(string command) { throw Absent(); }
    }
    #endregion

    #region TLS
    public enum TlsProtocol { SSL30 = 0x300, TLS10 = 0x301, TLS11 = 0x302 }
    public enum TlsConnectionEnd { Client, Server }
    public enum TlsBulkCipherAlgorithm { RC4, RC2, DES, TripleDES, AES }
    public enum TlsMacAlgorithm { MD5, SHA1 }
    public enum TlsCertificateAcceptance { Accept, Expired, Revoked, UnknownAuthority, Other, CommonNameMismatch, Bad }
    public enum HandshakeType : byte { CertificateRequest = 13, ServerHelloDone = 14, ClientKeyExchange = 16 }
    public enum AlertDescription : byte { BadRecordMac = 20, DecryptionFailed = 21, DecodeError = 50 }

    [Serializable]
    public class TlsException : Exception
    {
        /// <summary>
        /// The alert is never stored. The alert-only and inner-exception forms use its enum name as
        /// the message, and the message form drops it entirely.
        /// </summary>
        public TlsException(AlertDescription alert) : base(alert.ToString()) { }
        public TlsException(AlertDescription alert, string message) : base(message) { }
        public TlsException(AlertDescription alert, Exception inner) : base(alert.ToString(), inner) { }
    }

    /// <summary>握手报文：4 字节报头（类型 + 24 位长度）后接报文体</summary>
    public abstract class Handshake
    {
        private readonly HandshakeType _type;
        protected Handshake(HandshakeType type) { _type = type; }
        public abstract int Length { get; }
        public virtual void CopyTo(byte[] array, int index)
        {
            int length = Length - 4;
            array[index] = (byte)_type;
            array[index + 1] = (byte)(length >> 16);
            array[index + 2] = (byte)(length >> 8);
            array[index + 3] = (byte)length;
        }
    }

    public class TlsCipher
    {
        public TlsProtocol Protocol { get; set; }
        public TlsBulkCipherAlgorithm CipherAlgorithm { get; set; }
        public TlsMacAlgorithm MacAlgorithm { get; set; }
        public bool Cbc { get; set; }
        public bool Exportable { get; set; }
        public int BlockSize { get; set; }
        public int MacSize { get; set; }
        public int KeyMaterialSize { get; set; }
        public int KeySize { get; set; }
    }

    public class TlsParameters
    {
        public TlsConnectionEnd Entity { get; set; }
    }

    public class TlsSocket
    {
        public TlsParameters Parameters { get; set; }
    }

    public interface ICertificateVerifier
    {
        TlsCertificateAcceptance Verify(TlsSocket socket, string commonName, RALVAZA.Tools.Ftp.Security.Certificates.CertificateChain certificateChain);
    }
    #endregion
}
