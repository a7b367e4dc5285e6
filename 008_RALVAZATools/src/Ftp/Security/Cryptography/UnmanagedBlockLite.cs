using System;
using System.Runtime.InteropServices;

namespace RALVAZA.Tools.Ftp.Security.Cryptography
{
    /// <summary>
    /// Holds a block of unmanaged memory and frees it with FreeHGlobal on Dispose or finalization.
    /// </summary>
    class UnmanagedBlockLite : IDisposable
    {

        private IntPtr _ptr;


        public UnmanagedBlockLite(int length)
        {
            _ptr = Marshal.AllocHGlobal(length);
        }

        /// <summary>
        /// Takes ownership of the given pointer, which Dispose later frees with FreeHGlobal, so it
        /// must come from AllocHGlobal.
        /// </summary>
        public UnmanagedBlockLite(IntPtr ptr)
        {
            _ptr = ptr;
        }

        internal void CopyFrom(byte[] source, int sourceOffset, int length, int blockOffset)
        {
            // Offsets are in bytes from the block start, computed through Int64 so the address
            // does not truncate on 64-bit; blockOffset 8 reaches base+8.
            IntPtr ptr2 = new IntPtr(_ptr.ToInt64() + blockOffset);
            Marshal.Copy(source, sourceOffset, ptr2, length);
        }

        internal void CopyTo(int blockOffset, int length, byte[] dest, int destOffset)
        {
            IntPtr ptr2 = new IntPtr(_ptr.ToInt64() + blockOffset);
            Marshal.Copy(ptr2, dest, destOffset, length);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {

            // Clearing the pointer makes repeated Dispose calls do nothing.
            if (_ptr != IntPtr.Zero)
            {
                Marshal.FreeHGlobal(_ptr);
                _ptr = IntPtr.Zero;
            }

        }

        ~UnmanagedBlockLite()
        {
            // Frees the memory if Dispose was never called.
            Dispose(false);
        }

        

        public int ReadInt32(int ofs)
        {
            return Marshal.ReadInt32(_ptr, ofs);
        }

        public IntPtr ToIntPtr()
        {
            // Returns IntPtr.Zero after Dispose.
            return _ptr;
        }

        public void WriteInt32(int ofs, int val)
        {
            Marshal.WriteInt32(_ptr, ofs, val);
        }

        public void WriteIntPtr(int ofs, IntPtr val)
        {
            Marshal.WriteIntPtr(_ptr, ofs, val);
        }
    }
}
