/*
 * Turns an exam definition into the ordered list of questions a candidate works through.
 * GetCurPaperNoDataList splits the exam's comma lists and walks the question numbers. It gives
 * each question a section and a position in it, and wraps each number into its class's range with
 * GetTrueqNoByqClass. getPaperComplete then loads choice or operation content, or substitutes the
 * placeholder from getDefaultCurPaper; for operation questions getFullMainFolder resolves the
 * working folder before the title placeholders are expanded. Class lookups read
 * CommonData.AllQClassList, and the run writes CommonData.curQuesId and CommonData.quesCount.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Models;
using Common;

namespace BLL.TDAL
{
    public class CurPaperService
    {
        /// <summary>
        /// Returns null for no exam. Entry i of the number, class and value lists describes
        /// question i, while eTypeList and eTypeNum describe sections in order. Split yields at
        /// least one entry even for an empty string, so the padding below always has an entry 0 to
        /// copy.
        /// </summary>
        public List<CurPaper> GetCurPaperNoDataList(Examination parExamination)
        {
            if (parExamination == null) return null;
            List<string> eQNolist = new List<string>(parExamination.eQNoList.Split(','));
            List<string> eClasslist = new List<string>(parExamination.eClassList.Split(','));
            List<string> eValuelist = new List<string>(parExamination.eValueList.Split(','));
            List<string> eTypelist = new List<string>(parExamination.eTypeList.Split(','));
            // A section without a count gets "", so it holds one question like a zero count.
            List<string> etypenum = StringOper.StrToList(parExamination.eTypeNum, eTypelist.Count);
            // A short class list is padded with its first entry, so "A,B" for four questions
            // becomes "A,B,A,A". The loop below runs over eQNolist, so the paper has one question
            // per number and extra class entries are not used.
            if (eClasslist.Count < eQNolist.Count)
            {
                for (int i = eClasslist.Count; i < eQNolist.Count; i++)
                {
                    eClasslist.Add(eClasslist[0]);
                }
            }
            if (eValuelist.Count < eQNolist.Count)
            {
                for (int i = eValuelist.Count; i < eQNolist.Count; i++)
                {
                    eValuelist.Add(eValuelist[0]);
                }
            }
            List<CurPaper> myPlist = new List<CurPaper>();
            QuesClass qClass = new QuesClass();
            // atBig is the 0-based section index and atHer the 1-based position inside that
            // section.
            int atBig = 0;
            int atHer = 1;
            for (int i = 0; i < eQNolist.Count; i++)
            {
                // relationExe in QuesClassService reads curQuesId to pick the paper entry it
                // updates; after the loop it holds the last index.
                CommonData.curQuesId = i; //得到当前题的位置
                // Questions beyond the section counts stay in the last section and restart at
                // position 1. Example: eTypeNum "1" with three questions: after question 0 atBig
                // becomes 1, is clamped back to 0 here, and questions 1 and 2 both get section 0
                // with qHerNo 1.
                if (atBig >= eTypelist.Count) atBig = eTypelist.Count - 1;

                QuesClass myClass = QuesClassService.GetQuesClassInfoByClass(eTypelist[atBig]);
                string atName = "操作题";
                if (myClass != null) atName = myClass.qCName;
                CurPaper tmpPaper = new CurPaper();
                tmpPaper.cNo = i;
                tmpPaper.atBigNo = atBig;
                tmpPaper.qBigClassName = atName;

                tmpPaper.qHerNo = atHer;
                tmpPaper.qNo = GetTrueqNoByqClass(eQNolist[i], eClasslist[i]);
                tmpPaper.qClass = eClasslist[i];
                tmpPaper.qScore = (float)StringOper.ObjectToNum(eValuelist[i]);
                tmpPaper.uScore = 0;
                tmpPaper.uAnswer = "";
                tmpPaper.uState = 0;
                tmpPaper.uErrInfo = "";
                tmpPaper.uSign = SignQuesService.IsSignByClassNo(tmpPaper.qClass,
                    tmpPaper.qNo.ToString());

                // getPaperComplete may hand back a placeholder; it keeps cNo, atBigNo, qHerNo, score
                // and sign set above.
                tmpPaper = getPaperComplete(tmpPaper);
                myPlist.Add(tmpPaper);
                // Example: eTypeNum "2,3" puts questions 0 and 1 in section 0 at positions 1 and
                // 2, then questions 2 to 4 in section 1 at positions 1 to 3.
                if (atHer >= StringOper.ObjectToInt(etypenum[atBig]))
                {
                    atBig++;
                    atHer = 1;
                }
                else
                {
                    atHer++;
                }
            }
            CommonData.quesCount = myPlist.Count;
            return myPlist;
        }
        /// <summary>
        /// Wraps a listed number into the class's range by remainder. Example with qNumber 20: 45
        /// becomes 5, 20 stays 20 because only numbers above the count wrap, and 40 becomes 0
        /// before the next step. A missing class or a count of 0 uses 1000 as the range.
        /// </summary>
        private static int GetTrueqNoByqClass(string strSourceNo, string qClass)
        {
            int sourceNo = StringOper.ObjectToInt(strSourceNo);
            QuesClass qclassInfo = QuesClassService.GetQuesClassInfoByClass(qClass);
            int resNo = sourceNo;
            int qnumber = StringOper.ObjectToInt(qclassInfo?.qNumber);
            if (qnumber == 0) qnumber = 1000;
            if (sourceNo > qnumber)
            {
                resNo = sourceNo % qnumber;
            }
            // An exact multiple maps to the last question of the class rather than 0; an input of 0
            // stays 0 and gives the placeholder question.
            if (resNo == 0 && sourceNo != 0) resNo = qnumber;
            return resNo;
        }
        /// <summary>
        /// A placeholder question used when the number is 0 or the operation question or its class
        /// cannot be found; it carries class "A", so it is handled as a choice question. It takes
        /// its place and score in the paper from iPaper.
        /// </summary>
        private CurPaper getDefaultCurPaper(CurPaper iPaper)
        {
            // Fields not set here, such as qNo, qFileList and the user answer fields, keep
            // whatever a new CurPaper holds.
            CurPaper tmpPaper = new CurPaper
            {
                cNo = iPaper.cNo,
                atBigNo = iPaper.atBigNo,
                qBigClassName = iPaper.qBigClassName,
                qHerNo = iPaper.qHerNo,
                uSign = iPaper.uSign,
                choiceA = "没有这个题目",
                choiceB = "没有这个题目",
                choiceC = "没有这个题目",
                choiceD = "没有这个题目",
                qTitle = "空白题目,请继续做下一题。这个题号是个占位符",
                qScore = iPaper.qScore,
                qCaption = "没有这个题目，请做下一题",
                qId = "0001",
                qStAnswer = "没有这个题目",
                qAnalysis = "没有这个题目",
                oFilePath = "",
                qInit = "",
                oAnsExe = "",
                oExeFile = "",
                oMainFileName = "",
                qClass = "A",
            };
            return tmpPaper;
        }
        /// <summary>
        /// Fills iPaper's content in place and returns it, or returns a new placeholder. A class
        /// whose first letter is A, B or C reads from the choice source with CommonData.userPath as
        /// its folder. Any other class needs both its operation record and its class record, or the
        /// placeholder is returned.
        /// </summary>
        private CurPaper getPaperComplete(CurPaper iPaper)
        {
            if (iPaper.qNo == 0)
            {
                return getDefaultCurPaper(iPaper);
            }
            if (QuesClassService.IsChoiceQues(iPaper.qClass))
            {
                QChoice tmpchoice = QuestionService.GetChoiceByQnoClassXml(iPaper.qClass,
                    iPaper.qNo);
                iPaper.qId = tmpchoice.qId;
                iPaper.choiceA = tmpchoice.choiceA;
                iPaper.choiceB = tmpchoice.choiceB;
                iPaper.choiceC = tmpchoice.choiceC;
                iPaper.choiceD = tmpchoice.choiceD;
                iPaper.qCaption = tmpchoice.qCaption;
                iPaper.qTitle = tmpchoice.qTitle;
                iPaper.qStAnswer = tmpchoice.qStAnswer;
                iPaper.qAnalysis = tmpchoice.qAnalysis;
                iPaper.oFilePath = CommonData.userPath;
                iPaper.qInit = tmpchoice.qInit;
                iPaper.qFileList = tmpchoice.qFileList;

            }
            else
            {
                QOperation tmpOpr = QuestionService.GetOprationInfoNoFile(iPaper.qClass,
                    iPaper.qNo);
                if (tmpOpr == null) return getDefaultCurPaper(iPaper);
                QuesClass tmpClass = QuesClassService.GetQuesClassInfoByClass(iPaper.qClass);
                if (tmpClass == null) return getDefaultCurPaper(iPaper);
                string qTitle;
                string oName;
                iPaper.qCaption = tmpOpr.qCaption;
                iPaper.qId = tmpOpr.qId;
                iPaper.qStAnswer = tmpOpr.qStAnswer;
                iPaper.qAnalysis = tmpOpr.qAnalysis;
                iPaper.qInit = tmpOpr.qInit;
                // Resolved before the title is built, because %kspath% below is replaced from
                // oFilePath; getFullMainFolder also reads the class record that was checked just
                // above.
                iPaper.oFilePath = getFullMainFolder(iPaper);
                iPaper.oExeFile = tmpClass.qExeName;
                iPaper.oAnsExe = tmpClass.qAnsExe;
                iPaper.qBack1 = tmpOpr.qBack1;
                oName = tmpOpr.oMainFileName;
                iPaper.oMainFileName = oName;
                // A main file name starting "EX@" names a program rather than a file: up to six
                // characters after the prefix, plus the contents of the zxappex.zip file in the
                // data folder, become the program, and the main file is set to "0".
                if (oName.Length >= 3)
                {
                    if (oName.Substring(0, 3) == "EX@")
                    {
                        string exeext = FileSystemOperation.ReadSingleFile(CommonData.dataPath + "zxappex.zip", "GB2312");
                        iPaper.oExeFile = StringOper.GetMidStr(oName, 3, 6) + exeext;
                        iPaper.oMainFileName = "0";
                    }
                }
                // Prefix and postfix are used only when they are at least three characters long. A
                // "[nopost]" or "[nopre]" marker anywhere in the title drops the matching part,
                // and both markers are removed from tmpOpr.qTitle itself.
                string tmpPre = tmpClass.qPrefix;
                string tmpPos = tmpClass.qPostfix;
                if (tmpClass.qPrefix.Length < 3) tmpPre = "";
                if (tmpClass.qPostfix.Length < 3) tmpPos = "";
                if (tmpOpr.qTitle.IndexOf("[nopost]") >= 0)
                {
                    tmpPos = "";
                }
                if (tmpOpr.qTitle.IndexOf("[nopre]") >= 0)
                {
                    tmpPre = "";
                }
                tmpOpr.qTitle = tmpOpr.qTitle.Replace("[nopost]", "").Replace("[nopre]", "");
                qTitle = tmpPre + tmpOpr.qTitle + tmpPos;
                // %kspath% and %userpath% are inserted without a trailing backslash. %ksfile% gets
                // the main file name, which is "0" for an EX@ program. %*% is replaced only when
                // userSet2Path has a value; otherwise it stays in the title.
                qTitle = qTitle.Replace("%kspath%", StringOper.DelRightChar(iPaper.oFilePath, '\\'));
                qTitle = qTitle.Replace("%userpath%",StringOper.DelRightChar( CommonData.userShowPath,'\\'));
                qTitle = qTitle.Replace("%ksfile%", iPaper.oMainFileName);
                string userPathOther = SysParaService.GetSysValue("userSet2Path");
                if (userPathOther != "")
                {
                    qTitle = qTitle.Replace("%*%", userPathOther);
                }
                iPaper.qTitle = qTitle;
                iPaper.qFileList = tmpOpr.qFileList;

            }
            return iPaper;
        }
        /// <summary>
        /// Builds the operation question's working folder from the class's qSubPath. Only the first
        /// token found, in the order [rand], [ksno], [examno], [quesno], [qno], [bigno], is
        /// replaced, so a second token stays literal. GetRightFixLength gives [examno] width 4 and
        /// the others width 2; [quesno] and [bigno] are 1-based.
        /// </summary>
        private string getFullMainFolder(CurPaper iPaper)
        {
            string basePath = CommonData.userShowPath + "\\";
            string oPath;
            string qSubPath = QuesClassService.GetQuesClassInfoByClass(iPaper.qClass).qSubPath.Trim();
            if (qSubPath.IndexOf("[rand]") >= 0)
            {
                // The single character after "[rand]" sets the length, with 4 used when it reads
                // as 0 or less. Text after the token is dropped, so "ks[rand]6" becomes "ks" plus
                // StrToNum(InitRandNum(6)), and the folder differs on each call.
                int randlen = StringOper.ObjectToInt(StringOper.GetLeftStr(StringOper.GetRightStr(qSubPath, "[rand]"), 1));
                if (randlen <= 0) randlen = 4;
                if (randlen > 10) randlen = 10;
                qSubPath = StringOper.GetLeftStr(qSubPath, "[rand]") + StringOper.StrToNum(StringOper.InitRandNum(randlen));
            }else if (qSubPath.IndexOf("[ksno]") >= 0)
            {
                qSubPath = qSubPath.Replace("[ksno]", CommonData.curUser.userNo);
            }else if (qSubPath.IndexOf("[examno]") >= 0)
            {
                qSubPath = qSubPath.Replace("[examno]", StringOper.GetRightFixLength(CommonData.curExamNo, 4));
            }else if (qSubPath.IndexOf("[quesno]") >= 0)
            {
                qSubPath = qSubPath.Replace("[quesno]", StringOper.GetRightFixLength(iPaper.cNo+1, 2));
            }else if (qSubPath.IndexOf("[qno]") >= 0)
            {
                qSubPath = qSubPath.Replace("[qno]", StringOper.GetRightFixLength(iPaper.qNo, 2));
            }else if (qSubPath.IndexOf("[bigno]") >= 0)
            {
                qSubPath = qSubPath.Replace("[bigno]", StringOper.GetRightFixLength(iPaper.atBigNo + 1, 2));
            }
            // Empty or "0" means the base folder itself; a leading "$" makes the rest an absolute
            // path without the base; anything else goes under the base.
            if (qSubPath == null || qSubPath == "0" || qSubPath.Length < 1)
            {
                oPath = basePath + "\\";
            }
            else if (qSubPath.Substring(0, 1) == "$")
            {
                oPath = qSubPath.Substring(1) + "\\";
            }
            else
            {
                oPath = basePath + qSubPath + "\\";
            }
            string userPathOther2 = SysParaService.GetSysValue("userSet2Path");
            if (userPathOther2 != "")
            {
                oPath = oPath.Replace("%*%", userPathOther2);
            }
            // Each pass turns pairs of backslashes into one, so two passes reduce up to four in a
            // row to one, including the doubled ending of the empty case above.
            oPath = oPath.Replace("\\\\", "\\");
            oPath = oPath.Replace("\\\\", "\\");
            string qnopath = SysParaManager.GetSysValue("qnopath");
            // With qnopath "1" each question gets its own folder suffixed with its 1-based paper
            // position, unless the path already contains that suffix. Example: cNo 2 turns
            // "D:\ks\" into "D:\ks_3\".
            if (qnopath == "1")
            {
                string qnoFolder = "_" + (iPaper.cNo + 1) + "\\";
                if (oPath.IndexOf(qnoFolder) < 0)
                {
                    oPath = StringOper.DelRightChar(oPath, '\\');
                    oPath = oPath + qnoFolder;
                }
            }
            return oPath;
        }

    }
}
