/*
 * Business layer over question classes: it sends storage lookups to BLL.TDAL.QuesClassService and
 * adds caching, filtering and program-path resolution. GetQClassList returns the shared
 * Models.CommonData.AllQClassList when that list has entries. Otherwise it loads the list and
 * fills in each entry's software name, without storing the result back into the shared list.
 * GetAppClassList keeps one class per leading letter. GetExeNameByQuesClassReg finds a class's
 * executable from the registry entries in its qRegKeyPath, or from desktop shortcuts when that
 * field is short, and falls back to the stored qExeName when the resolved file does not exist.
 */
using System;
using System.Collections.Generic;

namespace BLL
{
    public class QuesClassManager
    {
        public List<Models.QuesClass> GetQClassList()
        {
            // The cache counts as empty when it is null or has no entries, and only then is the
            // service consulted.
            if (Models.CommonData.AllQClassList == null || Models.CommonData.AllQClassList.Count < 1)
            {
                List<Models.QuesClass> retList = new BLL.TDAL.QuesClassService().getAllQuesClassXmlList();
                if (retList == null)
                {
                    return null;
                }
                else
                {
                    foreach (Models.QuesClass qc in retList)
                    {
                        // Each entry's software name is derived from its short exe name and
                        // registry key path, using a new service object per entry.
                        qc.qSoftName = new BLL.TDAL.QuesClassService().getSoftName(qc.qExeShortName, qc.qRegKeyPath);
                    }
                    // The loaded list is returned but not assigned to CommonData.AllQClassList, so
                    // every call made while the cache is empty loads the list again.
                    return retList;
                }
            }
            else
            {
                return Models.CommonData.AllQClassList;
            }
        }

        public static Models.QuesClass GetQuesClassInfoByClass(string qClass)
        {
            if (qClass == null)
                return null;
            return BLL.TDAL.QuesClassService.GetQuesClassInfoByClass(qClass);
        }

        public static Models.QuesClass GetQuesClassInfoByNumCode(string qNumCode)
        {
            if (qNumCode == null)
                return null;
            return BLL.TDAL.QuesClassService.GetQuesClassInfoByNumCode(qNumCode);
        }

        public List<Models.QuesClass> GetAppClassList()
        {
            List<Models.QuesClass> ret = new BLL.TDAL.QuesClassService().GetAppClassList();
            
            List<Models.QuesClass> ret1 = new List<Models.QuesClass>();
            // strLeft collects the first letters already kept as a comma-joined string; after
            // classes starting with A and B it holds ",A,B".
            string strLeft = ""; string strLeft1 = "";
            foreach (Models.QuesClass qc in ret)
            {
                strLeft1 = Common.StringOper.GetLeftStr(qc.qClass, 1);
                // A class is kept only if its first letter is not yet in strLeft and its qAnsExe
                // is not "8", so for each letter the first class in service order wins.
                if (strLeft.IndexOf(strLeft1) < 0 && qc.qAnsExe != "8")//datafile 程序不算
                {
                    ret1.Add(qc);
                    strLeft = strLeft + "," + strLeft1;
                }
            }
            return ret1;
        }

        public int SetAppPathFromXml(string qClass, string qExeName)
        {
            // A null class returns 0 without calling the service.
            if (qClass == null)
                return 0;
            return new BLL.TDAL.QuesClassService().SetAppPathFromXml(qClass, qExeName);
        }

        public static bool IsChoiceQues(string qClass)
        {
            return BLL.TDAL.QuesClassService.IsChoiceQues(qClass);
        }
        public static bool IsTypingQues(string qClass)
        {
            // Only the first character is tested, so a null or empty class code throws here rather
            // than returning false.
            if (qClass.Substring(0, 1) == "Z")
            {
                return true;
            }
            else
            { return false; }
        }

        public static string GetTitleByBigClass(string qBigClass)
        {
            // Only the first letter decides: "A" gives the choice-question title, "Z" the
            // typing-question title, and any other letter the operation-question title.
            if (qBigClass.Substring(0, 1) == "A")
            {
                return "选择题";
            }
            else if (qBigClass.Substring(0, 1) == "Z")
            {
                return "打字题";
            }
            else
            {
                return "操作题";
            }
        }

