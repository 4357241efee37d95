/*
 * Collects identifiers of the local machine: the first IPv4 address resolved for the host name,
 * the MAC of the first active non-loopback adapter, and the disk serial numbers joined together.
 * Every method returns "" on failure instead of throwing. The disk lookup uses WMI on Windows NT
 * platforms and the /dev/disk/by-id listing elsewhere.
 */
using System;
using System.IO;
using System.Linq;
using System.Management;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Text;

namespace Common
{
    /// <summary>
    /// 本机信息
    /// </summary>
    public class PCInfo
    {
        /// <summary>
        /// 本机名对应的第一个IPv4地址
        /// </summary>
        public string GetPcIP()
        {
            try
            {
                // The order follows the DNS address list, so on a machine with several adapters
                // the first IPv4 entry wins.
                foreach (IPAddress ip in Dns.GetHostEntry(Dns.GetHostName()).AddressList)
                    if (ip.AddressFamily == AddressFamily.InterNetwork) return ip.ToString();
            }
            catch
            {
            }
            return "";
        }
        /// <summary>
        /// 第一块已启用网卡的MAC地址
        /// </summary>
        public string GetMacString()
        {
            try
            {
                foreach (NetworkInterface ni in NetworkInterface.GetAllNetworkInterfaces())
                {
                    byte[] mac = ni.GetPhysicalAddress().GetAddressBytes();
                    // Requiring six bytes skips adapters without an Ethernet-style address; the
                    // bytes are written as uppercase hex joined by colons.
                    if (ni.NetworkInterfaceType != NetworkInterfaceType.Loopback && ni.OperationalStatus == OperationalStatus.Up && mac.Length == 6)
                        return string.Join(":", mac.Select(b => b.ToString("X2")));
                }
            }
            catch
            {
            }
            return "";
        }
        /// <summary>
        /// 所有硬盘序列号，取不到返回""
        /// </summary>
        public string GetHardDiskIDALL()
        {
            try
            {
                return Environment.OSVersion.Platform == PlatformID.Win32NT ? GetDiskIDWmi() : GetDiskIDLinux();
            }
            catch
            {
                return "";
            }
        }
        private string GetDiskIDWmi()
        {
            StringBuilder sb = new StringBuilder();
            // Each serial is trimmed and appended with no separator; Convert.ToString turns a null
            // serial into "".
            using (ManagementObjectSearcher mos = new ManagementObjectSearcher("SELECT SerialNumber FROM Win32_PhysicalMedia"))
                foreach (ManagementObject mo in mos.Get())
                    sb.Append(Convert.ToString(mo["SerialNumber"]).Trim());
            return sb.ToString();
        }
        /// <summary>
        /// Linux：/dev/disk/by-id 下的名称，序列号在最后一个"_"之后
        /// </summary>
        private string GetDiskIDLinux()
        {
            DirectoryInfo dir = new DirectoryInfo("/dev/disk/by-id");
            if (!dir.Exists) return "";
            // Names containing "-part" are partition links and are skipped. The text after the
            // last "_" is kept, and duplicates from several links to one disk are removed before
            // joining.
            return string.Join("", dir.GetFileSystemInfos().Select(f => f.Name)
                .Where(n => n.IndexOf("-part") < 0 && n.IndexOf('_') > 0)
                .Select(n => n.Substring(n.LastIndexOf('_') + 1)).Distinct());
        }
    }
}
