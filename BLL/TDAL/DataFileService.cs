/*
 * Keeps local data files in step with a MySQL store and falls back to a web server when the store
 * does not supply them. initMd5FileXml builds a per-class XML list of file codes, MD5 hashes and a
 * kind flag from a stored procedure. downFileList walks that list and calls initFileFromDataOrWeb
 * for each entry. That method checks the local file against the list's MD5, pulls content from the
 * database when the file is missing or different, and downloads from the web when the database
 * path yields 0 or less. initDataFromXml runs the other way: it uploads local files whose MD5
 * matches the list but not the database, while Models.CommonData.connBackResult and webBackResult
 * carry connection state that is retested before each round of database or web work.
 */
namespace BLL.TDAL
{
    using Common;
    using System;
    using System.Windows.Forms;
    using System.Xml;

    public class DataFileService
    {
        /// <summary>
        /// Log file for database fetch results, kept under the tmpdata folder of the startup path.
        /// </summary>
        private static string filedata = (Application.StartupPath + "\\tmpdata\\fdata.txt");
        /// <summary>
        /// Text between "server=" and "port=" in the connection string, taken once when the class
        /// loads and appended to log lines so each entry shows which server was used.
        /// </summary>
        private static string ipStrs = Common.StringOper.GetMidStr(Models.CommonData.conStringJiaoData, "server=", "port=");

        /// <summary>
        /// Returns 0 for a code shorter than 6 characters after trimming and 2 when the local file
        /// is in use. It returns 3 when a refresh is skipped; otherwise it returns the database
        /// result, or the web result when that is 0 or less. With force other than 0, the
        /// size-and-age skip is bypassed.
        /// </summary>
        public static int initFileFromDataOrWeb(string fileCode, string areaclass, int force = 0)
        {
            string fCode = fileCode.Trim();
            if (fCode.Length < 6)
            {
                return 0;
            }
            int returnResult = 0;
            string fullFileName = ConfigFile.getFullFilePathByClassCode(fCode, areaclass);
            if (System.IO.File.Exists(fullFileName))
            {
                if (FileSystemOperation.IsFileInUse(fullFileName))
                {
                    returnResult = 2;
                }
                else if ((force == 0) && ((new FileSystemOperation().GetFilenSize(fullFileName) > 400000L) && (new FileSystemOperation().getFileModiSpanTime(fullFileName, 0) < 12000)))
                {
                    // Non-forced refresh is skipped for a file over 400000 bytes whose
                    // getFileModiSpanTime value with argument 0 is under 12000; the span's unit is
                    // whatever FileSystemOperation reports.
                    returnResult = 3;
                }
                else
                {
                    // juge 1 makes initFileFromData compare the local MD5 with the list before
                    // fetching anything.
                    returnResult = initFileFromData(fCode, areaclass, 1);
                }
            }
            else
            {
                // No local file, so juge 0 goes straight to the database fetch.
                returnResult = initFileFromData(fCode, areaclass, 0);
            }
            // Both 0 and -1 fall back to the web. getFileFromWeb only downloads when the target is
            // absent, so this works after initFileFromData deleted a mismatched file, but returns
            // 0 if the file still exists (for example when the list hash was missing).
            if (returnResult <= 0)
            {
                returnResult = getFileFromWeb(fCode, areaclass);
            }
            return returnResult;
        }

