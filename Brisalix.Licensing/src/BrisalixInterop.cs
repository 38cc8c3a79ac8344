/*
 * Wraps a native library shipped in 32-bit and 64-bit builds, so callers can read the hardware ID
 * and open a license file without caring about process bitness. Once a file is open, callers can
 * check its hardware-ID match, features, data and description. Every public wrapper checks
 * Environment.Is64BitProcess on each call and forwards its arguments unchanged to the matching
 * extern declaration. The IntPtr that OpenLicenseFile returns is the value the per-license
 * wrappers take, and CloseLicenseFile takes it back. UnloadImportedDll works apart from the
 * wrappers and frees whichever of the two library modules is loaded in the process.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text;

namespace Brisalix.Licensing
{
    /// <summary>
    /// Both builds are declared side by side. P/Invoke resolves an entry point only when it is
    /// first called, so a process loads only the DLL that its own bitness selects.
    /// </summary>
    public static class BrisalixInterop {
        /// <summary>
        /// Each pair shares an EntryPoint and differs only in DLL name, so the C# names carry _64
        /// or _32 while the native export stays the same. With no CharSet set, StringBuilder
        /// arguments are marshaled as ANSI buffers that the native side writes into.
        /// </summary>
        [DllImport("zlcv_64.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint ="GetHWID")]
        public static extern bool GetHWID_64(StringBuilder outHardwareId, int bufferLength);

        [DllImport("zlcv_32.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "GetHWID")]
        public static extern bool GetHWID_32(StringBuilder outHardwareId, int bufferLength);

        [DllImport("zlcv_64.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "OpenLicenseFile")]
        public static extern IntPtr OpenLicenseFile_64([MarshalAs(UnmanagedType.LPStr)] string licenseFileName);

        [DllImport("zlcv_32.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "OpenLicenseFile")]
        public static extern IntPtr OpenLicenseFile_32([MarshalAs(UnmanagedType.LPStr)] string licenseFileName);

        /* Verifies if the license HWID matches the current hardware ID */
        [DllImport("zlcv_64.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "DoesLicenseHWIDMatch")]
        public static extern bool DoesLicenseHWIDMatch_64(IntPtr license); 
        [DllImport("zlcv_32.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "DoesLicenseHWIDMatch")]
        public static extern bool DoesLicenseHWIDMatch_32(IntPtr license);


        /// <summary>
        /// The C# names here end in HWIDD while the EntryPoint is GetLicenseHWID, and the
        /// EntryPoint value is what binds to the export.
        /// </summary>
        [DllImport("zlcv_64.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "GetLicenseHWID")]
        public static extern bool GetLicenseHWIDD_64(IntPtr license, StringBuilder outHardwareId, int bufferLength);
        [DllImport("zlcv_32.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "GetLicenseHWID")]
        public static extern bool GetLicenseHWIDD_32(IntPtr license, StringBuilder outHardwareId, int bufferLength);

        /* Closes the license file. */
        [DllImport("zlcv_64.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "CloseLicenseFile")]
        public static extern void CloseLicenseFile_64(IntPtr license);
        [DllImport("zlcv_32.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "CloseLicenseFile")]
        public static extern void CloseLicenseFile_32(IntPtr license);

        /* Find the count of features */
        [DllImport("zlcv_64.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "GetFeatureCount")]
        public static extern int GetFeatureCount_64(IntPtr license);
        [DllImport("zlcv_32.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "GetFeatureCount")]
        public static extern int GetFeatureCount_32(IntPtr license);


        [DllImport("zlcv_64.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "GetLicenseData")]
        public static extern bool GetLicenseData_64(IntPtr license, int nLicense, ref int count, StringBuilder outName, int nameLength, StringBuilder outDescription, int descriptionLength, StringBuilder outUnits, int unitsLength, out uint startDate, out uint endDate);

        [DllImport("zlcv_32.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "GetLicenseData")]
        public static extern bool GetLicenseData_32(IntPtr license, int nLicense, ref int count, StringBuilder outName, int nameLength, StringBuilder outDescription, int descriptionLength, StringBuilder outUnits, int unitsLength, out uint startDate, out uint endDate);

        [DllImport("zlcv_64.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "GetLicenseDescription")]
        public static extern bool GetLicenseDescription_64(IntPtr license, StringBuilder outDescription, int bufferLength);

        [DllImport("zlcv_32.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "GetLicenseDescription")]
        public static extern bool GetLicenseDescription_32(IntPtr license, StringBuilder outDescription, int bufferLength);


        /// <summary>
        /// SetLastError = true makes the Win32 error from a failed FreeLibrary available through
        /// Marshal.GetLastWin32Error.
        /// </summary>
        [DllImport("kernel32.dll", SetLastError = true)]
        static extern bool FreeLibrary(IntPtr hModule);
        /// <summary>
        /// Fills outHardwareId with up to bufferLength characters. The StringBuilder's capacity
        /// should be at least bufferLength, because the marshaler sizes the native buffer from the
        /// capacity and not from bufferLength.
        /// </summary>
        public static bool GetHwId(StringBuilder outHardwareId, int bufferLength)
        {
            // Is64BitProcess is false for any 32-bit process, even on a 64-bit OS, so a WOW64
            // process takes the zlcv_32.dll branch.
            if (!Environment.Is64BitProcess)
            {
                return GetHWID_32(outHardwareId, bufferLength);
            }
            else
            {
                return GetHWID_64(outHardwareId, bufferLength);
            }
        }
        /// <summary>
        /// licenseFileName is converted to a null-terminated ANSI string for the native call, and
        /// the returned IntPtr is passed back to the caller without any check.
        /// </summary>
        public static IntPtr OpenLicenseFile(string licenseFileName)
        {
            if (!Environment.Is64BitProcess)
            {
                return OpenLicenseFile_32(licenseFileName);
            }
            else
            {
                return OpenLicenseFile_64(licenseFileName);
            }
        }
        /// <summary>
        /// Takes the handle from OpenLicenseFile. The result comes straight from the native
        /// comparison, with bool marshaled as a 4-byte Win32 BOOL.
        /// </summary>
        public static bool DoesLicenseHWIDMatch(IntPtr license)
        {
            if (!Environment.Is64BitProcess)
            {
                return DoesLicenseHWIDMatch_32(license);
            }
            else
            {
                return DoesLicenseHWIDMatch_64(license);
            }
        }
        /// <summary>
        /// Same buffer rule as GetHwId, but the ID is read from the opened license instead of from
        /// the current machine.
        /// </summary>
        public static bool GetLicenseHwId(IntPtr license, StringBuilder outHardwareId, int bufferLength)
        {
            if (!Environment.Is64BitProcess)
            {
                return GetLicenseHWIDD_32(license, outHardwareId, bufferLength);
            }
            else
            {
                return GetLicenseHWIDD_64(license, outHardwareId, bufferLength);
            }
        }
        public static void CloseLicenseFile(IntPtr license)
        {
            if (!Environment.Is64BitProcess)
            {
                 CloseLicenseFile_32(license);
            }
            else
            {
                 CloseLicenseFile_64(license);
            }
        }
        public static int GetFeatureCount(IntPtr license)
        {
            if (!Environment.Is64BitProcess)
            {
                return GetFeatureCount_32(license);
            }
            else
            {
                return GetFeatureCount_64(license);
            }
        }
        /// <summary>
        /// Each StringBuilder is paired with its own length, and each capacity should cover that
        /// length. count is passed by reference, so the native side reads the caller's value and
        /// may overwrite it. startDate and endDate are out parameters, so they need no value before
        /// the call and hold whatever the native side writes.
        /// </summary>
        public static bool GetLicenseData(IntPtr license, int nLicense, ref int count, StringBuilder outName, int nameLength, StringBuilder outDescription, int descriptionLength, StringBuilder outUnits, int unitsLength, out uint startDate, out uint endDate)
        {
            if (!Environment.Is64BitProcess)
            {
                return GetLicenseData_32(license, nLicense, ref count, outName, nameLength, outDescription, descriptionLength, outUnits, unitsLength, out startDate, out endDate);
            }
            else
            {
                return GetLicenseData_64(license, nLicense, ref count, outName, nameLength, outDescription, descriptionLength, outUnits, unitsLength, out startDate, out endDate);
            }
        }
        /// <summary>
        /// Follows the same capacity rule for outDescription as the other buffer-filling wrappers.
        /// </summary>
        public static bool GetLicenseDescription(IntPtr license, StringBuilder outDescription, int bufferLength)
        {
            if (!Environment.Is64BitProcess)
            {
                return GetLicenseDescription_32(license, outDescription, bufferLength);
            }
            else
            {
                return GetLicenseDescription_64(license, outDescription, bufferLength);
            }
        }

        /// <summary>
        /// Walks every module loaded in the current process and calls FreeLibrary on any whose path
        /// contains either DLL name. A module's BaseAddress is its HMODULE, which is the handle
        /// FreeLibrary expects.
        /// </summary>
        public static void UnloadImportedDll()
        {
            foreach (ProcessModule mod in System.Diagnostics.Process.GetCurrentProcess().Modules)
            {
                // Contains matches anywhere in the full path with an ordinal, case-sensitive
                // comparison, so a module is freed only when its path holds the names in exactly
                // this case.
                if (mod.FileName.Contains("zlcv_64.dll") || mod.FileName.Contains("zlcv_32.dll"))
                {
                    try
                    {
                        // FreeLibrary lowers the module's reference count, and Windows unmaps the
                        // module only when that count reaches zero, so a single call may leave it
                        // loaded.
                        FreeLibrary(mod.BaseAddress);
                    }
                    catch (Exception)
                    {
                        // Ignore failure to unload, since we can't do anything about it.
                    }
                }
            }
        }
    }
}
