/*
 * Asks the kernel for the operating system version through RtlGetVersion and reports whether the
 * product type is anything other than workstation.
 */
using System.Runtime.InteropServices;

namespace ParatiePlus.Util
{
    /// <summary>
    /// Operating system checks, as the Windows VersionHelpers: IsWindowsServer is true when the
    /// product type reported by the system is not a workstation.
    /// </summary>
    public static class VersionHelper
    {
        private const byte VER_NT_WORKSTATION = 1;

        /// <summary>
        /// Field order and sizes must mirror the native structure. The Unicode charset makes the
        /// 128-character buffer wide characters, so the call fills every field at the right offset.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private struct OSVERSIONINFOEX
        {
            public int dwOSVersionInfoSize;
            public int dwMajorVersion;
            public int dwMinorVersion;
            public int dwBuildNumber;
            public int dwPlatformId;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
            public string szCSDVersion;
            public ushort wServicePackMajor;
            public ushort wServicePackMinor;
            public ushort wSuiteMask;
            public byte wProductType;
            public byte wReserved;
        }

        [DllImport("ntdll.dll")]
        private static extern int RtlGetVersion(ref OSVERSIONINFOEX versionInfo);

        public static bool IsWindowsServer()
        {
            OSVERSIONINFOEX versionInfo = new OSVERSIONINFOEX();
            // The native call reads this size field to know which structure it was given, so it
            // must be set before the call.
            versionInfo.dwOSVersionInfoSize = Marshal.SizeOf(typeof(OSVERSIONINFOEX));
            // A return of zero means success. On any failure the method returns false, so a
            // version that cannot be read is treated as a workstation.
            return RtlGetVersion(ref versionInfo) == 0 && versionInfo.wProductType != VER_NT_WORKSTATION;
        }
    }
}
