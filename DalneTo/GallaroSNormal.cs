/*
 * Static helpers read and write GB2312 text and copy files without raising errors, and the
 * instance methods reach a MySQL server at a given IP and port through
 * MySqlLight.GetReaderByProcedure. GetConSuccess calls the getConStat procedure and returns the
 * my_con column it sends back, falling back to "nocon". Data2SysFile first collects every file
 * name of area "system" with getFileListMd5 and closes that reader, then fetches each file's bytes
 * with getFileContent. It writes each file under system\ beside the executable and copies it into
 * the program folder. Exceptions in the database methods are passed to FrmStart.WriteLog instead
 * of being thrown.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Windows.Forms;
using MySql.Data.MySqlClient;

namespace DalneTo
{
    /// <summary>
    /// 学生端启动程序的文件和教师机数据库操作
    /// </summary>
    public class GallaroSNormal
    {
        /// <summary>
        /// 读取文本文件(GB2312)，文件不存在返回空串
        /// </summary>
        public static string ReadSingleFile(string path)
        {
            // A missing file and an empty file both give "", so callers cannot tell them apart.
            if (!File.Exists(path)) return "";
            // ReadAllText still follows a byte order mark if the file has one, overriding the
            // GB2312 argument.
            return File.ReadAllText(path, Encoding.GetEncoding("GB2312"));
        }

        /// <summary>
        /// 写入文本文件(GB2312)
        /// </summary>
        public static void WriteFile(string path, string text)
        {
            // Replaces any existing file at path.
            File.WriteAllText(path, text, Encoding.GetEncoding("GB2312"));
        }

        /// <summary>
        /// 复制文件，源文件不存在或目标被占用时不复制
        /// </summary>
        public static void FileCopy(string src, string dst, bool overwrite)
        {
            try
            {
                // Every exception is swallowed: a missing source, a missing target folder, a
                // locked target, or an existing target with overwrite false all leave nothing
                // copied and nothing reported.
                File.Copy(src, dst, overwrite);
            }
            catch { }
        }

        public static string ObjectToString(object obj)
        {
            // Maps SQL NULL (DBNull) as well as null to "", so column reads never need their own
            // null checks.
            if (obj == null || obj is DBNull) return "";
            return obj.ToString();
        }

        /// <summary>
        /// 本机IP(第一个IPv4地址)
        /// </summary>
        public string GetPcIP()
        {
            // Returns the first IPv4 address in the order DNS resolution lists them, so on a
            // machine with several adapters the result depends on that order; "" when there is
            // none.
            foreach (IPAddress ip in Dns.GetHostEntry(Dns.GetHostName()).AddressList)
            {
                if (ip.AddressFamily == AddressFamily.InterNetwork) return ip.ToString();
            }
            return "";
        }

        /// <summary>
        /// 教师机数据库连接字符串
        /// </summary>
        private static string getConnStr(string serIP, string port)
        {
            // Rebuilt on every call from serIP and port, with a fixed database and account; the
            // port text is not checked to be a number.
            return "server=" + serIP + ";port=" + port + ";Database=zxrdtser;User Id=zxrdt;password=zxrdt5166;";
        }

        /// <summary>
        /// 检查与教师机数据库的连接，成功返回含"success"的文字，否则"nocon"
        /// </summary>
        public string GetConSuccess(string serIP, string port)
        {
            string connstatus = "nocon";
            MySqlParameter[] parms = new MySqlParameter[]{
                    new MySqlParameter("@my_con",connstatus)};
            // The value is taken from the reader's my_con column below, not from parms[0].Value.
            parms[0].Direction = ParameterDirection.Output;
            try
            {
                MySqlDataReader objReader = MySqlLight.GetReaderByProcedure(getConnStr(serIP, port), "getConStat", parms);
                // A null reader leaves the result at "nocon".
                if (objReader == null) return connstatus;
                if (objReader.Read())
                {
                    connstatus = ObjectToString(objReader["my_con"]);
                }
                objReader.Close();
            }
            catch (Exception ex)
            {
                FrmStart.WriteLog("GetConSuccess " + ex.Message);
            }
            return connstatus;
        }

        /// <summary>
        /// 下载教师机的系统文件到 system\ 并复制到程序目录
        /// </summary>
        public void Data2SysFile(string serIP, string port)
        {
            try
            {
                string connStr = getConnStr(serIP, port);
                string areaclass = "system";
                string path0 = Application.StartupPath + "\\system\\";
                string path1 = Application.StartupPath + "\\";
                Directory.CreateDirectory(path0);
                //先读完文件列表，再逐个下载
                List<string> fileList = new List<string>();
                MySqlParameter[] paras = new MySqlParameter[] { new MySqlParameter("@area_class", areaclass) };
                MySqlDataReader objReader = MySqlLight.GetReaderByProcedure(connStr, "getFileListMd5", paras);
                // Without a list reader, nothing is downloaded and existing files stay as they
                // are.
                if (objReader == null) return;
                while (objReader.Read())
                {
                    // Trimmed because the name is used both as a procedure argument and as part of
                    // the file paths.
                    fileList.Add(ObjectToString(objReader["fileName"]).Trim());
                }
                objReader.Close();
                foreach (string fileName in fileList)
                {
                    paras = new MySqlParameter[] { new MySqlParameter("@file_Name", fileName), new MySqlParameter("@area_class", areaclass) };
                    objReader = MySqlLight.GetReaderByProcedure(connStr, "getFileContent", paras);
                    // A null reader skips only this file; the loop goes on with the next name.
                    if (objReader == null) continue;
                    // When there is no row or fileBin is NULL, both existing copies of the file
                    // are left untouched.
                    if (objReader.Read() && !(objReader["fileBin"] is DBNull))
                    {
                        // An exception here, for example from a name containing a subfolder that
                        // does not exist, ends the whole loop, because the only catch is outside
                        // it.
                        File.WriteAllBytes(path0 + fileName, (byte[])objReader["fileBin"]);
                        // A copy that fails is silent (see FileCopy), so the system\ copy can be
                        // newer than the one in the program folder.
                        FileCopy(path0 + fileName, path1 + fileName, true);
                    }
                    objReader.Close();
                }
            }
            catch (Exception ex)
            {
                FrmStart.WriteLog("Data2SysFile " + ex.Message);
            }
        }
    }
}
