/*
 * Wraps the Win32 loader: LibraryLoader returns a module handle, GetProcedureAddress looks up an
 * export in it, and LibraryUnLoader frees it. SetDllLoadingPath steers where dependent DLLs are
 * searched. IntPtr.Zero marks failure throughout, and the wrappers return it without calling Win32
 * when given bad input.
 */
namespace CommonDtmShared.Common
{
    using System;
    using System.IO;
    using System.Runtime.InteropServices;

    public class LibraryManager
    {
        [DllImport("Kernel32.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
        private static extern IntPtr LoadLibrary(string path);

        [DllImport("Kernel32.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        private static extern bool FreeLibrary(IntPtr hModule);

        [DllImport("kernel32.dll", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool SetDllDirectory(string lpPathName);

        /// <summary>
        /// This method is public, so callers can bypass the empty-name and zero-handle checks in
        /// GetProcedureAddress.
        /// </summary>
        [DllImport("kernel32.dll", CharSet = CharSet.Ansi)]
        public static extern IntPtr GetProcAddress(IntPtr hModule, String procedureName);

        public static IntPtr GetProcedureAddress(IntPtr handle, string procedureName)
        {
            if (string.IsNullOrEmpty(procedureName) || (handle == IntPtr.Zero))
            {
                return IntPtr.Zero;
            }

            return GetProcAddress(handle, procedureName);
        }

        public static IntPtr LibraryLoader(string dllPath)
        {
            if (string.IsNullOrEmpty(dllPath) || !File.Exists(dllPath))
            {
                return IntPtr.Zero;
            }
            
            return LoadLibrary(dllPath);
        }

        /// <summary>
        /// Once the last reference to the module is freed, pointers obtained from
        /// GetProcedureAddress are no longer valid.
        /// </summary>
        public static bool LibraryUnLoader(IntPtr hModule)
        {
            return (hModule != IntPtr.Zero) ? FreeLibrary(hModule) : false;
        }

        public static void SetDllLoadingPath(string path)
        {
            // The result of SetDllDirectory is ignored, and the setting applies to the whole
            // process.
            SetDllDirectory(path);
        }
    }
}
