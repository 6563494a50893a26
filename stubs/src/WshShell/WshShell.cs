// Stand-in for the Windows Script Host shell object (COM IWshRuntimeLibrary.WshShell, wshom.ocx)
// as 007 calls it: CreateShortcut(path) on an existing .lnk file gives an IWshShortcut whose
// TargetPath is read from the file (the Shell Link format's LinkInfo: local base path plus common
// path suffix). The interface carries the same COM identity as 007's embedded IWshShortcut, so the
// caller's cast to its own copy holds under .NET Framework's type equivalence.
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

namespace IWshRuntimeLibrary
{
    [Guid("F935DC23-1CF0-11D0-ADB9-00C04FD58A0B"), TypeIdentifier]
    [ComImport]
    public interface IWshShortcut
    {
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

    public class WshShell
    {
        public object CreateShortcut(string PathLink)
        {
            return new WshShortcut(PathLink);
        }
    }

    internal class WshShortcut : IWshShortcut
    {
        public WshShortcut(string path)
        {
            TargetPath = File.Exists(path) ? ReadTarget(File.ReadAllBytes(path)) : "";
        }

        public string TargetPath { get; set; }

        /// <summary>The target of a shell link, or "" when the file holds no local path.</summary>
        private static string ReadTarget(byte[] link)
        {
            if (link.Length < 0x4C || BitConverter.ToInt32(link, 0) != 0x4C)
            {
                return "";
            }
            int flags = BitConverter.ToInt32(link, 0x14);
            int offset = 0x4C;
            if ((flags & 0x1) != 0)
            {
                offset += 2 + BitConverter.ToUInt16(link, offset);
            }
            if ((flags & 0x2) == 0 || offset + 0x1C > link.Length)
            {
                return "";
            }
            int infoFlags = BitConverter.ToInt32(link, offset + 8);
            if ((infoFlags & 0x1) == 0)
            {
                return "";
            }
            string basePath = ReadAnsi(link, offset + BitConverter.ToInt32(link, offset + 0x10));
            string suffix = ReadAnsi(link, offset + BitConverter.ToInt32(link, offset + 0x18));
            return basePath + suffix;
        }

        private static string ReadAnsi(byte[] data, int start)
        {
            int end = start;
            while (end < data.Length && data[end] != 0)
            {
                end++;
            }
            return Encoding.Default.GetString(data, start, end - start);
        }
    }
}
