/*
 * Manages the question class records; each class code carries a display name, the program used to
 * answer it, a question count, score, time, folder rule and title prefix and postfix.
 * getAllQuesClassXmlList reads them from the class XML file and takes each program path from a
 * stored override when one exists. The static lookups then search CommonData.AllQClassList.
 * SetAppPathFromXml records a newly chosen program path in two files, points the class's file
 * extensions at it in the registry, and updates the current paper entry chosen by
 * CommonData.curQuesId.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Common;
using Models;

namespace BLL.TDAL
{
    public class QuesClassService
    {
        /// <summary>
        /// Read errors are swallowed, so a partial or empty list is returned.
        /// </summary>
        public List<QuesClass> getAllQuesClassXmlList()
        {
            string xpath = "QuesClasss/QuesClass";
            string fileName = new ConfigFile().getQuesClassXmlFile();
            List<QuesClass> qList = new List<QuesClass>();
            try
            {
                XmlNodeList nds = XMLHelper.GetXmlNodeListByXpath(fileName, xpath);
                foreach (XmlNode nd in nds)
                {
                    
                    qList.Add(new QuesClass()
                    {
                        qId = StringOper.ObjectToInt(XMLHelper.GetSonStringByXpath(nd, "qId")),
                        qClass = XMLHelper.GetSonStringByXpath(nd, "qClass"),
                        qCName = XMLHelper.GetSonStringByXpath(nd, "qCName"),
                        qAnsExe = XMLHelper.GetSonStringByXpath(nd, "qAnsExe"),
                        qExeShortName = XMLHelper.GetSonStringByXpath(nd, "qExeShortName"),
                        qExeName = GetQExeName(XMLHelper.GetSonStringByXpath(nd, "qClass"),XMLHelper.GetSonStringByXpath(nd, "qExeName")),
                        qRegKeyPath = XMLHelper.GetSonStringByXpath(nd, "qRegKeyPath"),
                        qExtension = XMLHelper.GetSonStringByXpath(nd, "qExtension"),
                        qPingMethod = XMLHelper.GetSonStringByXpath(nd, "qPingMethod"),
                        qScore = (float)StringOper.ObjectToNum(XMLHelper.GetSonStringByXpath(nd, "qScore")),
                        qNumber = StringOper.ObjectToInt(XMLHelper.GetSonStringByXpath(nd, "qNumber")),
                        qTime =  StringOper.ObjectToInt(XMLHelper.GetSonStringByXpath(nd, "qTime")),
                        qSubPath = XMLHelper.GetSonStringByXpath(nd, "qSubPath"),
                        qPrefix = XMLHelper.GetSonStringByXpath(nd, "qPrefix"),
                        qPostfix = XMLHelper.GetSonStringByXpath(nd, "qPostfix"),
                        qNumCode =  XMLHelper.GetSonStringByXpath(nd, "qNumCode"),
                        qDemo = XMLHelper.GetSonStringByXpath(nd, "qDemo")
                    });
                }
            }
            catch
            {

            }
            // For the "com2x" subject setting, an extra class M03 is appended with a fixed program
            // path under Program Files, using the " (x86)" folder when it exists.
            if (CommonData.curSubject != null && (CommonData.curSubject.verOff == "com2x"))
            {
                string pf = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles);
                pf = StringOper.DelRightChar(pf, '\\');
                if (System.IO.Directory.Exists(pf+" (x86)"))
                {
                    pf = pf + " (x86)";
                }
                QuesClass q1 = new QuesClass()
               {
                   qId = 10003,
                   qClass = "M03",
                   qCName = "Off兼容包",
                   qAnsExe = "3",
                   qExeShortName = "Moc.exe",
                   qExeName = pf + @"\Microsoft Office\Office12\Moc.exe"
               };
                qList.Add(q1);
            }
            return qList;
        }
        /// <summary>
        /// Searches in three passes: exact code (only the argument is trimmed), then the first two
        /// characters, then the first character, returning the first match in list order. Example
        /// with classes A01, A12, B01: "A12" gets A12, "A05" gets A01, "A9" also gets A01, and
        /// "C01" gets null.
        /// </summary>
        public static QuesClass GetQuesClassInfoByClass(string qClass)
        {
            if (CommonData.AllQClassList == null) return null;
            foreach (QuesClass myClass in CommonData.AllQClassList)
            {
                if (myClass.qClass == qClass.Trim()) return myClass;
            }
            foreach (QuesClass myClass in CommonData.AllQClassList)
            {
                if (StringOper.GetLeftStr(myClass.qClass, 2) == StringOper.GetLeftStr(qClass,2)) return myClass;
            }
            foreach (QuesClass myClass in CommonData.AllQClassList)
            {
                if (StringOper.GetLeftStr(myClass.qClass, 1) == StringOper.GetLeftStr(qClass, 1)) return myClass;
            }
            return null;
        }
        public static QuesClass GetQuesClassInfoByNumCode(string qNumCode)
        {
            if (CommonData.AllQClassList == null) return null;
            foreach (QuesClass myClass in CommonData.AllQClassList)
            {
                if (myClass.qNumCode == qNumCode.Trim()) return myClass;
            }
            return null;
        }
        public List<QuesClass> GetAppClassList()
        {
            if (CommonData.AllQClassList == null) return null;
            List<QuesClass> qList = new List<QuesClass>();
            foreach (QuesClass myClass in CommonData.AllQClassList)
            {
                // Keeps classes whose short program name is longer than three characters and does
                // not contain "null" in any letter case.
                if (myClass.qExeShortName.Length > 3 && myClass.qExeShortName.ToUpper().IndexOf("NULL")<0) qList.Add(myClass);
            }
            return qList;
        }
        /// <summary>
        /// Returns 0 without changes when the program file does not exist, else 1. The path is
        /// written to a per-class text file in the startup folder and to the class program name
        /// file, which GetQExeName reads when the class list is loaded.
        /// </summary>
        public int SetAppPathFromXml(string qClass, string qExeName)
        {
            if (!System.IO.File.Exists(qExeName)) return 0;
            string filepath = System.Windows.Forms.Application.StartupPath +"\\"+ qClass + "exepath.txt";
            FileSystemOperation.WriteFile(filepath,qExeName,"GB2312");
            relationExe(qClass, qExeName);
            
            string classExeNameFile = new ConfigFile().getQuesClassExeNameFile();
            FileSystemOperation.SetValueToSimDataFile(classExeNameFile,qClass,qExeName);
            return 1;
        }
        public List<string> GetQClassList()
        {
            string fileName = new ConfigFile().getQuesClassXmlFile();
            string xpath = "QuesClasss/QuesClass";
            List<string> qList = new List<string>();
            try
            {
                XmlNodeList nds = XMLHelper.GetXmlNodeListByXpath(fileName, xpath);
                foreach (XmlNode nd in nds)
                {
                    string qClass = XMLHelper.GetSonStringByXpath(nd, "qClass");
                    // Codes shorter than three characters are skipped.
                    if (qClass.Length < 3) continue;
                    qList.Add(qClass);
                }
            }
            catch
            {

            }
            return qList;
        }
        public static bool IsChoiceQues(string qClass)
        {
            // Two spaces are appended so an empty or blank code yields a space instead of
            // throwing. Only an uppercase first letter A, B or C counts, so "B12" is true and
            // "b12" is false.
            string qs = (qClass.Trim()+"  ").Substring(0, 1);
            if (qs=="A" || qs=="B" || qs=="C")
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// Looks up the file type name for the extension under HKEY_CLASSES_ROOT, then sets that
        /// type's open command to run the program with the file as "%1". The trailing comma in the
        /// key string is part of what OpertionRegedit is passed. An extension with no file type is
        /// left as it is.
        /// </summary>
        private void SetAppOpenByExtension(string qExtension, string qExeName)
        {
            string tmp = "HKEY_CLASSES_ROOT\\." + qExtension + ",";
            string itemVal = new OpertionRegedit().GetRegistry(tmp);
            if (itemVal == "none" || itemVal == "") return;
            tmp = "HKEY_CLASSES_ROOT\\" + itemVal + "\\shell\\Open\\command,";
            itemVal = "\"" + qExeName + "\" \"%1\"";
            new OpertionRegedit().SetRegistry(tmp, itemVal);
        }
        private void relationExe(string qClass, string qExeName)
        {
            try
            {
                // The class lookup comes first, so a class that cannot be found ends the method in
                // the catch before the paper entry or registry is touched; a later registry
                // failure still leaves the paper entry updated.
                string qExtension = GetQuesClassInfoByClass(qClass).qExtension;
                if(CommonData.curPaperList!=null && CommonData.curPaperList.Count>CommonData.curQuesId)
                {
                    CommonData.curPaperList[CommonData.curQuesId].oExeFile = qExeName;
                }
                if (qExtension != null)
                {
                    // qExtension may hold several comma-separated extensions, and each one is
                    // associated separately.
                    List<string> exeStrs = StringOper.StrToList(qExtension, 0, ',');
                    foreach (string tmp in exeStrs)
                    {
                        SetAppOpenByExtension(tmp, qExeName);
                    }
                }

            }
            catch
            {

            }
        }
        /// <summary>
        /// Lowercases the short name and removes ".exe" wherever it appears, then maps the listed
        /// names to a suite label. For the three office executables the version label comes from
        /// the registry path: later checks win, and a match at index 0 is ignored because the test
        /// is &gt; 0. Unmatched names come back lowercased without ".exe".
        /// </summary>
        public string getSoftName(string qExeShortName,string qRegKeyPath)
        {
            string softName = qExeShortName.ToLower();
            softName = softName.Replace(".exe", "");
            if (softName == "idle" || softName == "idle.bat" || softName == "idle.pyw") softName = "Python";
            if ( softName == "wps" || softName == "et" || softName == "wpp")
            {
                softName = "WPS";
            }
            if (softName == "winword" || softName == "excel" || softName == "powerpnt")
            {
                softName = "MS Office";
                if (qRegKeyPath.IndexOf("11.0")>0)
                {
                    softName = "MS Office 2003";
                }
                if (qRegKeyPath.IndexOf("12.0") > 0)
                {
                    softName = "MS Office 2007";
                }
                if (qRegKeyPath.IndexOf("14.0") > 0)
                {
                    softName = "MS Office 2010";
                }
                if (qRegKeyPath.IndexOf("15.0") > 0)
                {
                    softName = "MS Office 2013";
                }
                if (qRegKeyPath.IndexOf("16.0") > 0)
                {
                    softName = "MS Office 2016";
                }
            }
            return softName;
        }
        /// <summary>
        /// Resolution order: for a teacher, the exePath_ value for the class from the data store;
        /// then the class program name file; then the XML value. An empty string at each step falls
        /// through to the next.
        /// </summary>
        private string GetQExeName(string qclass,string defalutExeName)
        {
            string classExeNameFile = new ConfigFile().getQuesClassExeNameFile();
            string qs = "";
            if (CommonData.isSerTeacher)
            {
                qs = SysParaDataService.GetSysValueFromData("exePath_"+qclass);
                if (qs != "") return qs;
            }
            qs = FileSystemOperation.GetValueFromSimDataFile(classExeNameFile,qclass);
            if (qs == "") qs = defalutExeName;
            return qs;
        }
    }
}
