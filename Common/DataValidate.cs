/*
 * Checks that a string is a dotted IPv4 address.
 */
using System.Text.RegularExpressions;

namespace Common
{
    /// <summary>
    /// 数据校验
    /// </summary>
    public class DataValidate
    {
        /// <summary>
        /// 是否点分格式的IPv4地址
        /// </summary>
        public bool IsSerIP(string s)
        {
            if (s == null || !Regex.IsMatch(s, @"^\d{1,3}(\.\d{1,3}){3}$")) return false;
            foreach (string p in s.Split('.'))
                if (int.Parse(p) > 255) return false;
            return true;
        }
    }
}
