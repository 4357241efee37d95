/*
 * Reads and writes rows of the examination table through MySql_Helper using
 * CommonData.conStringJiaoData. eFixed marks row state: 1 rows are hidden from the full list and
 * from bulk delete, 2 marks the current exams, and 0 covers the rest. Question lists are stored as
 * groups, and getQNoListByMutiList draws one question per group at random, with initOneList
 * expanding ranges. getExamListByReader turns reader rows into Examination objects and returns
 * null when there are none, which callers check before indexing.
 */
using Common;
using MySql.Data.MySqlClient;
using Models;
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
namespace BLL.TDAL
{
    public class ExamDataService
    {
        /// <summary>
        /// 添加考试试卷
        /// </summary>
        /// <param name="objExam"></param>
        /// <param name="modi">0,add;1,modi</param>
        /// <returns></returns>
        public int AddModiJiaoExam(Examination objExam, int modi = 0)
        {
            string sqlstr = "";
            if (modi == 0)
            {
                // The new eNo is MAX(eId) plus 10000; for example a largest eId of 25 gives eNo
                // 10025.
                sqlstr = "SELECT MAX(eId) FROM examination";
                object o = MySql_Helper.GetSingleResult(CommonData.conStringJiaoData, sqlstr);
                int itemInt = StringOper.ObjectToInt(o) + 10000;
                sqlstr = "INSERT INTO examination(eName,eNum,eQNoList,eClassList,eValueList,eTime,eTypeList,eTypeNum,eFixed,eNo) ";
                // New exams start with eFixed 0, neither protected nor current.
                sqlstr += "VALUES(@eName,@eNum,@eQNoList,@eClassList,@eValueList,@eTime,@eTypeList,@eTypeNum,0," + itemInt + ")";
            }
            else
            {
                // The update matches on eNo; on insert the @eNo parameter is passed but not
                // referenced.
                sqlstr = "UPDATE examination SET eName=@eName,eNum=@eNum,eQNoList=@eQNoList,eClassList=@eClassList,";
                sqlstr += "eValueList=@eValueList,eTime=@eTime,eTypeList=@eTypeList,eTypeNum=@eTypeNum WHERE eNo=@eNo";
            }
            MySqlParameter[] sqlParas = {
                                             new MySqlParameter("@eNo", objExam.eNo),
				                             new MySqlParameter("@eName", objExam.eName),
				                             new MySqlParameter("@eNum", objExam.eNum),
				                             new MySqlParameter("@eQNoList", objExam.eQNoList),
				                             new MySqlParameter("@eClassList", objExam.eClassList),
				                             new MySqlParameter("@eValueList", objExam.eValueList),
				                             new MySqlParameter("@eTime", objExam.eTime),
				                             new MySqlParameter("@eTypeList", objExam.eTypeList),
				                             new MySqlParameter("@eTypeNum", objExam.eTypeNum)
                                         };
            return MySql_Helper.Update(CommonData.conStringJiaoData, sqlstr, sqlParas);
        }

        /// <summary>
        /// 删除指定的考试
        /// </summary>
        /// <param name="eNo"></param>
        /// <returns></returns>
        public int DelJiaoExam(int eNo)
        {
            string sqlstr = "DELETE FROM examination WHERE eNo =" + eNo;
            if (eNo == -1)
            {
                sqlstr = "DELETE FROM examination WHERE eFixed!=1";
            }
            int returnInt = MySql_Helper.Update(CommonData.conStringJiaoData, sqlstr);
            return returnInt;
        }

        /// <summary>
        /// 替换当前考试
        /// </summary>
        /// <param name="eNo"></param>
        /// <param name="add"></param>
        /// <returns></returns>
        public int UpJiaoCurExam(int eNo, int add = 0)//0,replace,1,add
        {
            string sqlstr = "";
            int jResult = 0;
            if (add == 0)
            {
                sqlstr = "UPDATE examination SET eFixed=0 WHERE eFixed >1 ";
                jResult = MySql_Helper.Update(CommonData.conStringJiaoData, sqlstr);
            }
            if (eNo > 0)
            {
                sqlstr = "UPDATE examination SET eFixed=2 WHERE eFixed=0 AND eNo =" + eNo;
                jResult = MySql_Helper.Update(CommonData.conStringJiaoData, sqlstr);
            }
            return jResult;
        }

