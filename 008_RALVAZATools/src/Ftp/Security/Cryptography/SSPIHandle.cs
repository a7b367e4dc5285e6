/*
 * A pair of pointer-sized values held as one handle; it counts as zero only when both halves are
 * zero, and its text form is the two halves joined by a colon.
 */
using System;

namespace RALVAZA.Tools.Ftp.Security.Cryptography
{
    internal struct SSPIHandle
    {
        private IntPtr HandleHi;
        private IntPtr HandleLo;

        public bool IsZero
        {
            get { return HandleHi == IntPtr.Zero && HandleLo == IntPtr.Zero; }
        }

        internal void SetToInvalid()
        {
            HandleHi = IntPtr.Zero;
            HandleLo = IntPtr.Zero;
        }

        public override string ToString()
        {
            return HandleHi.ToString() + ":" + HandleLo.ToString();
        }
    }
}