        /// <summary>
        /// Returns 0 for an empty class or on any exception, otherwise the sum of per-file results
        /// plus 1. Example: three listed files each returning 1 give 4, and an empty list gives 1.
        /// </summary>
        public int downFileList(string areaclass, int video = 0)
        {
            int returnResult = 0;
            if (areaclass == "")
            {
                return returnResult;
            }
            string md5ListFile = ConfigFile.getMd5ListFile(areaclass);
            // The list is rebuilt when getFileModiSpanTime reports it older than 120; if the
            // rebuild fails the old file, if any, is still read.
            if (new FileSystemOperation().getFileModiSpanTime(md5ListFile, 0) > 120)
            {
                this.initMd5FileXml(areaclass);
            }
            string xpath = "Files/File";
            string txt_code = "";
            string txt_bk = "";
            int dataItem = video;
            string ipStr = Common.StringOper.GetMidStr(Models.CommonData.conStringJiaoData, "server=", "port=");
            if (ipStr.IndexOf("127.0.0.1") >= 0)
            {
                dataItem = 1;
            }
            try
            {
                XmlNodeList nodeList = XMLHelper.GetXmlNodeListByXpath(md5ListFile, xpath);
                foreach (XmlNode node in nodeList)
                {
                    txt_code = XMLHelper.GetSonStringByXpath(node, "fCode");
                    txt_bk = XMLHelper.GetSonStringByXpath(node, "fBk").ToUpper();
                    if (((txt_bk != "V") && (txt_bk != "S")) || (dataItem == 1))
                    {
                        returnResult += initFileFromDataOrWeb(txt_code, areaclass, 0);
                    }
                }
                // The extra 1 lets a pass over an empty list still count as success instead of
                // matching the 0 used for failure.
                returnResult++;
            }
            catch (Exception ee)
            {
                FileSystemOperation.WriteLog(filedata, "downFileList", areaclass + txt_code + ipStrs + ee.Message);
                returnResult = 0;
            }
            // After syncing the "system" class, its whole folder is copied into the startup path.
            if (areaclass == "system")
            {
                FileSystemOperation.CopyFolder(ConfigFile.getFullPathByClass(areaclass), Application.StartupPath);
            }
            // With a local server the list is deleted, so the next call always rebuilds it from
            // the database.
            if (ipStr.IndexOf("127.0.0.1") >= 0)
            {
                FileSystemOperation.DeleteFile(md5ListFile);
            }
            return returnResult;
        }

        /// <summary>
        /// Calls the getFileMd5 stored procedure with the file name and class and returns its
        /// single value as a string; codes under 3 characters and any exception give "".
        /// </summary>
        public static string getDataFileMd5(string fileCode, string areaclass)
        {
            string fCode = fileCode.Trim();
            string result = "";
            if ((fCode == null) || (fCode.Length < 3))
            {
                return result;
            }
            string proc = "getFileMd5";
            try
            {
                MySql.Data.MySqlClient.MySqlParameter[] paras;
                MySql.Data.MySqlClient.MySqlParameter para0 = new MySql.Data.MySqlClient.MySqlParameter("@file_Name", fCode);
                MySql.Data.MySqlClient.MySqlParameter para1 = new MySql.Data.MySqlClient.MySqlParameter("@area_class", areaclass);
                paras = new MySql.Data.MySqlClient.MySqlParameter[] { para0, para1 };
                object o = MySql_Helper.GetSingleResultByProcedure(Models.CommonData.conStringJiaoData, proc, paras);
                result = StringOper.ObjectToString(o);
            }
            catch
            {
            }
            return result;
        }

        /// <summary>
        /// Reads the fMd5 of the list entry whose fCode matches, building the class list first when
        /// the file is absent; a failed build returns "".
        /// </summary>
        private static string getFileMd5FromXml(string fileCode, string areaclass)
        {
            string fCode = fileCode.Trim();
            string result = "";
            string filename = ConfigFile.getMd5ListFile(areaclass);
            if (!System.IO.File.Exists(filename))
            {
                int intResult = new DataFileService().initMd5FileXml(areaclass);
                if (intResult == 0)
                {
                    return result;
                }
            }
            string xpath = "Files/File[fCode='" + fCode + "']/fMd5";
            result = XMLHelper.GetXmlNodeTextByXPath(filename, xpath);
            return result;
        }

