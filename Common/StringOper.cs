/*
 * Static helpers for converting loosely typed values, cutting strings around a marker, filtering
 * characters, padding, hashing and URL encoding, all treating null input as "". The Left, Right
 * and Mid cutters share one IndexOf-based search, and StrToList feeds StrListToZxJson. The time
 * methods are instance members, while random digits come from one shared Random.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using System.Web;

namespace Common
{
    /// <summary>
    /// 字符串处理
    /// </summary>
    public class StringOper
    {
        /// <summary>
        /// Shared across calls so that quick successive calls do not reseed from the same clock
        /// value.
        /// </summary>
        private static Random rnd = new Random();

        #region 类型转换
        public static int ObjectToInt(object obj)
        {
            // Null and DBNull become "" and then 0.
            string s = ObjectToString(obj).Trim();
            if (int.TryParse(s, out int i)) return i;
            // The double fallback makes "3.7" give 3; the cast truncates toward zero, so "-3.7"
            // gives -3.
            if (double.TryParse(s, out double d)) return (int)d;
            return 0;
        }
        public static double ObjectToNum(object obj)
        {
            // TryParse leaves d at 0 on failure, and that is the value returned.
            double.TryParse(ObjectToString(obj).Trim(), out double d);
            return d;
        }
        public static string ObjectToString(object obj)
        {
            if (obj == null || obj == DBNull.Value) return "";
            return obj.ToString();
        }
        /// <summary>
        /// 转日期，不能识别时抛出异常
        /// </summary>
        public static DateTime ObjectToDateTime(object obj)
        {
            // A null object gives DateTime.MinValue rather than an exception.
            return Convert.ToDateTime(obj);
        }
        #endregion

        /// <summary>
        /// 分隔成列表：去掉尾部空项（中间空项保留），不足n项补""
        /// </summary>
        public static List<string> StrToList(string s, int n = 0, char sep = ',')
        {
            // Example: "a,,b,," splits to a, "", b, "", "" and trims to a, "", b; with n = 5 it is
            // padded back to five items. Null or empty input gives an empty list before padding.
            List<string> list = new List<string>((s ?? "").Split(sep));
            while (list.Count > 0 && list[list.Count - 1] == "") list.RemoveAt(list.Count - 1);
            while (list.Count < n) list.Add("");
            return list;
        }
        /// <summary>
        /// 去掉右边所有的字符c
        /// </summary>
        public static string DelRightChar(string s, char c = ',')
        {
            // TrimEnd removes every trailing c, so "a,b,,," becomes "a,b".
            return (s ?? "").TrimEnd(c);
        }

        #region 截取
        /// <summary>
        /// key左边的字符串，没有key时返回全部
        /// </summary>
        public static string GetLeftStr(string s, string key)
        {
            s = s ?? "";
            // With key "=", "k=v=w" gives "k"; an empty key is found at index 0 and gives "".
            int i = s.IndexOf(key);
            return i < 0 ? s : s.Substring(0, i);
        }
        public static string GetLeftStr(string s, int n)
        {
            return GetAtMostLenString(s, n);
        }
        /// <summary>
        /// key右边的字符串，没有key时返回""
        /// </summary>
        public static string GetRightStr(string s, string key)
        {
            s = s ?? "";
            int i = s.IndexOf(key);
            // The cut starts after the first match, so "k=v=w" gives "v=w"; an empty key returns
            // the whole string.
            return i < 0 ? "" : s.Substring(i + key.Length);
        }
        public static string GetRightStr(string s, int n)
        {
            s = s ?? "";
            // Keeps the last n characters, so ("12345", 2) gives "45".
            return s.Length <= n ? s : s.Substring(s.Length - n);
        }
        /// <summary>
        /// key右边的字符串，没有key时返回全部
        /// </summary>
        public static string GetRightStrDel(string s, string key)
        {
            s = s ?? "";
            return s.IndexOf(key) < 0 ? s : GetRightStr(s, key);
        }
        /// <summary>
        /// a与其后第一个b之间的字符串，找不到返回""
        /// </summary>
        public static string GetMidStr(string s, string a, string b)
        {
            s = s ?? "";
            int i = s.IndexOf(a);
            if (i < 0) return "";
            i += a.Length;
            // The search for b starts after a ends, so the two markers may overlap in kind:
            // ("[x][y]", "[", "]") gives "x".
            int j = s.IndexOf(b, i);
            return j < 0 ? "" : s.Substring(i, j - i);
        }
        public static string GetMidStr(string s, int start, int len)
        {
            s = s ?? "";
            if (start >= s.Length) return "";
            // The length is clipped to what remains, so ("abc", 1, 10) gives "bc".
            return s.Substring(start, Math.Min(len, s.Length - start));
        }
        public static string GetAtMostLenString(string s, int n)
        {
            s = s ?? "";
            return s.Length <= n ? s : s.Substring(0, n);
        }
        #endregion

        /// <summary>
        /// 只留字母和数字
        /// </summary>
        public static string GetSimpleString(string s)
        {
            StringBuilder sb = new StringBuilder();
            foreach (char c in s ?? "")
                if (char.IsLetterOrDigit(c)) sb.Append(c);
            return sb.ToString();
        }
        /// <summary>
        /// 只留数字
        /// </summary>
        public static string GetSimpleNum(string s)
        {
            StringBuilder sb = new StringBuilder();
            foreach (char c in s ?? "")
                if (c >= '0' && c <= '9') sb.Append(c);
            return sb.ToString();
        }
        /// <summary>
        /// 固定长度，前补0：(5,2)得"05"
        /// </summary>
        public static string GetRightFixLength(int n, int len)
        {
            return GetRightStr(n.ToString().PadLeft(len, '0'), len);
        }
        /// <summary>
        /// 全角转半角
        /// </summary>
        public static string FullToHalf(string s)
        {
            char[] c = (s ?? "").ToCharArray();
            for (int i = 0; i < c.Length; i++)
            {
                // 12288 is the ideographic space and becomes an ASCII space. Code points 65281 to
                // 65374 are the full-width forms of ASCII 33 to 126 and shift down by 65248, so
                // full-width "A" (65313) becomes 65.
                if (c[i] == 12288) c[i] = (char)32;
                else if (c[i] > 65280 && c[i] < 65375) c[i] = (char)(c[i] - 65248);
            }
            return new string(c);
        }
        /// <summary>
        /// n位随机数字
        /// </summary>
        public static string InitRandNum(int n)
        {
            StringBuilder sb = new StringBuilder();
            // Each digit is drawn independently from 0 to 9, so leading zeros can appear; that is
            // why the result is kept as a string.
            for (int i = 0; i < n; i++) sb.Append(rnd.Next(10));
            return sb.ToString();
        }
        public static long StrToNum(string s)
        {
            // Digits are picked out first, so "a1b2" gives 12 and signs are dropped; too many
            // digits make TryParse fail, giving 0.
            long.TryParse(GetSimpleNum(s), out long n);
            return n;
        }
        public static int AppearTimes(string s, char c)
        {
            int n = 0;
            foreach (char ch in s ?? "")
                if (ch == c) n++;
            return n;
        }
        public static string DelEnterLine(string s)
        {
            return (s ?? "").Replace("\r", "").Replace("\n", "");
        }
        public static string DelSpace(string s)
        {
            return (s ?? "").Replace(" ", "");
        }
        /// <summary>
        /// 十六进制GBK编码(字节间以sep分隔)转汉字
        /// </summary>
        public static string GBK2Chn(string hex, string sep)
        {
            try
            {
                hex = hex ?? "";
                if (!string.IsNullOrEmpty(sep)) hex = hex.Replace(sep, "");
                // Separators are removed first, so "ab cd" with sep " " becomes four hex
                // characters and two bytes. Halving drops an odd trailing character, and any
                // non-hex pair makes the call return "".
                byte[] bytes = new byte[hex.Length / 2];
                for (int i = 0; i < bytes.Length; i++)
                    bytes[i] = Convert.ToByte(hex.Substring(i * 2, 2), 16);
                return Encoding.GetEncoding("GB2312").GetString(bytes);
            }
            catch
            {
                return "";
            }
        }
        /// <summary>
        /// UTF-8的URL编码
        /// </summary>
        public static string ObjectYoUTF8(string s)
        {
            // Spaces become "+" as in form encoding, and non-ASCII text is percent-encoded from
            // its UTF-8 bytes.
            return HttpUtility.UrlEncode(s ?? "", Encoding.UTF8);
        }
        /// <summary>
        /// "a,b," 转为 "'a','b'"，供SQL的IN使用
        /// </summary>
        public static string StrListToZxJson(string s)
        {
            List<string> list = StrToList(s);
            // Builds on StrToList, so "a,b," gives "'a','b'" and empty input gives "" rather than
            // "''".
            return list.Count == 0 ? "" : "'" + string.Join("','", list) + "'";
        }
        public static string GetGallaroHashFromString(string s)
        {
            // Hashes the UTF-8 bytes, so the result equals GetMD5FromFile of the same text saved
            // as UTF-8 without a BOM.
            return Md5Hex(Encoding.UTF8.GetBytes(s ?? ""));
        }
        internal static string Md5Hex(byte[] data)
        {
            // BitConverter gives "AB-CD-..."; removing the dashes and lowering the case yields 32
            // lowercase hex characters.
            using (MD5 md5 = MD5.Create())
                return BitConverter.ToString(md5.ComputeHash(data)).Replace("-", "").ToLower();
        }

        #region 时间
        public string Time2Str()
        {
            // Local time on a 24-hour clock; WriteLog uses this as its line prefix.
            return DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
        }
        public string Day2Str()
        {
            return DateTime.Now.ToString("yyyy-MM-dd");
        }
        /// <summary>
        /// 时间戳(秒)
        /// </summary>
        public long GetTimeStampN()
        {
            // Whole seconds since the Unix epoch, measured in UTC and truncated.
            return (long)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds;
        }
        /// <summary>
        /// 时间戳加随机数，用于URL防缓存
        /// </summary>
        public string GetTimeRnd()
        {
            // The four random digits follow the seconds directly, so the result is one plain digit
            // string four characters longer than the timestamp.
            return GetTimeStampN() + InitRandNum(4);
        }
        #endregion
    }
}
