/*
 * Copies a SecureString's characters into an ordinary managed string by way of a temporary
 * unmanaged Unicode buffer.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;

namespace ValreNex.Data
{
    public static class SecureStringExtensions
    {
        public static string SecureStringToString(this SecureString value)
        {
            IntPtr valuePtr = IntPtr.Zero;
            try
            {
                valuePtr = Marshal.SecureStringToGlobalAllocUnicode(value);
                return Marshal.PtrToStringUni(valuePtr);
            }
            finally
            {
                // Runs even if the copy throws, so the plaintext buffer is wiped and freed rather
                // than left in memory.
                Marshal.ZeroFreeGlobalAllocUnicode(valuePtr);
            }
        }
    }
}