        /// <summary>
        /// Returns 1 once the list file is written, 0 when the connection status lacks "success"
        /// after one refresh or when any exception occurs.
        /// </summary>
        public int initMd5FileXml(string areaclass)
        {
            string md5ListFile = ConfigFile.getMd5ListFile(areaclass);
            // The shared status is refreshed only when it does not already report success, so a
            // known-good connection skips the test.
            if (Models.CommonData.connBackResult.IndexOf("success") < 0)
            {
                Models.CommonData.connBackResult = new SysParaManager().GetConSuccess(Models.CommonData.conStringJiaoData);
            }
            if (Models.CommonData.connBackResult.IndexOf("success") < 0)
            {
                return 0;
            }
            int returnResult = 0;
            System.Text.StringBuilder EPaperStr = new System.Text.StringBuilder();
            string proc = "getFileListMd5";
            string xp1 = "\r\n";
            MySql.Data.MySqlClient.MySqlDataReader objReader = null;
            try
            {
                FileSystemOperation.WriteLog(Application.StartupPath + "\\tmpdata\\initMdXml.txt", areaclass, "start");
                FileSystemOperation.WriteLog(Application.StartupPath + "\\tmpdata\\initMdXml.txt", areaclass, StringOper.GetMidStr(Models.CommonData.conStringJiaoData, 7, 10));
                MySql.Data.MySqlClient.MySqlParameter[] paras = new MySql.Data.MySqlClient.MySqlParameter[] { new MySql.Data.MySqlClient.MySqlParameter("@area_class", areaclass) };
                objReader = MySql_Helper.GetReaderByProcedure(Models.CommonData.conStringJiaoData, proc, paras);
                FileSystemOperation.WriteLog(Application.StartupPath + "\\tmpdata\\initMdXml.txt", areaclass, StringOper.GetLeftStr(objReader.ToString(), 5));
                // The GB2312 declaration matches the encoding passed to WriteFile below, so
                // readers decode the file as declared.
                EPaperStr.Append("<?xml version='1.0' encoding='gb2312'?>");
                EPaperStr.Append(xp1);
                EPaperStr.Append("<Files>");
                EPaperStr.Append(xp1);
                // Outside the teacher program path, system lists leave out files whose name
                // contains "bridalin", so those files are never listed or synced there.
                bool excludeTeacherMd = (areaclass == "system" || areaclass == "sysdll") && (!new ConfigFile().isJiaoAppPath());
                while (objReader.Read())
                {
                    string rfileName = StringOper.ObjectToString(objReader["fileName"]).Trim();
                    if (excludeTeacherMd && rfileName.ToLower().IndexOf("bridalin") >= 0)
                    {
                        continue;
                    }
                    EPaperStr.Append("  <File>");
                    EPaperStr.Append(xp1);
                    EPaperStr.Append("    <fCode>");
                    EPaperStr.Append(rfileName);
                    EPaperStr.Append("</fCode>");
                    EPaperStr.Append(xp1);
                    EPaperStr.Append("    <fMd5>");
                    EPaperStr.Append(StringOper.ObjectToString(objReader["md5"]).Trim());
                    EPaperStr.Append("</fMd5>");
                    EPaperStr.Append(xp1);
                    EPaperStr.Append("    <fBk>");
                    EPaperStr.Append(StringOper.ObjectToString(objReader["fileBk"]).Trim());
                    EPaperStr.Append("</fBk>");
                    EPaperStr.Append(xp1);
                    EPaperStr.Append("  </File>");
                    EPaperStr.Append(xp1);
                    // For system and sysdll, a listed file missing from the class folder is seeded
                    // by copying the same-named file from the startup folder, so a later MD5 check
                    // can find it.
                    if (areaclass == "system" || areaclass == "sysdll")
                    {
                        string fullName = ConfigFile.getFullFilePathByClassCode(rfileName, areaclass);
                        if (!System.IO.File.Exists(fullName))
                        {
                            FileSystemOperation.FileCopy(Application.StartupPath + "\\" + rfileName, fullName, true);
                        }
                    }
                }
                EPaperStr.Append("</Files>");
                objReader.Close();
                // The list is written only after every row is read; on an exception nothing is
                // written and any earlier list stays in place.
                FileSystemOperation.WriteFile(md5ListFile, EPaperStr.ToString(), "GB2312");
                returnResult = 1;
            }
            catch (Exception ie)
            {
                returnResult = 0;
                if (objReader != null) objReader.Close();
                FileSystemOperation.WriteLog(Application.StartupPath + "\\tmpdata\\upfilelog.txt", "initMd5FileXml", areaclass + ie.Message);
            }
            return returnResult;
        }

