/*
 * Wraps a block of unmanaged memory: either one it allocates itself with AllocHGlobal and frees on
 * disposal, or an existing pointer it only reads and writes. The instance read and write methods
 * address the block by byte offset from its start, and the static overloads do the same on any
 * pointer passed in. CopyFrom and CopyTo move byte ranges between managed arrays and the block.
 * ReadBlob follows a length-plus-pointer pair stored in the block.
 */
using System;
using System.Drawing;
using System.Security.Cryptography;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using System.Runtime.CompilerServices;


namespace RALVAZA.Tools.Ftp.InteropServices {
  /// <summary>
  /// Manages a block of unmanaged memory.
  /// </summary>
  internal class UnmanagedBlock : IDisposable {
	#region Fields
	/// <summary>
	/// Set only by the allocating constructor; a block wrapping an existing pointer leaves it
	/// false, so disposal just clears the pointer and leaves the memory to its owner.
	/// </summary>
	private Boolean _freeOnDisposed;
	/// <summary>
	/// Zero for a wrapped pointer, so ToArray on such a block returns an empty array.
	/// </summary>
	private Int32   _len;
	private IntPtr  _ptr;
	#endregion

	#region Constructors
	/// <summary>
	/// Allocates a block of unmanaged memory.
	/// </summary>
	/// <param name="length">
	/// The length of unmanaged memory to allocate.
	/// </param>
	public UnmanagedBlock(Int32 length) {
	  _freeOnDisposed = true;
	  _len = length;
	  _ptr = Marshal.AllocHGlobal(length);
	}
	/// <summary>
	/// Initializes a new instance of UnmanagedBlock over an existing block of unmanaged
	/// memory.
	/// </summary>
	/// <param name="ptr">A pointer to an existing block of unmanaged memory.</param>
	public UnmanagedBlock(IntPtr ptr) {
	  _ptr = ptr;
	}
	#endregion

	#region Methods

	internal void CopyFrom(Byte[] source, Int32 sourceOffset, Int32 length, Int32 blockOffset) {
	  // The offset is added in 64-bit arithmetic and is not checked against the block length.
	  IntPtr addr = new IntPtr(_ptr.ToInt64() + blockOffset);
	  Marshal.Copy(source, sourceOffset, addr, length);
	}

	internal void CopyTo(Int32 blockOffset, Int32 length, Byte[] dest, Int32 destOffset) {
	  IntPtr addr = new IntPtr(_ptr.ToInt64() + blockOffset);
	  Marshal.Copy(addr, dest, destOffset, length);
	}

	public void Dispose() {
	  Dispose(true);
	  GC.SuppressFinalize(this);
	}

	/// <summary>
	/// Both the Dispose and finalizer paths run the same steps; zeroing the pointer makes any later
	/// call a no-op, so memory is freed at most once.
	/// </summary>
	protected virtual void Dispose(Boolean disposing) {
	  if (_ptr != IntPtr.Zero) {
		if (_freeOnDisposed) Marshal.FreeHGlobal(_ptr);
		_ptr = IntPtr.Zero;
	  }
	}

	~UnmanagedBlock() {
	  Dispose(false);
	}

	public static UnmanagedBlock FromArray(Byte[] buffer) {
	  UnmanagedBlock block = new UnmanagedBlock(buffer.Length);
	  block.CopyFrom(buffer, 0, buffer.Length, 0);
	  return block;
	}

	public static String PtrToStringAnsi(IntPtr ptr) {
	  return Marshal.PtrToStringAnsi(ptr);
	}

	public static String PtrToStringAnsi(IntPtr ptr, Int32 length) {
	  return Marshal.PtrToStringAnsi(ptr, length);
	}

	/// <summary>
	/// Expects an Int32 byte count at offset and a pointer to the data IntPtr.Size bytes later. On
	/// a 64-bit process with offset 0 the count is at 0 and the pointer at 8. A count of zero
	/// returns an empty array without reading the pointer.
	/// </summary>
	internal Byte[] ReadBlob(Int32 offset) {
	  Int32 len = Marshal.ReadInt32(_ptr, offset);
	  Byte[] ret = new Byte[len];

	  if (len > 0) {
		Marshal.Copy(ReadIntPtr(offset + IntPtr.Size), ret, 0, len);
	  }
	  return ret;
	}

	public Byte ReadByte(Int32 ofs) {
	  return Marshal.ReadByte(_ptr, ofs);
	}

	public Int16 ReadInt16(Int32 ofs) {
	  return Marshal.ReadInt16(_ptr, ofs);
	}

	public Int32 ReadInt32(Int32 ofs) {
	  return Marshal.ReadInt32(_ptr, ofs);
	}

	public Int64 ReadInt64(Int32 ofs) {
	  return Marshal.ReadInt64(_ptr, ofs);
	}

	internal static Int64 ReadInt64(IntPtr ptr, int ofs) {
	  return Marshal.ReadInt64(ptr, ofs);
	}

	public IntPtr ReadIntPtr(Int32 ofs) {
	  return Marshal.ReadIntPtr(_ptr, ofs);
	}

	internal static IntPtr ReadIntPtr(IntPtr ptr, int ofs) {
	  return Marshal.ReadIntPtr(ptr, ofs);
	}

	/// <summary>
	/// Copies exactly the allocated length from the start of the block.
	/// </summary>
	public Byte[] ToArray() {
	  Byte[] ret = new Byte[_len];
	  Marshal.Copy(_ptr, ret, 0, _len);
	  return ret;
	}

	public IntPtr ToIntPtr() {
	  return _ptr;
	}

	public void WriteByte(Int32 ofs, Byte val) {
	  Marshal.WriteByte(_ptr, ofs, val);
	}

	public void WriteInt16(Int32 ofs, Int16 val) {
	  Marshal.WriteInt16(_ptr, ofs, val);
	}

	public void WriteInt32(Int32 ofs, Int32 val) {
	  Marshal.WriteInt32(_ptr, ofs, val);
	}

	public void WriteInt64(Int32 ofs, Int64 val) {
	  Marshal.WriteInt64(_ptr, ofs, val);
	}

	internal static void WriteInt64(IntPtr ptr, Int32 ofs, Int64 val) {
	  Marshal.WriteInt64(ptr, ofs, val);
	}

	public void WriteIntPtr(Int32 ofs, IntPtr val) {
	  Marshal.WriteIntPtr(_ptr, ofs, val);
	}

	internal static void WriteIntPtr(IntPtr ptr, Int32 ofs, IntPtr val) {
	  Marshal.WriteIntPtr(ptr, ofs, val);
	}
	#endregion
  }
}
