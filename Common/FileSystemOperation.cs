/*
 * Wraps file reading and writing, folder copying, MD5 hashing, HTTP text and file download, and
 * process and window control. Every call swallows errors and falls back to an empty result. The
 * key=value data file helpers are built on ReadMultiFileToList and WriteFile. WriteFile and
 * WriteLog create the target folder first through CreateFolderIfNotExist. Writes default to
 * GB2312, so anything written here should be read back with the same encoding name, and the span,
 * size, byte and download helpers need an instance.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Windows.Forms;

namespace Common
{
    /// <summary>
    /// 文件、进程、网络下载操作
    /// </summary>
    public class FileSystemOperation
    {
        /// <summary>
        /// 远程连接标记，连接失败后置0
        /// </summary>
        public static int isRemote = 1;

        #region 读写文件
        /// <summary>
        /// Returns "" both for a missing file and for any read or encoding failure, so callers
        /// cannot tell an empty file from an error; enc is an encoding name passed to
        /// Encoding.GetEncoding.
        /// </summary>
        public static string ReadSingleFile(string path, string enc)
        {
            try
            {
                return File.Exists(path) ? File.ReadAllText(path, Encoding.GetEncoding(enc)) : "";
            }
            catch
            {
                return "";
            }
        }
        /// <summary>
        /// Same fallbacks as ReadSingleFile but split into lines; a missing or unreadable file
        /// gives an empty list, never null.
        /// </summary>
        public static List<string> ReadMultiFileToList(string path, string enc)
        {
            try
            {
                return File.Exists(path) ? File.ReadAllLines(path, Encoding.GetEncoding(enc)).ToList() : new List<string>();
            }
            catch
            {
                return new List<string>();
            }
        }
        /// <summary>
        /// 写文件(覆盖)，文件夹不存在则创建
        /// </summary>
        public static void WriteFile(string path, string text, string enc = "GB2312")
        {
            try
            {
                // Path.GetDirectoryName gives "" for a bare file name, which
                // CreateFolderIfNotExist skips, so such a file lands in the current directory.
                CreateFolderIfNotExist(Path.GetDirectoryName(path));
                // Replaces any existing content; an unknown encoding name or a write error is
                // silently ignored.
                File.WriteAllText(path, text, Encoding.GetEncoding(enc));
            }
            catch
            {
            }
        }
        /// <summary>
        /// 追加一行带时间的日志，出错不抛出
        /// </summary>
        public static void WriteLog(string file, string a, string b, string c = "", string d = "")
        {
            try
            {
                CreateFolderIfNotExist(Path.GetDirectoryName(file));
                // Fields are joined by single spaces even when empty, so WriteLog(f, "x", "y")
                // writes the timestamp, "x y" and two trailing spaces before CRLF.
                string line = new StringOper().Time2Str() + " " + a + " " + b + " " + c + " " + d + "\r\n";
                File.AppendAllText(file, line, Encoding.GetEncoding("GB2312"));
            }
            catch
            {
            }
        }
        /// <summary>
        /// "key=value" 行格式的简单数据文件
        /// </summary>
        public static void SetValueToSimDataFile(string file, string key, string value)
        {
            List<string> lines = ReadMultiFileToList(file, "GB2312");
            // Dropping every line whose text before the first "=" equals key, then appending one,
            // keeps a single entry per key but moves it to the end; a line without "=" is compared
            // as a whole.
            lines.RemoveAll(l => StringOper.GetLeftStr(l, "=") == key);
            lines.Add(key + "=" + value);
            // Lines are rejoined with CRLF and written through WriteFile's GB2312 default, which
            // matches the encoding read above.
            WriteFile(file, string.Join("\r\n", lines));
        }
        public static string GetValueFromSimDataFile(string file, string key)
        {
            // The first matching line wins, and the value is everything after the first "=", so
            // "a=b=c" under key "a" gives "b=c".
            foreach (string l in ReadMultiFileToList(file, "GB2312"))
                if (StringOper.GetLeftStr(l, "=") == key) return StringOper.GetRightStr(l, "=");
            return "";
        }
        #endregion

        #region 文件夹、复制、删除
        public static void CreateFolderIfNotExist(string path)
        {
            try
            {
                // Null or empty paths are ignored rather than passed on, and any creation failure
                // is swallowed.
                if (!string.IsNullOrEmpty(path) && !Directory.Exists(path)) Directory.CreateDirectory(path);
            }
            catch
            {
            }
        }
        /// <summary>
        /// 复制文件夹内容到目标文件夹(含子文件夹，覆盖)
        /// </summary>
        public static void CopyFolder(string src, string dst)
        {
            // A missing source does nothing; existing files in dst are overwritten.
            if (!Directory.Exists(src)) return;
            CreateFolderIfNotExist(dst);
            foreach (string f in Directory.GetFiles(src))
                FileCopy(f, Path.Combine(dst, Path.GetFileName(f)), true);
            // The recursion rebuilds each subfolder under dst with the same name, so the whole
            // tree is mirrored.
            foreach (string d in Directory.GetDirectories(src))
                CopyFolder(d, Path.Combine(dst, Path.GetFileName(d)));
        }
        public static void CopyFile(string file, string toFolder)
        {
            CopyFile(file, toFolder, Path.GetFileName(file));
        }
        public static void CopyFile(string file, string toFolder, string newName)
        {
            // An existing file named newName is replaced; a missing toFolder is not created, and
            // the resulting failure is swallowed inside FileCopy.
            FileCopy(file, Path.Combine(toFolder, newName), true);
        }
        public static void FileCopy(string src, string dst, bool overwrite)
        {
            try
            {
                // A missing source is a silent no-op, and so is any copy error.
                if (File.Exists(src)) File.Copy(src, dst, overwrite);
            }
            catch
            {
            }
        }
        public static void DeleteFile(string file)
        {
            try
            {
                if (File.Exists(file)) File.Delete(file);
            }
            catch
            {
            }
        }
        public static bool IsFileInUse(string file)
        {
            if (!File.Exists(file)) return false;
            try
            {
                // Opening with FileShare.None throws IOException while another handle holds the
                // file, which is read as "in use"; the stream is closed at once.
                using (new FileStream(file, FileMode.Open, FileAccess.ReadWrite, FileShare.None)) { }
                return false;
            }
            catch (IOException)
            {
                return true;
            }
            catch
            {
                // Other failures, such as access denied, report the file as not in use.
                return false;
            }
        }
        #endregion

        public static string GetMD5FromFile(string file)
        {
            try
            {
                // Reads the whole file into memory; the result is the 32 lowercase hex characters
                // from Md5Hex.
                return StringOper.Md5Hex(File.ReadAllBytes(file));
            }
            catch (Exception ex)
            {
                // The method never throws, so callers must check for this "ERROR:" prefix.
                return "ERROR:" + ex.Message;
            }
        }
        /// <summary>
        /// HTTP GET取文本，失败返回""
        /// </summary>
        public static string GetTxtFromUri(string url, string enc)
        {
            try
            {
                // The raw bytes are decoded with enc rather than WebClient's own string handling,
                // so the caller chooses the page encoding.
                using (WebClient wc = new WebClient())
                    return Encoding.GetEncoding(enc).GetString(wc.DownloadData(url));
            }
            catch
            {
                return "";
            }
        }

        #region 进程、窗口
        public static void CloseRunApp(string name)
        {
            foreach (Process p in Process.GetProcessesByName(name))
            {
                // Each kill is wrapped on its own so one failure does not stop the rest; name is a
                // process name without ".exe".
                try { p.Kill(); } catch { }
            }
        }
        public static bool FindRunApp(string name)
        {
            return Process.GetProcessesByName(name).Length > 0;
        }
        /// <summary>
        /// 关闭本程序中标题以titlePrefix开头的窗口
        /// </summary>
        public static void CloseWindow(string titlePrefix)
        {
            // ToList copies the collection first, because closing a form removes it from
            // Application.OpenForms during the loop.
            foreach (Form f in Application.OpenForms.Cast<Form>().ToList())
                if (f.Text.StartsWith(titlePrefix)) f.Close();
        }
        #endregion

        /// <summary>
        /// 距最后修改的时间：unit 0分钟，1天；文件不存在返回int.MaxValue
        /// </summary>
        public int getFileModiSpanTime(string path, int unit)
        {
            if (!File.Exists(path)) return int.MaxValue;
            TimeSpan ts = DateTime.Now - File.GetLastWriteTime(path);
            // The casts truncate, so 90 seconds gives 1 minute and 36 hours gives 1 day; any unit
            // other than 1 means minutes.
            return unit == 1 ? (int)ts.TotalDays : (int)ts.TotalMinutes;
        }
        public long GetFilenSize(string path)
        {
            return File.Exists(path) ? new FileInfo(path).Length : 0;
        }
        public byte[] File2Bytes(string path)
        {
            return File.Exists(path) ? File.ReadAllBytes(path) : new byte[0];
        }
        /// <summary>
        /// HTTP下载文件并显示进度，失败不留文件
        /// </summary>
        public void DownloadFile(string url, string file, ProgressBar bar)
        {
            try
            {
                HttpWebRequest req = (HttpWebRequest)WebRequest.Create(url);
                using (WebResponse resp = req.GetResponse())
                using (Stream st = resp.GetResponseStream())
                using (FileStream fs = new FileStream(file, FileMode.Create))
                {
                    // ContentLength is -1 when the server sends no length, so the maximum is
                    // clamped to 1 and the bar is full after the first chunk.
                    bar.Maximum = (int)Math.Max(resp.ContentLength, 1);
                    bar.Value = 0;
                    byte[] buf = new byte[8192];
                    long total = 0;
                    int n;
                    while ((n = st.Read(buf, 0, buf.Length)) > 0)
                    {
                        fs.Write(buf, 0, n);
                        total += n;
                        // Clamping keeps Value within Maximum when more bytes arrive than were
                        // announced.
                        bar.Value = (int)Math.Min(total, bar.Maximum);
                        // DoEvents lets the form repaint the bar, because this loop runs on the
                        // calling UI thread.
                        Application.DoEvents();
                    }
                }
            }
            catch
            {
                // On any failure, including a broken stream, the partial file is removed.
                DeleteFile(file);
            }
        }
    }
}