        /// <summary>
        /// With juge 1 and an existing file, it returns 0 when hashing fails or the list hash is
        /// under 30 characters, and 1 when the hashes match. A mismatched file is deleted and
        /// refetched; any exception returns 0 so the caller tries the web.
        /// </summary>
        private static int initFileFromData(string fileCode, string areaclass, int juge)
        {
            string fCode = fileCode.Trim();
            string targetFile = ConfigFile.getFullFilePathByClassCode(fCode, areaclass);
            try
            {
                if ((juge == 1) && System.IO.File.Exists(targetFile))
                {
                    string sourceMd5 = FileSystemOperation.GetMD5FromFile(targetFile);
                    // GetMD5FromFile signals failure by a result starting with "ERROR".
                    if (sourceMd5.IndexOf("ERROR") == 0)
                    {
                        return 0;
                    }
                    string qMd5 = getFileMd5FromXml(fCode, areaclass);
                    // A list hash under 30 characters is treated as missing, and a full MD5 hex
                    // string is 32 characters, so no comparison is made.
                    if (qMd5.Length < 30)
                    {
                        return 0;
                    }
                    if (qMd5 == sourceMd5)
                    {
                        return 1;
                    }
                    // Deleting the stale file first means a failed database fetch leaves no file,
                    // which lets getFileFromWeb download a fresh copy.
                    FileSystemOperation.DeleteFile(targetFile);
                }
                return getFileFromData(fCode, targetFile, areaclass);
            }
            catch
            {
                return 0;
            }
        }

        /// <summary>
        /// Returns 0 when the database has no content, and -1 when the stored content is empty or
        /// under 5 bytes. The caller tries the web in both cases.
        /// </summary>
        private static int getFileFromData(string fileCode, string targetFile, string areaclass)
        {
            string fCode = fileCode.Trim();
            byte[] tmpFileData = getDataFileByte(fCode, areaclass);
            if (tmpFileData == null)
            {
                return 0;
            }
            if (tmpFileData.Length == 0)
            {
                return -1;
            }
            // Content goes to targetFile plus "_0" first, so the target is replaced only after the
            // full buffer has been written and measured.
            string tmpFile = targetFile + "_0";
            FileSystemOperation.DeleteFile(tmpFile);
            System.IO.FileStream ddfile = new System.IO.FileStream(tmpFile, System.IO.FileMode.OpenOrCreate, System.IO.FileAccess.Write);
            ddfile.Write(tmpFileData, 0, tmpFileData.Length);
            ddfile.Close();
            // Content under 5 bytes is never copied over the target; it counts as empty, so the
            // caller tries the web.
            if (new System.IO.FileInfo(tmpFile).Length >= 5L)
            {
                FileSystemOperation.FileCopy(tmpFile, targetFile, true);
                FileSystemOperation.DeleteFile(tmpFile);
            }
            else
            {
                FileSystemOperation.DeleteFile(tmpFile);
                return -1;
            }
            // Success is logged with the server part of the connection string.
            FileSystemOperation.WriteLog(filedata, "ok:" + ipStrs, fCode);
            return 1;
        }

