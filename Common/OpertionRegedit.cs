/*
 * Reads and writes string registry values addressed as "ROOT\sub\path,valueName". The text is
 * split with StringOper, and GetRoot maps the root name to a hive.
 */
using Microsoft.Win32;

namespace Common
{
    /// <summary>
    /// 注册表操作，键写成 "根\路径,值名"
    /// </summary>
    public class OpertionRegedit
    {
        private static RegistryKey GetRoot(string root)
        {
            // ToUpper makes the match case-insensitive; any other root name, including short
            // forms, yields null.
            switch (root.ToUpper())
            {
                case "HKEY_CLASSES_ROOT": return Registry.ClassesRoot;
                case "HKEY_CURRENT_USER": return Registry.CurrentUser;
                case "HKEY_LOCAL_MACHINE": return Registry.LocalMachine;
                case "HKEY_USERS": return Registry.Users;
                default: return null;
            }
        }
        /// <summary>
        /// 读值，没有时返回"none"；值名为空时读默认值
        /// </summary>
        public string GetRegistry(string keyName)
        {
            try
            {
                string path = StringOper.GetLeftStr(keyName, ",");
                // Example: "HKEY_CURRENT_USER\Software\X,Name" gives root HKEY_CURRENT_USER,
                // subkey Software\X and value name Name. With no comma, the name is "" and the
                // default value is read. A null root throws here and ends in the catch.
                using (RegistryKey key = GetRoot(StringOper.GetLeftStr(path, "\\")).OpenSubKey(StringOper.GetRightStr(path, "\\")))
                {
                    object v = key?.GetValue(StringOper.GetRightStr(keyName, ","));
                    // A missing key and a missing value both end as "none".
                    return v == null ? "none" : v.ToString();
                }
            }
            catch
            {
                return "none";
            }
        }
        public void SetRegistry(string root, string subKey, string name, string value)
        {
            try
            {
                // CreateSubKey creates missing subkeys along the path; a null root or a denied
                // write is swallowed.
                using (RegistryKey key = GetRoot(root).CreateSubKey(subKey))
                    key.SetValue(name, value);
            }
            catch
            {
            }
        }
        public void SetRegistry(string keyName, string value)
        {
            string path = StringOper.GetLeftStr(keyName, ",");
            // Splits keyName the same way as GetRegistry; with no comma, the default value is
            // written.
            SetRegistry(StringOper.GetLeftStr(path, "\\"), StringOper.GetRightStr(path, "\\"), StringOper.GetRightStr(keyName, ","), value);
        }
    }
}
