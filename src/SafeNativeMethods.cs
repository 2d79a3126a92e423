/*
 * Imports the Windows shell's natural string compare, which sorts "item2" before "item10" by digit
 * value.
 */
using System.Runtime.InteropServices;
using System.Security;

namespace BraveLix
{
    [SuppressUnmanagedCodeSecurity]
    static class SafeNativeMethods
    {
        [DllImport("shlwapi.dll", CharSet = CharSet.Unicode)]
        public static extern int StrCmpLogicalW(string psz1, string psz2);
    }
}