        /// <summary>
        /// Returns the fileBin column of the first row from the getFileContent procedure. It
        /// returns null for a class under 2 characters, a code under 3, no confirmed connection, no
        /// row, a null value or an exception, and each of these cases except the short code is
        /// logged.
        /// </summary>
        private static byte[] getDataFileByte(string fileCode, string areaclass)
        {
            if (areaclass.Trim().Length < 2)
            {
                FileSystemOperation.WriteLog(filedata, "get_datafile", fileCode + "_|" + areaclass + ipStrs);
                return null;
            }
            string fCode = fileCode.Trim();
            if ((fCode == null) || (fCode.Length < 3))
            {
                return null;
            }
            // A reconnect is tried only when the status lacks "success", isSerTeacher is false and
            // the status does not contain "nocon"; otherwise the stored status decides at once.
            if (Models.CommonData.connBackResult.IndexOf("success") < 0)
            {
                if (!Models.CommonData.isSerTeacher && (Models.CommonData.connBackResult.IndexOf("nocon") < 0))
                {
                    Models.CommonData.connBackResult = new SysParaManager().GetConSuccess(Models.CommonData.conStringJiaoData);
                    FileSystemOperation.WriteLog(filedata, "get_datafile", fCode + "_ recon" + ipStrs);    
                }
            }
            if (Models.CommonData.connBackResult.IndexOf("success") < 0)
            {
                FileSystemOperation.WriteLog(filedata, "get_datafile", fCode + "_nocon" + ipStrs);
                return null;
            }
            string proc = "getFileContent";
            MySql.Data.MySqlClient.MySqlDataReader objReader = null;
            try
            {
                MySql.Data.MySqlClient.MySqlParameter[] paras;
                MySql.Data.MySqlClient.MySqlParameter para0 = new MySql.Data.MySqlClient.MySqlParameter("@file_Name", fCode);
                MySql.Data.MySqlClient.MySqlParameter para1 = new MySql.Data.MySqlClient.MySqlParameter("@area_class", areaclass);
                paras = new MySql.Data.MySqlClient.MySqlParameter[] { para0, para1 };
                objReader = MySql_Helper.GetReaderByProcedure(Models.CommonData.conStringJiaoData, proc, paras);
                if (objReader == null)
                {
                    FileSystemOperation.WriteLog(filedata, "get_datafile", fCode + "_nul" + ipStrs);
                    return null;
                }
                // Only the first row is read; further rows are ignored.
                if (objReader.Read())
                {
                    object obj = objReader["fileBin"];
                    if ((obj != null ) && !(obj is DBNull ))
                    {
                        objReader.Close();
                        return (byte[])obj;
                    }
                }
                objReader.Close();
                FileSystemOperation.WriteLog(filedata, "get_datafile", fCode + "_" + ipStrs);
            }
            catch (Exception exp)
            {
                if (objReader != null) objReader.Close();
                FileSystemOperation.WriteLog(filedata, "get_datafile", fCode + exp.Message + ipStrs);
            }
            return null;
        }

