/*
 * Resolves the paths of the data, image and settings files the program reads, mostly by joining a
 * folder from getFullPathByClass with a fixed numeric file name. getFullPathByClass picks the
 * folder from the length of a class code and creates it, so every lookup that goes through it
 * leaves that folder on disk. Some getters check whether the file exists and, if it does not, ask
 * DataFileService.initFileFromDataOrWeb to produce it before returning the path. Others return the
 * path without any check. Most getters depend on CommonData.kmdm or CommonData.face being set
 * first.
 */
using Common;
using Models;
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
namespace BLL.TDAL
{
    public class ConfigFile
    {
        /// <summary>
        /// kmdm.txt
        /// </summary>
        /// <returns></returns>
        public string getKmFile()
        {
            return Application.StartupPath + "\\kmdm.txt";
        }
        /// <summary>
        /// 获取指定开放地区的文件清单单名
        /// </summary>
        /// <returns></returns>
        public static string getMd5ListFile(string areaclass)
        {
            // The file name is the same for every area class; only the folder changes with
            // areaclass.
            string folderpath = getFullPathByClass(areaclass);
            FileSystemOperation.CreateFolderIfNotExist(folderpath);
            return folderpath + "101000.rar";
        }
        public static string getParaXmlFile()
        {
            // With no kmdm there is no subject folder to resolve, so callers get an empty path and
            // no fetch is attempted.
            if (CommonData.kmdm == "") return "";
            string strFile = getFullPathByClass(CommonData.kmdm) + "289023.rar";
            if (!File.Exists(strFile))
            {
                // The path is returned after the fetch without a second existence check.
                DataFileService.initFileFromDataOrWeb("289023", CommonData.kmdm);
            }
            return strFile;
        }
        public static string getContactFile()
        {
            // A copy in the startup folder wins. Otherwise the file is copied, with overwrite,
            // from the system-class folder (StartupPath\system\ per getFullPathByClass). Only if
            // that copy leaves nothing is a fetch under the name "aboutus.ini" tried.
            string contactFile = Application.StartupPath + "\\aboutus.ini";
            if (!File.Exists(contactFile))
            {
                string contactFileZhong = getFullPathByClass("system") + "aboutus.ini";
                FileSystemOperation.FileCopy(contactFileZhong, contactFile, true);
                if (!File.Exists(contactFile)) DataFileService.initFileFromDataOrWeb("aboutus.ini", "system");
            }
            return contactFile;
        }
        public static string getParaUserFile()
        {
            // Unlike getParaXmlFile, this neither checks for the file nor guards against an empty
            // kmdm. An empty kmdm has length 0, falls to the last branch of getFullPathByClass,
            // and gives StartupPath\289024.rar.
            string strFile = getFullPathByClass(CommonData.kmdm) + "289024.rar";
            return strFile;
        }
        public string getExamXmlFile()
        {
            string strFile = getFullPathByClass(CommonData.kmdm) + "289037.rar";
            if (!File.Exists(strFile))
            {
                DataFileService.initFileFromDataOrWeb("289037", CommonData.kmdm);
            }
            return strFile;
        }
        public string getUnitInfoXmlFile()
        {
            string strFile = getFullPathByClass(CommonData.kmdm) + "289036.rar";
            if (!File.Exists(strFile)) 
            {
                DataFileService.initFileFromDataOrWeb("289036", CommonData.kmdm);
            }
            return strFile;
        }
        public string getQuesClassXmlFile()
        {
            string strFile = getFullPathByClass(CommonData.kmdm) + "289035.rar";
            if (!File.Exists(strFile))
            {
                DataFileService.initFileFromDataOrWeb("289035", CommonData.kmdm);
            }
            return strFile;
        }
        public string getQuesClassExeNameFile()
        {
            // Returned without an existence check or fetch, like the other getters below that lack
            // one.
            string strFile = getFullPathByClass(CommonData.kmdm) + "290035.rar";
            return strFile;
        }
        /// <summary>
        /// 获取题量配置文件
        /// </summary>
        /// <returns></returns>
        public string getQuesPrefaceFile()
        {
            string strFile = getFullPathByClass(CommonData.kmdm) + "291035.rar";
            return strFile;
        }
        public static string getCtrlFaceXmlFile()
        {
            // Keyed by CommonData.face instead of kmdm; the face code's folder follows the same
            // length rules in getFullPathByClass.
            string strFile = getFullPathByClass(CommonData.face) + "299947.rar";
            if (!File.Exists(strFile))
            {
                DataFileService.initFileFromDataOrWeb("299947", CommonData.face);
            }
            return strFile;
        }
        public string getThemeColorFile()
        {
            return Application.StartupPath + @"\zxrddata\img\themeclr.txt";
        }
        /// <summary>
        /// 获取指定科目的统一画面和操作控件
        /// </summary>
        /// <returns></returns>
        public static string getChoiceXmlFile(string qClass)
        {
            // The file name comes from the question class's qNumCode, so a qNumCode of "05" gives
            // 289105.rar. When CommonData.isSerTeacher is set, the file is fetched again even if
            // it already exists.
            QuesClass quesClass = QuesClassService.GetQuesClassInfoByClass(qClass);
            string strFile = getFullPathByClass(qClass) + "2891" + quesClass.qNumCode + ".rar";
            if (!File.Exists(strFile)|| CommonData.isSerTeacher)
            {
                DataFileService.initFileFromDataOrWeb("2891" + quesClass.qNumCode, qClass);
            }
            return strFile;
        }
        public static string getOperaXmlFile(string qClass, int qNo)
        {
            QuesClass quesClass = QuesClassService.GetQuesClassInfoByClass(qClass);
            // qNo is formatted by StringOper.GetRightFixLength at width 2 and appended to
            // qNumCode, then "01" is added. The fetch key is that same name without ".rar".
            string filename = quesClass.qNumCode + StringOper.GetRightFixLength(qNo, 2);
            string strFile = getFullPathByClass(qClass) + filename + "01.rar";
            if (!File.Exists(strFile)|| CommonData.isSerTeacher)
            {
                DataFileService.initFileFromDataOrWeb(filename + "01", qClass);
            }
            return strFile;
        }

