/*
 * Looks up, once, the MethodInfo of each listed Ftp and FtpWebRequest method by name and exact
 * parameter types, and keeps it in a static readonly field that code in this assembly can reuse
 * without repeating the reflection. All fields are set by the type initializer the first time
 * FtpMethod is touched. GetMethod returns null when no public method matches the given types, so a
 * renamed method, or one whose signature changed, leaves its field null rather than failing at
 * load. Overloads that share a name are told apart by suffixes such as Path/Stream or
 * Basic/Secure.
 */
using System;

namespace RALVAZA.Tools.Net
{
    /// <summary>
    /// Provides a grouped reference to the <see cref="Ftp"/> class's 
    /// <see cref="System.Reflection.MethodInfo"/> objects.
    /// </summary>
    internal sealed class FtpMethod
    {
        #region Members
        /// <summary>
        /// The Type array must match the parameter list exactly and in order: here two strings
        /// followed by two Int64 values. An overload that differs by a single parameter type will
        /// not be found.
        /// </summary>
        public static readonly System.Reflection.MethodInfo AppendFilePath =
            typeof(Ftp).GetMethod("AppendFile", new Type[] { typeof(System.String), typeof(System.String), typeof(System.Int64), typeof(System.Int64) });

        /// <summary>
        /// Same method name as AppendFilePath; the signature that starts with a Stream and has one
        /// Int64 selects the other overload.
        /// </summary>
        public static readonly System.Reflection.MethodInfo AppendFileStream =
            typeof(Ftp).GetMethod("AppendFile", new Type[] { typeof(System.IO.Stream), typeof(System.String), typeof(System.Int64) });

        public static readonly System.Reflection.MethodInfo ChangeDirectory =
            typeof(Ftp).GetMethod("ChangeDirectory", new Type[] { typeof(System.String) });

        /// <summary>
        /// An empty Type array matches only a parameterless overload; GetMethod with a name alone
        /// would throw AmbiguousMatchException if that name were overloaded.
        /// </summary>
        public static readonly System.Reflection.MethodInfo ClearCommandChannel =
            typeof(Ftp).GetMethod("ClearCommandChannel", new Type[] { });

        /// <summary>
        /// Connect is overloaded; this field keeps the overload that takes a string and an Int32.
        /// </summary>
        public static readonly System.Reflection.MethodInfo ConnectBasic =
            typeof(Ftp).GetMethod("Connect", new Type[] { typeof(System.String), typeof(System.Int32) });

        /// <summary>
        /// Adds TlsParameters and FtpSecurity to the Connect signature; both types must be visible
        /// here for these typeof expressions to compile.
        /// </summary>
        public static readonly System.Reflection.MethodInfo ConnectSecure =
            typeof(Ftp).GetMethod("Connect", new Type[] { typeof(System.String), typeof(System.Int32),
            typeof(TlsParameters), typeof(FtpSecurity) });

        public static readonly System.Reflection.MethodInfo CreateDirectory =
            typeof(Ftp).GetMethod("CreateDirectory", new Type[] { typeof(System.String) });

        public static readonly System.Reflection.MethodInfo DeleteFile =
            typeof(Ftp).GetMethod("DeleteFile", new Type[] { typeof(System.String) });

        public static readonly System.Reflection.MethodInfo DirectoryExists =
            typeof(Ftp).GetMethod("DirectoryExists", new Type[] { typeof(System.String) });

        public static readonly System.Reflection.MethodInfo Disconnect =
            typeof(Ftp).GetMethod("Disconnect", new Type[] { });

        public static readonly System.Reflection.MethodInfo FileExists =
            typeof(Ftp).GetMethod("FileExists", new Type[] { typeof(System.String) });

        public static readonly System.Reflection.MethodInfo GetCurrentDirectory =
            typeof(Ftp).GetMethod("GetCurrentDirectory", new Type[] { });

        public static readonly System.Reflection.MethodInfo GetFileDateTime =
            typeof(Ftp).GetMethod("GetFileDateTime", new Type[] { typeof(System.String) });

        public static readonly System.Reflection.MethodInfo GetFileLength =
            typeof(Ftp).GetMethod("GetFileLength", new Type[] { typeof(System.String) });

        /// <summary>
        /// GetFilePath and GetFileStream share the name GetFile; they differ in whether the second
        /// argument is a string or a Stream and in how many Int64 values follow.
        /// </summary>
        public static readonly System.Reflection.MethodInfo GetFilePath =
            typeof(Ftp).GetMethod("GetFile", new Type[] { typeof(System.String), typeof(System.String),
            typeof(System.Int64), typeof(System.Int64) });

        public static readonly System.Reflection.MethodInfo GetFileStream =
            typeof(Ftp).GetMethod("GetFile", new Type[] { typeof(System.String), typeof(System.IO.Stream),
            typeof(System.Int64) });