        /// <summary>
        /// Writes one file's bytes and MD5 into datafile_&lt;class&gt;, or into sysfile for any
        /// class containing "sys", updating when a row with the same fileName exists and inserting
        /// otherwise. It returns the affected-row count from MySql_Helper.Update.
        /// </summary>
        private static int upDataFile(string fileCode, string areaClass, string md5, byte[] fileBin)
        {
            string fCode = fileCode.Trim();
            int returnResult = 0;
            string tblname = "datafile_" + areaClass;
            // Classes such as "system" and "sysdll" map to the shared sysfile table.
            if (areaClass.IndexOf("sys") >= 0)
                tblname = "sysfile";
            string sqlstr = "SELECT fileName FROM " + tblname
                + " WHERE fileName =@fileName";
            MySql.Data.MySqlClient.MySqlParameter[] selectParas = {
                                                   new MySql.Data.MySqlClient.MySqlParameter("@fileName",fCode)
                                               };
            MySql.Data.MySqlClient.MySqlDataReader objReader = MySql_Helper.GetReader(Models.CommonData.conStringJiaoData, sqlstr, selectParas);
            if (!objReader.Read())
            {
                sqlstr = "INSERT INTO " + tblname + "(fileName,fileBin,md5)"
                + " VALUES(@fileName,@fileBin,@md5)";
            }
            else
            {
                sqlstr = "UPDATE " + tblname + " SET fileBin=@fileBin,md5=@md5"
                + " WHERE fileName=@fileName";
            }
            MySql.Data.MySqlClient.MySqlParameter[] sqlParas = {
                                                   new MySql.Data.MySqlClient.MySqlParameter("@fileName",fCode),
                                                   new MySql.Data.MySqlClient.MySqlParameter("@fileBin",fileBin),
                                                   new MySql.Data.MySqlClient.MySqlParameter("@md5",md5)
                                               };
            // The lookup reader is closed before the write runs on the same connection string.
            objReader.Close();
            returnResult += MySql_Helper.Update(Models.CommonData.conStringJiaoData, sqlstr, sqlParas);
            return returnResult;
        }

        /// <summary>
        /// Builds the URL from the class length: 2 uses zxrddata/img/&lt;class&gt;, 3 uses
        /// zxrddata/zxrditdata/&lt;class&gt;, 4 uses zxrddata/zxrditdata/areadata/&lt;class&gt;,
        /// and any other length uses fileWebUrl plus the bare code with no ".rar". Example: code
        /// 123456 with class "ab" gives fileWebUrl + "zxrddata/img/ab/123456.rar". Codes under 6
        /// characters keep the default zxrditdata URL.
        /// </summary>
        private static int getFileFromWeb(string fileCode, string areaclass)
        {
            string fCode = fileCode.Trim();
            int returnResult = 0;
            string targetFile = ConfigFile.getFullFilePathByClassCode(fCode, areaclass);
            int itemInt = areaclass.Length;
            string fileUrl = Models.CommonData.fileWebUrl + "zxrddata/zxrditdata/" + fCode + ".rar";
            if (fCode.Length >= 6)
            {
                if (itemInt == 2)
                {
                    fileUrl = Models.CommonData.fileWebUrl + "zxrddata/img/" + areaclass + "/" + fCode + ".rar";
                }
                else if (itemInt == 3)
                {
                    fileUrl = Models.CommonData.fileWebUrl + "zxrddata/zxrditdata/" + areaclass + "/" + fCode + ".rar";
                }
                else if (itemInt == 4)
                {
                    fileUrl = Models.CommonData.fileWebUrl + "zxrddata/zxrditdata/areadata/" + areaclass + "/" + fCode + ".rar";
                }
                else
                {
                    fileUrl = Models.CommonData.fileWebUrl + fCode;
                }
            }
            // An existing target is never overwritten here; the method then returns 0.
            if (!System.IO.File.Exists(targetFile))
            {
                returnResult = downFileByWeb(fileUrl, targetFile);
            }
            return returnResult;
        }