        /// <summary>
        /// 从考试记录中获取全部的考试对象
        /// </summary>
        /// <returns></returns>
        public List<Examination> GetJiaoExamList()
        {
            string sqlstr = "SELECT * FROM examination WHERE eFixed!=1 ORDER BY eInitTime DESC";
            MySqlDataReader objReader = MySql_Helper.GetReader(CommonData.conStringJiaoData, sqlstr);
            return getExamListByReader(objReader);
        }
        /// <summary>
        /// Lists exams marked current (eFixed 2), newest first, or null when none.
        /// </summary>
        public List<Examination> GetJCurExamList()
        {
            string sqlstr = "SELECT * FROM examination WHERE eFixed=2 ORDER BY eInitTime DESC";
            MySqlDataReader objReader = MySql_Helper.GetReader(CommonData.conStringJiaoData, sqlstr);
            return getExamListByReader(objReader);
        }
        /// <summary>
        /// Clears all current marks back to 0 and returns the affected-row count.
        /// </summary>
        public int DelJCurExamList()
        {
            string sqlstr = "UPDATE examination SET eFixed=0 WHERE eFixed=2";
            int returnInt = MySql_Helper.Update(CommonData.conStringJiaoData, sqlstr);
            return returnInt;
        }
        /// <summary>
        /// Returns null when no row matches. Otherwise eQNoList is replaced by a fresh random draw
        /// from eLastTime, which getExamListByReader fills with the stored group list.
        /// </summary>
        public Examination GetExamByJiaoeNo(int eNo)
        {
            string sqlstr = "SELECT * FROM examination WHERE eNo=" + eNo; 
            MySqlDataReader objReader = MySql_Helper.GetReader(CommonData.conStringJiaoData, sqlstr);
            List<Examination> examList = getExamListByReader(objReader);
            if (examList == null)
            {
                return null;
            }
            Examination jExamination = examList[0];
            jExamination.eQNoList = getQNoListByMutiList(jExamination.eLastTime);
            return jExamination;
        }
        /// <summary>
        /// Takes the rows of the getLastExam procedure, picks one and gives it eNo 300 with a
        /// randomly drawn question list.
        /// </summary>
        public Examination GetExamByJiaoShi()
        {
            MySqlDataReader objReader = MySql_Helper.GetReaderByProcedure(CommonData.conStringJiaoData, "getLastExam", null);
            List<Examination> examList = getExamListByReader(objReader);
            if (examList == null)
            {
                return null;
            }
            int examNum=examList.Count;
            if(examNum <= 0)
            {
                return null;
            }
            long jridx = new StringOper().GetTimeStampN();
            // Picks one of the latest exams by timestamp modulo the count. The modulo is taken on
            // the long, so the index is never negative.
            int jidx = (int)(jridx % examNum);
            Examination jExamination = examList[jidx];
            jExamination.eNo = 300;
            jExamination.eQNoList = getQNoListByMutiList(jExamination.eQNoList);
            return jExamination;
        }
        /// <summary>
        /// For each item of the group list, picks one expanded entry as Next(1, 10000) modulo the
        /// entry count; empty groups are skipped and the trailing comma is removed. Example: groups
        /// "1-3" and "7" give one of "1,7", "2,7" or "3,7". The generator is seeded with the
        /// current millisecond, so calls within the same millisecond draw the same picks.
        /// </summary>
        private string getQNoListByMutiList(string mutiList)
        {
            int irnd = DateTime.Now.Millisecond;
            Random ra = new System.Random(irnd);
            StringBuilder qis_sb = new StringBuilder();
            List<string> one_list;
            List<string> items_list = StringOper.StrToList(mutiList);
            int jNum = items_list.Count;
            int rnum, inum;
            for (int i = 0; i < jNum; i++)
            {
                one_list = initOneList(items_list[i]);
                inum = one_list.Count;
                if (inum < 1)
                {
                    continue;
                }
                rnum = ra.Next(1, 10000) % inum;
                qis_sb.Append(one_list[rnum]);
                qis_sb.Append(",");
            }
            return StringOper.DelRightChar(qis_sb.ToString());
        }
        /// <summary>
        /// 将标签中带'-'的解析成数字列表
        /// </summary>
        /// <param name="mullist"></param>
        /// <returns></returns>
        private List<string> initOneList(string mullist)
        {
            List<string> items_list = StringOper.StrToList(mullist, 0, '，');
            List<string> items_data_list = new List<string>();
            foreach (string itemStr in items_list)
            {
                if (itemStr.IndexOf("-") < 0)
                {
                    items_data_list.Add(itemStr);
                }
                else
                {
                    int starInt = StringOper.ObjectToInt(StringOper.GetLeftStr(itemStr, "-"));
                    int endInt = StringOper.ObjectToInt(StringOper.GetRightStr(itemStr, "-"));
                    for (int j = starInt; j <= endInt; j++)
                    {
                        items_data_list.Add(j.ToString());
                    }
                }
            }
            return items_data_list;
        }
        /// <summary>
        /// Reads all rows, then closes the reader, and returns null rather than an empty list when
        /// no rows were found.
        /// </summary>
        private List<Examination> getExamListByReader(MySqlDataReader objReader)
        {
            if (objReader == null)
            {
                return null;
            }
            List<Examination> examList = new List<Examination>();
            while (objReader.Read())
            {
                examList.Add(new Examination
                {
                    eNo = StringOper.ObjectToInt(objReader["eNo"]),
                    eName = objReader["eName"].ToString(),
                    eNum = StringOper.ObjectToInt(objReader["eNum"]),
                    eQNoList = objReader["eQNoList"].ToString(),
                    eClassList = objReader["eClassList"].ToString(),
                    eValueList = objReader["eValueList"].ToString(),
                    eTime = Math.Max(StringOper.ObjectToInt(objReader["eTime"]),60),
                    eTypeList = objReader["eTypeList"].ToString(),
                    eTypeNum = objReader["eTypeNum"].ToString(),
                    eLastTime = objReader["eQNoList"].ToString()
                });
            }
            objReader.Close();
            if (examList.Count <= 0)
            {
                return null;
            }
            return examList;
        }
    }
}
