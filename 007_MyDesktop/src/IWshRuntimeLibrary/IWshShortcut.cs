using System;
using System.Runtime.InteropServices;
using System.Reflection;

namespace IWshRuntimeLibrary
{
    /// <summary>
    /// Local COM interop declaration; the Guid and DispId must match the Windows Script Host
    /// shortcut interface or calls fail.
    /// </summary>
    [Guid("F935DC23-1CF0-11D0-ADB9-00C04FD58A0B"), TypeIdentifier, DefaultMember("FullName")]
    [ComImport]
    public interface IWshShortcut
    {
        // FullName, Arguments, Description, Hotkey, IconLocation and RelativePath take the ten
        // slots before TargetPath's.
        void _VtblGap1_10();

        /// <summary>
        /// Marshalled as a BSTR in both directions through dispatch id 1005.
        /// </summary>
        string TargetPath
        {
            [return: MarshalAs(UnmanagedType.BStr)]
            [DispId(1005)]
            get;
            [param: In]
            [param: MarshalAs(UnmanagedType.BStr)]
            [DispId(1005)]
            set;
        }
    }
}