        /// <summary>
        /// Returns 1 after the response is copied into filename, 0 when the web status lacks
        /// "success" or the download fails.
        /// </summary>
        public static int downFileByWeb(string URL, string filename)
        {
            // A status holding "NoData" is not retested, so every later call returns 0 without
            // contacting the server until webBackResult changes.
            if ((Models.CommonData.webBackResult.IndexOf("success") < 0) && (Models.CommonData.webBackResult.IndexOf("NoData") < 0))
            {
                Models.CommonData.webBackResult = getUrlResult();
            }
            if (Models.CommonData.webBackResult.IndexOf("success") < 0)
            {
                return 0;
            }
            try
            {
                System.Net.HttpWebRequest request = (System.Net.HttpWebRequest)System.Net.WebRequest.Create(URL);
                using System.Net.HttpWebResponse response = (System.Net.HttpWebResponse)request.GetResponse();
                using System.IO.Stream stream = response.GetResponseStream();
                using System.IO.Stream file = new System.IO.FileStream(filename, System.IO.FileMode.Create);
                byte[] buffer = new byte[1024];
                // Copies the response in 1024-byte chunks until Read returns 0.
                for (int size = stream.Read(buffer, 0, buffer.Length); size > 0; size = stream.Read(buffer, 0, buffer.Length))
                {
                    // Pumps the Windows message queue between chunks so the UI keeps responding
                    // during long downloads.
                    System.Windows.Forms.Application.DoEvents();
                    file.Write(buffer, 0, size);
                }
                file.Close();
                stream.Close();
                WriteLog(URL + filename);
            }
            catch (Exception exp)
            {
                WriteLog(URL + exp.Message);
                // A download broken off part way leaves no partial file, so the next call fetches
                // it again.
                FileSystemOperation.DeleteFile(filename);
                return 0;
            }
            return 1;
        }

        /// <summary>
        /// Fetches urltest.ini from fileWebUrl as GB2312 text and stores it as the shared web
        /// status checked by downFileByWeb.
        /// </summary>
        public static string getUrlResult()
        {
            string url = Models.CommonData.fileWebUrl + "urltest.ini";
            string backResult = FileSystemOperation.GetTxtFromUri(url, "GB2312");
            Models.CommonData.webBackResult = backResult;
            return backResult;
        }

        /// <summary>
        /// Appends a timestamped line to tmpweb\webdown1.ini; any failure, such as a missing
        /// folder, is swallowed.
        /// </summary>
        private static void WriteLog(string log)
        {
            try
            {
                System.IO.FileStream fs = new System.IO.FileStream(Application.StartupPath + "\\tmpweb\\webdown1.ini", System.IO.FileMode.Append);
                System.IO.StreamWriter m_streamWriter = new System.IO.StreamWriter(fs);
                m_streamWriter.WriteLine(System.DateTime.Now.ToString() + " " + log);
                m_streamWriter.Close();
                fs.Close();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Uploads each listed local file whose MD5 equals the list's but differs from the
        /// database's. It returns 1 plus the affected rows, or 0 on any exception, which stops the
        /// remaining entries.
        /// </summary>
        public int initDataFromXml(string qClass)
        {
            int returnResult = 1;
            string filename = "";
            string xpath = "Files/File";
            string md5fileName = ConfigFile.getMd5ListFile(qClass);
            string txt_code = "";
            string txt_md5 = "";
            string md5data = "";
            string md5dataQ = "";
            try
            {
                XmlNodeList nodeList = XMLHelper.GetXmlNodeListByXpath(md5fileName, xpath);
                foreach (XmlNode node in nodeList)
                {
                    txt_md5 = XMLHelper.GetSonStringByXpath(node, "fMd5");
                    txt_code = XMLHelper.GetSonStringByXpath(node, "fCode");
                    filename = ConfigFile.getFullFilePathByClassCode(txt_code, qClass);
                    md5data = FileSystemOperation.GetMD5FromFile(filename);
                    // Local files that differ from the list are left alone; only files already
                    // matching the list are pushed.
                    if (md5data == txt_md5)
                    {
                        md5dataQ = getDataFileMd5(txt_code, qClass);
                        // Example: list and local hash both X while the database holds Y or
                        // nothing, so the file bytes and X are written through upDataFile.
                        if (md5dataQ != txt_md5)
                        {
                            FileSystemOperation ffile = new FileSystemOperation();
                            byte[] fileBin = ffile.File2Bytes(filename);
                            returnResult += upDataFile(txt_code, qClass, txt_md5, fileBin);
                            FileSystemOperation.WriteLog(Application.StartupPath + "\\tmpdata\\xml2data.txt", txt_code, qClass);
                        }
                    }
                }
            }
            catch
            {
                returnResult = 0;
            }
            return returnResult;
        }
    }
}
