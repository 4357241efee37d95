/*
 * Builds the connection string for the teacher machine's database and may also redirect the shared
 * web addresses in CommonData.
 */
using Common;
using Models;

namespace BLL
{
    public class InitializationManager
    {
        /// <summary>
        /// 教师机数据库的连接串。学生（STUDENT）连 connect.ini 中的教师机 IP，教师连本机。
        /// itzfile.ico 中有网址时，网站地址改指向它。
        /// </summary>
        public string GetConnStr(string role)
        {
            StartData sData = new StartData();
            string webUrl = FileSystemOperation.ReadSingleFile(sData.getRemoteWebFileFile(), "GB2312").Trim();
            // Only text that begins with "http" at position 0 replaces both itexamUrl and
            // fileWebUrl; any other content leaves them unchanged.
            if (webUrl.IndexOf("http") == 0)
            {
                CommonData.itexamUrl = webUrl;
                CommonData.fileWebUrl = webUrl;
            }
            string serIP = "127.0.0.1";
            // The match is exact and case-sensitive, so "student" still connects to 127.0.0.1.
            if (role == "STUDENT") serIP = sData.getSerIPString();
            return "server=" + serIP + ";port=" + sData.getSerDataPortString() + ";Database=zxrdtser;User Id=zxrdt;password=zxrdt5166;";
        }
    }
}
