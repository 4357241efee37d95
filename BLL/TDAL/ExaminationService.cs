/*
 * Produces Examination records, the comma-list exam definitions that the paper builder consumes.
 * GetExamListFromXml loads the fixed exams from the exam XML file. GetExamByNo dispatches by
 * number: 400 builds a random paper, 300 a teacher paper, and 500 a paper of saved questions taken
 * from CommonData.tmpString. Any other number either builds a paper from the self-set parameters
 * or returns the loaded exam at that list position. The papers built from saved questions or
 * parameters put all questions in one section typed "R".
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Models;
using System.Xml;
using Common;


namespace BLL.TDAL
{
    public class ExaminationService
    {
        /// <summary>
        /// Any read or parse error is swallowed, so the caller gets the exams read up to that
        /// point, possibly none.
        /// </summary>
        public List<Examination> GetExamListFromXml()
        {
            string fileName = new ConfigFile().getExamXmlFile();
            string xpath = "Examinations/Examination";
            List<Examination> eList = new List<Examination>();
            try
            {


                XmlNodeList nds = XMLHelper.GetXmlNodeListByXpath(fileName, xpath);
                foreach (XmlNode nd in nds)
                {
                    int sNo = StringOper.ObjectToInt(XMLHelper.GetSonStringByXpath(nd, "eNo"));

                    eList.Add(new Examination()
                    {
                        eNo = sNo,
                        eName = XMLHelper.GetSonStringByXpath(nd, "eName"),
                        eNum = StringOper.ObjectToInt(XMLHelper.GetSonStringByXpath(nd, "eNum")),
                        eQNoList = XMLHelper.GetSonStringByXpath(nd, "eQNoList"),
                        eClassList = XMLHelper.GetSonStringByXpath(nd, "eClassList"),
                        eValueList = XMLHelper.GetSonStringByXpath(nd, "eValueList"),
                        eTime = StringOper.ObjectToInt(XMLHelper.GetSonStringByXpath(nd, "eTime")),
                        eTypeList = XMLHelper.GetSonStringByXpath(nd, "eTypeList"),
                        eTypeNum = XMLHelper.GetSonStringByXpath(nd, "eTypeNum")
                    });
                }
            }
            catch
            {

            }
            return eList;
        }
        /// <summary>
        /// In the fixed-list case eNo is used as a position in CommonData.AllExamList, not matched
        /// against each exam's eNo field; a missing list or a position past the end gives null.
        /// </summary>
        public Examination GetExamByNo(int eNo)
        {
            if (eNo == 400) //直接出随机模式试卷
            {
                return GetExamDataBySelf(400); 
            }
            else if (eNo == 300) //产生教师试卷
            {
                return new ExamDataService().GetExamByJiaoShi();
            }
            else if (eNo == 500) //产生收藏题试卷
            {
                // The class list is the text GetMidStr finds between "{" and "}", and the number
                // list the text between "[" and "]".
                string qclasss = StringOper.GetMidStr(CommonData.tmpString, "{", "}");
                string qnos = StringOper.GetMidStr(CommonData.tmpString, "[", "]");
                return GetExamDataByClassNo(qclasss, qnos);
            }
            else
            {
                string uself = SysParaService.GetSysValue("uSelf");
                if (uself=="1")
                {
                    return GetExamDataBySelf(eNo); 
                }
                else
                {
                    if (CommonData.AllExamList == null) return null;
                    if (eNo >= CommonData.AllExamList.Count) return null;
                    return CommonData.AllExamList[eNo];
                }
            }
        }
        //通过章节得到试卷
        public Examination GetExamByUnitDetail(UnitDetail uDetail)
        {
            // Builds a one-section exam from a chapter. The question count is the number of commas
            // in uQNoList plus one, so "3,8,12" gives 3. Class, score and time are single values
            // from the chapter's class; the paper builder pads the class and score lists out to
            // every question.
            Examination exp = new Examination();
            exp.eNo = uDetail.uDNo;
            exp.eName = uDetail.uName;
            exp.eNum = StringOper.AppearTimes(uDetail.uQNoList,',')+1;
            exp.eQNoList = uDetail.uQNoList;
            exp.eClassList = uDetail.uClass;
            QuesClass myClass = QuesClassService.GetQuesClassInfoByClass(uDetail.uClass);
            exp.eValueList = myClass.qScore.ToString();
            exp.eTime = myClass.qTime;
            exp.eTypeList = myClass.qClass;
            exp.eTypeNum = exp.eNum.ToString();
            return exp;
        }
        private Examination GetExamDataByClassNo(string qclasss, string qnos)
        {
            int numall = StringOper.AppearTimes(qclasss,',') + 1;
            Examination exp = new Examination();
            exp.eNo = 500;
            exp.eName = "收藏题练习";
            exp.eNum = numall;
            exp.eQNoList =qnos;
            exp.eClassList = qclasss;
            List<string> qclasslist = StringOper.StrToList(qclasss, 0, ',');
            StringBuilder valuleistStr = new StringBuilder();
            // Each class adds its own class score, so the value list lines up with the class list
            // by position; the trailing comma is cut afterwards.
            foreach (string eClass in qclasslist)
            {
                valuleistStr.Append(QuesClassService.GetQuesClassInfoByClass(eClass).qScore);
                valuleistStr.Append(",");
            }

            exp.eValueList = StringOper.DelRightChar(valuleistStr.ToString(),',');
            // 3600 is on the same scale as the uTime * 60 used for self-set papers.
            exp.eTime = 3600;
            exp.eTypeList = "R";
            exp.eTypeNum = numall.ToString();
            exp.eLastTime = "";
            exp.eGoodScore = 0;
            exp.eLastScore = 0;
            exp.eDoTimes = 0;
            return exp; 
        }
        /// <summary>
        /// Builds a paper from the uClassList, uTypeNum and uValueList parameters, read from the
        /// exam data instead when the current user is a teacher. Entry i of the count and score
        /// lists belongs to class i, so both need at least as many entries as the class list.
        /// </summary>
        private Examination GetExamDataBySelf(int examNo)
        {
            List<string> ClassList = StringOper.StrToList(SysParaService.GetSysValue("uClassList"), 0, ',');
            List<string> TypeNum = StringOper.StrToList(SysParaService.GetSysValue("uTypeNum"), 0, ',');
            List<string> ValueList = StringOper.StrToList(SysParaService.GetSysValue("uValueList"),0,',');
            int uTime = StringOper.ObjectToInt(SysParaService.GetSysValue("uTime"));
            if (CommonData.isSerTeacher) //当前是老师
            {
                ClassList = StringOper.StrToList(SysParaDataService.GetExamParaFromData("uClassList"), 0, ',');
                TypeNum = StringOper.StrToList(SysParaDataService.GetExamParaFromData("uTypeNum"), 0, ',');
                ValueList = StringOper.StrToList(SysParaDataService.GetExamParaFromData("uValueList"), 0, ',');
                uTime = StringOper.ObjectToInt (SysParaDataService.GetExamParaFromData("uTime"));
            }
            int numall = 0;
            string qnoliststr = "";
            string qclassliststr = "";
            string qvalueliststr = "";
            int randnum = 0;
            // The seeded generator is only used for exam 400, where the seed is replaced by the
            // current ticks mod 24377; other exam numbers pick questions deterministically.
            int userno = StringOper.ObjectToInt(CommonData.curUser.userNo);
            if (examNo == 400)
            {
                long ticks = DateTime.Now.Ticks;
                userno = (int) (ticks % 24377L);
            }
            Random rnd = new Random(userno);
            for (int i = 0; i < ClassList.Count; i++)
            {
                string qclass = ClassList[i];
                int qclassnum = QuesClassService.GetQuesClassInfoByClass(qclass).qNumber;
                int needTypeNum = StringOper.ObjectToInt(TypeNum[i]);
                numall += needTypeNum;
                if (QuesClassService.IsChoiceQues(qclass))
                {
                    randnum += needTypeNum;
                }

                for (int j = 0; j < needTypeNum; j++)
                {
                    // Picks needTypeNum questions evenly spaced across the class, shifted by the
                    // exam number. Example: exam 3, a class of 20, 4 needed: step 5 gives 4, 9,
                    // 14, 19. When more are needed than the class holds, the step is 0 and every
                    // pick is the same question. A count of 0 skips the loop.
                    int sqno = (examNo + j * (qclassnum / needTypeNum)) % qclassnum + 1;
                    if (examNo == 400)
                    {
                        // Random picks fall in 1..qclassnum and may repeat within a class.
                        sqno = rnd.Next(99 , 29939) %qclassnum + 1;
                    }
                    qnoliststr = qnoliststr + sqno + ",";
                    qclassliststr = qclassliststr + qclass + ",";
                    qvalueliststr = qvalueliststr + ValueList[i] + ",";
                }
            }
            Examination exp = new Examination();
            exp.eNo = examNo;
            if (examNo == 400)
            {
                exp.eName = "随机考试";
            }
            exp.eNum = numall;
            exp.eQNoList = StringOper.DelRightChar(qnoliststr, ',');
            exp.eClassList = StringOper.DelRightChar(qclassliststr, ',');
            exp.eValueList = StringOper.DelRightChar(qvalueliststr, ',');
            // uTime is scaled by 60, so 45 becomes 2700. eName is set only for the random paper.
            exp.eTime = uTime * 60;
            exp.eTypeList = "R";
            exp.eTypeNum = numall.ToString();
            exp.eLastTime = "";
            exp.eGoodScore = 0;
            exp.eLastScore = 0;
            exp.eDoTimes = 0;
            return exp;
        }
    }
}
