/*
 * Wraps the Windows SSPI functions in secur32.dll to produce client-side authentication tokens for
 * an outbound connection. The constructor acquires a credentials handle, either for the current
 * logon when no user name is given or for an explicit user, password and domain.
 * GetNegotiationMessage runs first: it creates the security context in _context and returns the
 * first token. The server's reply then goes to GetAuthenticationMessage, which continues the same
 * context and returns the next token. Both handles are kept until the finalizer deletes the
 * context and frees the credentials.
 */
using System;
using System.Runtime.InteropServices;

namespace RALVAZA.Tools.Ftp.Security.Cryptography
{
	/// <summary>
	/// Provides an implementation of the NTAuthentication class.
	/// </summary>
	/// <devdoc>
	///     <para>
	///       Used to perform NT authentication.
	///    </para>
	/// </devdoc>
	internal class NTAuthentication
	{
		/// <summary>
		/// Status InitializeSecurityContext returns when a token was produced and another round is
		/// required; GetNegotiationMessage accepts only this value.
		/// </summary>
		private const int SEC_I_CONTINUE_NEEDED = 0x90312;
		
		[DllImport(
			"secur32.dll",
			EntryPoint="AcquireCredentialsHandle",
			SetLastError=true
			)]
		internal static extern int AcquireCredentialsHandle(
			string principal,
			string moduleName,
			CredentialUse usage,
			IntPtr logonID,
			ref AuthIdentity authData,
			IntPtr keyCallback,
			IntPtr keyArgument,
			ref SSPIHandle handle,
			out long timeStamp
			);

		/// <summary>
		/// Overload that passes IntPtr.Zero as the identity, so SSPI uses the credentials of the
		/// current logon.
		/// </summary>
		[DllImport(
			"secur32.dll",
			EntryPoint="AcquireCredentialsHandle",
			SetLastError=true
			)]
		internal static extern int AcquireCredentialsHandle(
			string principal,
			string moduleName,
			CredentialUse usage,
			IntPtr logonID,
			IntPtr authData,
			IntPtr keyCallback,
			IntPtr keyArgument,
			ref SSPIHandle handle,
			out long timeStamp
			);

		[DllImport(
			"secur32.dll",
			EntryPoint="InitializeSecurityContext",
			SetLastError=true
			)]
		internal static extern int InitializeSecurityContext(
			ref SSPIHandle handle,
			ref SSPIHandle context,
			string targetName,
			ContextReq contextReq,
			int reserved1,
			int targetDataRep,
			ref SecBufferDesc input,
			int reserved2,
			ref SSPIHandle newContext,
			ref SecBufferDesc output,
			out int contextAttr,
			out long timeStamp
			);
			
		/// <summary>
		/// Overload for the first call, when there is no existing context and no input token; zero
		/// pointers fill those two slots.
		/// </summary>
		[DllImport(
			"secur32.dll",
			EntryPoint="InitializeSecurityContext",
			SetLastError=true
			)]
		internal static extern int InitializeSecurityContext(
			ref SSPIHandle handle,
			IntPtr context,
			string targetName,
			ContextReq contextReq,
			int reserved1,
			int targetDataRep,
			IntPtr input,
			int reserved2,
			ref SSPIHandle newContext,
			ref SecBufferDesc output,
			out int contextAttr,
			out long timeStamp
			);

		[DllImport(
			"secur32.dll",
			EntryPoint="FreeCredentialsHandle",
			SetLastError=true
			)]
		internal static extern int FreeCredentialsHandle(
			ref SSPIHandle handle
			);

		[DllImport(
			"secur32.dll",
			EntryPoint="DeleteSecurityContext",
			SetLastError=true
			)]
		internal static extern int DeleteSecurityContext(
			ref SSPIHandle context
			);

		private SSPIHandle _handle; // SSPIHandle for credentials.
		private SSPIHandle _context; // SSPIHandle for the security context.
		private string _serverName; // The service name used to create _handle.

		/// <summary>
		/// NTAuthentication
		/// </summary>
		public NTAuthentication(string package, string serverName, string userName, string password)
			: this(package, serverName, userName, password, null)
		{
		}

		/// <summary>
		/// NTAuthentication
		/// </summary>
		public NTAuthentication(string package, string serverName, string userName, string password, string userDomain)
		{
			this._handle = new SSPIHandle();
			this._context = new SSPIHandle();
			this._serverName = serverName;
			long timeStamp;
			int errorCode = 0;
			// A null or empty user name selects the current logon's credentials instead of
			// building an AuthIdentity.
			if (userName == null || userName.Length == 0)
			{
				errorCode = NTAuthentication.AcquireCredentialsHandle(
				    null,
				    package,
				    CredentialUse.Outbound,
				    IntPtr.Zero,
				    IntPtr.Zero,
				    IntPtr.Zero,
				    IntPtr.Zero,
				    ref this._handle,
				    out timeStamp
				    );
			}
			else
			{
				// Credentials may come in the form domain\user. The domain portion is split out
				// before calling into SSPI.
				int i = userName.IndexOf('\\');

				// A forward slash is used as the separator only when no backslash is present; for
				// example "dom/usr" yields domain "dom" and user "usr", replacing any userDomain
				// argument.
				if (i < 0)
					i = userName.IndexOf('/');

				if (i >= 0)
				{
					userDomain = userName.Substring(0, i);
					userName = userName.Substring(i + 1);
				}
				AuthIdentity Identity = new AuthIdentity(userName, password, userDomain);

				errorCode = NTAuthentication.AcquireCredentialsHandle(
				    null,
				    package,
				    CredentialUse.Outbound,
				    IntPtr.Zero,
				    ref Identity,
				    IntPtr.Zero,
				    IntPtr.Zero,
				    ref this._handle,
				    out timeStamp
				    );
			}
			// A non-zero status from either acquisition path raises an ExternalException, so a
			// constructed instance holds an acquired credentials handle.
			if (errorCode != 0)
				NTAuthentication.ThrowExceptionForHR(errorCode);
		}