        public static readonly System.Reflection.MethodInfo GetList =
            typeof(Ftp).GetMethod("GetList", new Type[] { typeof(System.String) });

        /// <summary>
        /// FtpListingType is part of the signature, so only the two-argument GetRawList is matched.
        /// </summary>
        public static readonly System.Reflection.MethodInfo GetRawList =
            typeof(Ftp).GetMethod("GetRawList", new Type[] { typeof(System.String), typeof(FtpListingType) });

        /// <summary>
        /// Unlike every other field, this one and GetResponse are looked up on FtpWebRequest, not
        /// on Ftp.
        /// </summary>
        public static readonly System.Reflection.MethodInfo GetRequestStream =
            typeof(FtpWebRequest).GetMethod("GetRequestStream", new Type[] { });

        public static readonly System.Reflection.MethodInfo GetResponse =
            typeof(FtpWebRequest).GetMethod("GetResponse", new Type[] { });

        public static readonly System.Reflection.MethodInfo GetSystemName =
            typeof(Ftp).GetMethod("GetSystemName", new Type[] { });

        public static readonly System.Reflection.MethodInfo KeepAlive =
            typeof(Ftp).GetMethod("KeepAlive", new Type[] { });

        public static readonly System.Reflection.MethodInfo Login =
            typeof(Ftp).GetMethod("Login", new Type[] { typeof(System.String), typeof(System.String) });

        public static readonly System.Reflection.MethodInfo Logoff =
            typeof(Ftp).GetMethod("Logoff", new Type[] { });

        /// <summary>
        /// The path form of PutFile takes three Int64 values after its two strings, one more than
        /// the stream form below.
        /// </summary>
        public static readonly System.Reflection.MethodInfo PutFilePath =
            typeof(Ftp).GetMethod("PutFile", new Type[] { typeof(System.String), typeof(System.String),
            typeof(System.Int64), typeof(System.Int64), typeof(System.Int64) });

        public static readonly System.Reflection.MethodInfo PutFileStream =
            typeof(Ftp).GetMethod("PutFile", new Type[] { typeof(System.IO.Stream), typeof(System.String),
            typeof(System.Int64), typeof(System.Int64) });

        /// <summary>
        /// PutUniqueFile is matched twice, here with a string parameter and in the next field with
        /// a Stream.
        /// </summary>
        public static readonly System.Reflection.MethodInfo PutUniqueFilePath =
            typeof(Ftp).GetMethod("PutUniqueFile", new Type[] { typeof(System.String) });

        public static readonly System.Reflection.MethodInfo PutUniqueFileStream =
            typeof(Ftp).GetMethod("PutUniqueFile", new Type[] { typeof(System.IO.Stream) });

        public static readonly System.Reflection.MethodInfo ReadResponse =
            typeof(Ftp).GetMethod("ReadResponse", new Type[] { });

        public static readonly System.Reflection.MethodInfo Reinitialize =
            typeof(Ftp).GetMethod("Reinitialize", new Type[] { });

        public static readonly System.Reflection.MethodInfo RemoveDirectory =
            typeof(Ftp).GetMethod("RemoveDirectory", new Type[] { typeof(System.String) });

        public static readonly System.Reflection.MethodInfo Rename =
            typeof(Ftp).GetMethod("Rename", new Type[] { typeof(System.String), typeof(System.String) });

        /// <summary>
        /// Secure is matched with TlsParameters and FtpSecureUpgradeType, and both types must be
        /// resolvable for this file to compile.
        /// </summary>
        public static readonly System.Reflection.MethodInfo Secure =
            typeof(Ftp).GetMethod("Secure", new Type[] { typeof(TlsParameters),
            typeof(FtpSecureUpgradeType) });

        public static readonly System.Reflection.MethodInfo SendCommand =
            typeof(Ftp).GetMethod("SendCommand", new Type[] { typeof(System.String) });

        public static readonly System.Reflection.MethodInfo SetFileDateTime =
            typeof(Ftp).GetMethod("SetFileDateTime", new Type[] { typeof(System.String), 
            typeof(System.DateTime) });

        public static readonly System.Reflection.MethodInfo SetTransferType =
            typeof(Ftp).GetMethod("SetTransferType", new Type[] { typeof(FtpTransferType) });

        public static readonly System.Reflection.MethodInfo Site =
            typeof(Ftp).GetMethod("Site", new Type[] { typeof(System.String) });
        #endregion

        /// <summary>
        /// The private constructor keeps instances from being created, so the class serves only as
        /// a holder for its static fields.
        /// </summary>
        private FtpMethod()
        {
        }
    } //end FtpMethod class
} //end RALVAZA.Tools.Net namespace
