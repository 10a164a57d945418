using System;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using Microsoft.Win32;

namespace COMRegistration
{
    /// <summary>
    /// Registers a COM class to run in the system-supplied DLL surrogate (dllhost.exe), so that
    /// 32-bit and 64-bit callers can both reach the server, and registers its type library.
    /// Called by DllServer's ComRegisterFunction / ComUnregisterFunction (regasm, on Windows).
    /// </summary>
    internal static class DllSurrogate
    {
        private const string ClsidKeyFormat = @"SOFTWARE\Classes\CLSID\{0:B}";
        private const string AppIdKeyFormat = @"SOFTWARE\Classes\AppID\{0:B}";

        public static void Register(Guid clsid, string tlbPath)
        {
            // CLSID\{clsid}\AppID names the AppID entry whose empty DllSurrogate value selects dllhost.
            using (RegistryKey serverKey = Registry.LocalMachine.CreateSubKey(string.Format(ClsidKeyFormat, clsid)))
            {
                serverKey.SetValue("AppID", clsid.ToString("B"));
            }

            using (RegistryKey appIdKey = Registry.LocalMachine.CreateSubKey(string.Format(AppIdKeyFormat, clsid)))
            {
                appIdKey.SetValue("DllSurrogate", string.Empty);
            }

            ITypeLib typeLib = LoadTypeLib(tlbPath);
            Marshal.ThrowExceptionForHR(RegisterTypeLib(typeLib, tlbPath, null));
        }

        public static void Unregister(Guid clsid, string tlbPath)
        {
            Registry.LocalMachine.DeleteSubKey(string.Format(AppIdKeyFormat, clsid), false);

            ITypeLib typeLib = LoadTypeLib(tlbPath);
            typeLib.GetLibAttr(out IntPtr attrPtr);
            try
            {
                TYPELIBATTR attr = Marshal.PtrToStructure<TYPELIBATTR>(attrPtr);
                Marshal.ThrowExceptionForHR(UnRegisterTypeLib(ref attr.guid, attr.wMajorVerNum, attr.wMinorVerNum, attr.lcid, attr.syskind));
            }
            finally
            {
                typeLib.ReleaseTLibAttr(attrPtr);
            }
        }

        private static ITypeLib LoadTypeLib(string tlbPath)
        {
            // REGKIND_NONE: load only; registration is done explicitly above.
            Marshal.ThrowExceptionForHR(LoadTypeLibEx(tlbPath, 2, out ITypeLib typeLib));
            return typeLib;
        }

        [DllImport("oleaut32.dll", CharSet = CharSet.Unicode)]
        private static extern int LoadTypeLibEx(string fileName, int regKind, out ITypeLib typeLib);

        [DllImport("oleaut32.dll", CharSet = CharSet.Unicode)]
        private static extern int RegisterTypeLib(ITypeLib typeLib, string fullPath, string helpDir);

        [DllImport("oleaut32.dll")]
        private static extern int UnRegisterTypeLib(ref Guid libId, short majorVersion, short minorVersion, int lcid, SYSKIND sysKind);
    }
}