        /// <summary>
        /// QuesClass中查询程序路径
        /// </summary>
        /// <param name="qClass"></param>
        /// <returns></returns>
        public string GetExeNameByQuesClassReg(string qClass)
        {
            // A null or empty class returns "" before any lookup.
            if (qClass == null || qClass == "")
                return "";
            Models.QuesClass tmpQC = GetQuesClassInfoByClass(qClass);
            string strRegKeyPath = tmpQC.qRegKeyPath;
            string strRegpath = "";
            // A key path that is null or shorter than 10 characters after trimming is treated as
            // absent, and the desktop shortcuts are searched for the lower-cased short exe name
            // instead.
            if ((strRegKeyPath ?? "").Trim().Length < 10)
            {
                strRegpath = GetExeNameByQuesClassLnk(tmpQC.qExeShortName.ToLower());
            }
            else
            {
                //----------------------------------
                //root;[pathmemo[+path]]root;[pathmemo[+path]]
                //-----------------------------------
                string[] tmpRegPath = strRegKeyPath.Split('|');
                // Each '|'-separated entry is one registry location, optionally followed by '+'
                // and a subfolder suffix; for example "ROOT+bin" reads ROOT and appends "\bin" to
                // the value found.
                string tmpRegroot, tmpRegSuffix;
                for (int i = 0; i < tmpRegPath.Length; i++)
                {
                    // IndexOf must be greater than 0, so a '+' in the first position is not
                    // treated as a separator.
                    if (tmpRegPath[i].IndexOf("+") > 0)
                    {
                        tmpRegroot = Common.StringOper.GetLeftStr(tmpRegPath[i], "+");
                        tmpRegSuffix = "\\" + Common.StringOper.GetRightStr(tmpRegPath[i], "+");
                    }
                    else
                    {
                        tmpRegroot = tmpRegPath[i];
                        tmpRegSuffix = "";
                    }

                    // A result of "none", or one shorter than 2 characters, counts as not found.
                    string tmpRegStr = new Common.OpertionRegedit().GetRegistry(tmpRegroot).ToLower();
                    if (tmpRegStr != "none" && tmpRegStr.Length >= 2)
                    {
                        strRegpath = tmpRegStr + tmpRegSuffix;
                        // Moving i past the end stops the loop at the first entry that yields a
                        // value, so later entries are never read.
                        i = tmpRegPath.Length + 3;
                        
                    }
                    else
                    {
                        // Entries under HKEY_LOCAL_MACHINE\SOFTWARE, in any letter case, are retried
                        // under Wow6432Node, where 32-bit programs register on 64-bit Windows.
                        if (tmpRegroot.ToUpper().IndexOf("HKEY_LOCAL_MACHINE\\SOFTWARE\\") >= 0
                         && tmpRegroot.ToUpper().IndexOf("HKEY_LOCAL_MACHINE\\SOFTWARE\\WOW6432NODE\\") < 0)
                        {
                            // The pattern doubles each backslash so that the regex matches literal
                            // backslashes, and the replacement inserts Wow6432Node directly after
                            // SOFTWARE.
                            tmpRegroot = System.Text.RegularExpressions.Regex.Replace(tmpRegroot, "HKEY_LOCAL_MACHINE\\\\SOFTWARE\\\\", "HKEY_LOCAL_MACHINE\\SOFTWARE\\Wow6432Node\\", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                            tmpRegStr = new Common.OpertionRegedit().GetRegistry(tmpRegroot).ToLower();
                            if (tmpRegStr != "none" && tmpRegStr.Length >= 2)
                            {
                                strRegpath = tmpRegStr + tmpRegSuffix;
                                i = tmpRegPath.Length + 3;
                            }
                        }
                    }//else end
                       
                }

                // An empty result skips this post-processing, though the qExeName fallback below
                // still applies.
                if (strRegpath != "")
                {
                    // A value that contains the short exe name after its first character, or
                    // contains ".exe", is treated as a command line; any other value is treated as
                    // a folder, and the short name is appended to it.
                    if (strRegpath.ToLower().IndexOf(tmpQC.qExeShortName.ToLower()) > 0
                        || strRegpath.ToLower().IndexOf(".exe") > 0)
                    {
                        // Splitting on double quotes separates a quoted path from its arguments:
                        // "\"c:\app\x.exe\" /p" becomes "", "c:\app\x.exe" and " /p".
                        string[] tmpStrArr = strRegpath.ToLower().Split('"');
                        string strTmpExefrup = "";
                        for (int i = 0; i < tmpStrArr.Length; i++)
                        {
                            // The first piece containing the short name is chosen and ends the
                            // loop; otherwise the last piece ending in ".exe" is remembered as a
                            // backup.
                            if (tmpStrArr[i].IndexOf(tmpQC.qExeShortName.ToLower()) > 0)
                            {
                                //包含应用程序快捷方式的名称
                                strRegpath = tmpStrArr[i];
                                i = tmpStrArr.Length + 2;
                            }
                            else if (Common.StringOper.GetRightStr(tmpStrArr[i], 4) == ".exe")
                            {
                                strTmpExefrup = tmpStrArr[i];
                            }
                        }

                        // If the chosen piece is not an existing file, the backup .exe piece is
                        // used instead, which may be "".
                        if (!System.IO.File.Exists(strRegpath))
                            strRegpath = strTmpExefrup;
                    }
                    else
                    {
                        strRegpath = strRegpath + "\\" + tmpQC.qExeShortName;
                    }

                    // Collapses the doubled backslashes that the joins can produce.
                    strRegpath = strRegpath.Replace("\\\\", "\\");
                }

            }

            // The stored qExeName is used only when the resolved path does not exist and qExeName
            // itself does.
            if (!System.IO.File.Exists(strRegpath) && System.IO.File.Exists(tmpQC.qExeName))
            {
                strRegpath = tmpQC.qExeName;
            }
            

            return strRegpath;
        }

        /// <summary>
        /// Creates a WSH shortcut object for each .lnk file on the current user's desktop and
        /// returns the first target path that contains the short name, ignoring case; if none
        /// matches, it returns the lower-cased short name itself.
        /// </summary>
        private string GetExeNameByQuesClassLnk(string qExeShortName)
        {
            string strShortName = qExeShortName.ToLower();
            //获取桌面路径
            string strDeskPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Desktop);
            //得到所有快捷方式
            string[] strFiles = System.IO.Directory.GetFiles(strDeskPath, "*.lnk");
            if (null != strFiles && strFiles.Length != 0)
            {
                foreach (string str in strFiles)
                {
                    IWshRuntimeLibrary.WshShell wshShell = new IWshRuntimeLibrary.WshShellClass();
                    IWshRuntimeLibrary.IWshShortcut _IWshShortcut = (IWshRuntimeLibrary.IWshShortcut)wshShell.CreateShortcut(str);
                    if (_IWshShortcut.TargetPath.ToLower().IndexOf(strShortName) >= 0)
                        return _IWshShortcut.TargetPath;
                }
            }

            return strShortName;
        }


    }
}