        public bool isJiaoAppPath()
        {
            // Lower-casing makes the match case-insensitive; only a match after the first
            // character counts.
            string appPath = Application.StartupPath.ToLower();
            return appPath.IndexOf("_teacher") > 0;
        }
        public string getSetupFirstFile()
        {
            return Application.StartupPath + "\\288899.rar";
        }
        public string getUserInfoFile()
        {
            return Application.StartupPath + "\\266772.rar";
        }
        public static string getErrLogFile()
        {
            // Teacher-side runs and other runs write to separate log files in the startup folder.
            if (CommonData.isSerTeacher)
            {
                return Application.StartupPath + "\\errlocallog.txt";
            }
            else
            {
                return Application.StartupPath + "\\errlog.txt";
            }
        }
        public string getFileVer(string type)
        {
            string strFile = Application.StartupPath + @"\softver.ini";
            // softver.ini is read as GB2312 text, one value per line. Lines one to five hold the
            // values for ver, mod, bll, exe and tea, in that order.
            List<string> verList = FileSystemOperation.ReadMultiFileToList(strFile, "GB2312");
            // With fewer than five lines, every type gets an empty string. An unrecognised type
            // falls back to the first line.
            if (verList.Count < 5) return "";
            switch (type)
            {
                case "ver":
                    return verList[0];
                case "mod":
                    return verList[1];
                case "bll":
                    return verList[2];
                case "exe":
                    return verList[3];
                case "tea":
                    return verList[4];
                default:
                    return verList[0];
            }
        }

        public string getUserSetFile(string fileName)
        {
            string strFile = Application.StartupPath + @"\"+fileName;
            return strFile;
        }
        public  string getQNoBackImg(int dati)
        {
            // Only a dati of exactly 1 selects 670020.rar; any other value, including 0 or a
            // negative, selects 670010.rar.
            if (dati == 1)
            {
                return getFullPathByClass(CommonData.face) + "670020.rar";
            }
            else
            {
                return getFullPathByClass(CommonData.face) + "670010.rar";
            }
        }
        public string getBtnQNoImg(int qBigNo)
        {
            // The number is appended without padding: qBigNo 3 gives 620003.rar and qBigNo 12
            // gives 6200012.rar. A missing image falls back to img\000000.jpg under dataPath.
            string picFile = getFullPathByClass(CommonData.face) + "\\62000" + qBigNo + ".rar";
            if (!File.Exists(picFile))
            {
                picFile = CommonData.dataPath+"img\\000000.jpg";
            }
            return picFile;
        }
        public string getExamToolFile()
        {
            string strFile = getFullPathByClass(CommonData.kmdm) + "289039.rar";
            return strFile;
        }
        public string getExamDaGangNameFile()
        {
            string strFile = getFullPathByClass(CommonData.kmdm) + "289040.rar";
            return strFile;
        }
        public string getExamDaGangContFile()
        {
            string strFile = getFullPathByClass(CommonData.kmdm) + "289041.rar";
            return strFile;
        }

        public  static string getFullFilePathByClassCode(string fileCode, string areaclass)
        {
            string tmpPath = getFullPathByClass(areaclass);
            string strFile = tmpPath + fileCode + ".rar";
            // Files in these two classes keep the code as their whole name, with no .rar suffix.
            // Both codes have six characters, so they resolve to folders directly under the
            // startup path.
            if (areaclass == "system" || areaclass== "sysdll")
            {
                strFile = tmpPath + fileCode;
            }
            return strFile;
        }

        public static string getFullPathByClass(string areaclass)
        {                  
            // The folder is chosen by code length alone. "ab" gives dataPath\img\ab\, "abc" gives
            // dataPath\zxrditdata\abc\, and a four-character code goes under zxrditdata\areadata\.
            // "system" gives StartupPath\system\, and any other length, including an empty code,
            // gives the startup folder itself.
            int areaLen = areaclass.Length;
            string tmpPath = CommonData.dataPath + @"zxrditdata\";
            if (areaLen == 2)
            {
                tmpPath = CommonData.dataPath + @"img\" + areaclass + @"\";
            }
            else if (areaLen == 3)
            {
                tmpPath = CommonData.dataPath + @"zxrditdata\" + areaclass + @"\";
            }
            else if (areaLen == 4)//"08hb"
            {
                tmpPath = CommonData.dataPath + @"zxrditdata\areadata\" + areaclass + @"\";
            }
            else if (areaLen == 6)
            {
                tmpPath = Application.StartupPath + @"\" + areaclass + @"\";
            }
            else
            {
                tmpPath = Application.StartupPath + "\\";
            }
            // Because the folder is created here, every caller leaves that folder on disk, even
            // one that only builds a path.
            FileSystemOperation.CreateFolderIfNotExist(tmpPath);
            return tmpPath;
        }
    }
}
