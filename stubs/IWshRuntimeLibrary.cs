// 替身：COM 库 IWshRuntimeLibrary（Windows Script Host 的快捷方式对象，Mono 没有 COM）。
// CreateShortcut 只从 .lnk 文件（Shell Link 二进制格式）读出目标路径 LocalBasePath。
using System;
using System.IO;
using System.Text;

namespace IWshRuntimeLibrary
{
    public interface IWshShortcut
    {
        /// <summary>
        /// Read-only with no Save in this stub, unlike the Windows Script Host shortcut, whose
        /// TargetPath can be set and then saved.
        /// </summary>
        string TargetPath { get; }
    }

    public interface WshShell
    {
        object CreateShortcut(string PathLink);
    }

    public class WshShellClass : WshShell
    {
        private class Shortcut : IWshShortcut
        {
            public string TargetPath { get; set; }
        }

        public object CreateShortcut(string PathLink)
        {
            Shortcut sc = new Shortcut { TargetPath = "" };
            if (!File.Exists(PathLink)) return sc;
            byte[] b = File.ReadAllBytes(PathLink);
            if (b.Length < 0x4C) return sc;
            int flags = BitConverter.ToInt32(b, 0x14);
            int pos = 0x4C;                                           // 文件头之后
            if ((flags & 1) != 0) pos += 2 + BitConverter.ToUInt16(b, pos); // LinkTargetIDList
            if ((flags & 2) == 0) return sc;                          // 没有 LinkInfo
            if ((BitConverter.ToInt32(b, pos + 8) & 1) == 0) return sc; // 没有 LocalBasePath
            sc.TargetPath = cString(b, pos + BitConverter.ToInt32(b, pos + 16))
                          + cString(b, pos + BitConverter.ToInt32(b, pos + 24)); // + CommonPathSuffix
            return sc;
        }

        private static string cString(byte[] b, int start)
        {
            int end = Array.IndexOf(b, (byte)0, start);
            if (end < 0) end = b.Length;
            return Encoding.Default.GetString(b, start, end - start);
        }
    }
}