		/// <summary>
		/// GetAuthenticationMessage
		/// </summary>
		/// <devdoc>
		///   <para>
		///       Used to perform NT authentication.
		///   </para>
		/// </devdoc>
		public byte[] GetAuthenticationMessage(byte[] response)
		{
			int errorCode;

			long timeStamp;

			int contextAttr;

			// Input block layout: one buffer descriptor at offset 0 (length at 0, type 2 at 4,
			// data pointer at 8), followed by the server's token copied to offset 16, where that
			// pointer refers. A null response throws on response.Length before any SSPI call.
			UnmanagedBlockLite inSecurityBuffer
				= new UnmanagedBlockLite(16 + response.Length);
			inSecurityBuffer.WriteInt32(0, response.Length);
			inSecurityBuffer.WriteInt32(4, 2);
			inSecurityBuffer.WriteIntPtr(8, new IntPtr(inSecurityBuffer.ToIntPtr().ToInt64() + 16));
			inSecurityBuffer.CopyFrom(
				response,
				0,
				response.Length,
				16
				);

			SecBufferDesc inSecBufferDesc
				= new SecBufferDesc(inSecurityBuffer.ToIntPtr());

			// Output block of 12304 bytes: the same 16-byte descriptor followed by 12288 bytes of
			// room for the token, with that capacity written at offset 0.
			UnmanagedBlockLite outSecurityBuffer
				= new UnmanagedBlockLite(12304);
			outSecurityBuffer.WriteInt32(0, 12288);
			outSecurityBuffer.WriteInt32(4, 2);
			outSecurityBuffer.WriteIntPtr(8, new IntPtr(outSecurityBuffer.ToIntPtr().ToInt64() + 16));
			SecBufferDesc outSecBufferDesc
				= new SecBufferDesc(outSecurityBuffer.ToIntPtr());

			// _context is passed both as the existing context and as the slot for the updated one,
			// so the exchange begun by GetNegotiationMessage continues in place.
			errorCode = InitializeSecurityContext(
			                ref this._handle,
			                ref this._context,
			                this._serverName,
			                ContextReq.CONNECTION,
			                0,
			                16,
			                ref inSecBufferDesc,
			                0,
			                ref this._context,
			                ref outSecBufferDesc,
			                out contextAttr,
			                out timeStamp);

			// Only status 0 is accepted, so this must be the step that completes the context; a
			// further continue-needed status is thrown as an error.
			if (errorCode != 0)
				NTAuthentication.ThrowExceptionForHR(errorCode);

			// SSPI overwrites the length field with the actual token size; for a 40-byte token the
			// bytes at offsets 16 to 55 are copied out.
			int outputSize = outSecurityBuffer.ReadInt32(0);
			int outputType = outSecurityBuffer.ReadInt32(4);
			byte[] ntlmMessageBytes = new byte[outputSize];
			outSecurityBuffer.CopyTo(16, outputSize, ntlmMessageBytes, 0);
			return ntlmMessageBytes;
		}

		/// <summary>
		/// GetNegotiationMessage
		/// </summary>
		/// <devdoc>
		///    <para>
		///       Used to perform NT authentication.
		///   </para>
		/// </devdoc>
		public byte[] GetNegotiationMessage()
		{
			int errorCode;

			long timeStamp;

			int contextAttr;

			UnmanagedBlockLite outSecurityBuffer
				= new UnmanagedBlockLite(12304);
			outSecurityBuffer.WriteInt32(0, 12288);
			outSecurityBuffer.WriteInt32(4, 2);
			outSecurityBuffer.WriteIntPtr(8, new IntPtr(outSecurityBuffer.ToIntPtr().ToInt64() + 16));
			SecBufferDesc outSecBufferDesc
				= new SecBufferDesc(outSecurityBuffer.ToIntPtr());

			// With no prior context and no input token, this call creates _context and writes the
			// first token into the output buffer.
			errorCode = InitializeSecurityContext(
			                ref this._handle,
			                IntPtr.Zero,
			                this._serverName,
			                ContextReq.CONNECTION,
			                0,
			                16,
			                IntPtr.Zero,
			                0,
			                ref this._context,
			                ref outSecBufferDesc,
			                out contextAttr,
			                out timeStamp);

			if (errorCode != SEC_I_CONTINUE_NEEDED)
				NTAuthentication.ThrowExceptionForHR(errorCode);

			int outputSize = outSecurityBuffer.ReadInt32(0);
			int outputType = outSecurityBuffer.ReadInt32(4);
			byte[] negotiateMessageBytes = new byte[outputSize];
			outSecurityBuffer.CopyTo(16, outputSize, negotiateMessageBytes, 0);
			return negotiateMessageBytes;
		}

		/// <summary>
		/// Releases the security context and credentials handles.
		/// </summary>
		~NTAuthentication()
		{
			// The context is deleted before the credentials handle it was built from is freed.
			NTAuthentication.DeleteSecurityContext(ref this._context);
			NTAuthentication.FreeCredentialsHandle(ref this._handle);
		}

		private static void ThrowExceptionForHR(int hr)
		{
			// The status is formatted in hex for the message and also stored as the exception's
			// ErrorCode.
			throw new ExternalException(
				string.Format("An error 0x{0:X} has occured in NTLM interop.",
				hr),
				hr
			);
		}
	}
}
