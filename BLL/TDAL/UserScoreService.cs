/*
 * Stores one score record per exercise in its own GB2312 text file, named from the exercise id
 * plus 300000, so exercise 3004 maps to ksdataPath + "303004.rar". SaveUserScore writes the fields
 * as one comma-separated line, and GetUserScoreByeNo reads them back in the same order.
 */
using Models;
using System.Collections.Generic;
using Common;
using MySql.Data.MySqlClient;

namespace BLL.TDAL
{
    public class UserScoreService
    {
        public int SaveUserScore(Models.UserScore curUScore)
        {
            // Returns 0 for a null score and 1 once the write call returns.
            if (curUScore == null)
                return 0;
            int qNo = curUScore.eNo + 300000;
            string sFileName = CommonData.ksdataPath + qNo + ".rar";

            string curline = curUScore.eLastTime + "," + curUScore.eGoodScore + "," + curUScore.eLastScore + "," + curUScore.eDoTimes + "";
            FileSystemOperation.WriteFile(sFileName, curline, "GB2312");
            return 1;
        }
        public static Models.UserScore GetUserScoreByeNo(int eNo)
        {
            Models.UserScore us = GetDefaultUserScore(eNo);
            int qNo = eNo + 300000;
            string sFileName = CommonData.ksdataPath + qNo + ".rar";
            string docStr = FileSystemOperation.ReadSingleFile(sFileName, "GB2312");
            // A missing or nearly empty file yields the default record with zero scores.
            if (docStr == null || docStr.Length < 2)
                return us;
            List<string> liststr = StringOper.StrToList(docStr, 5, ',');
            us = new Models.UserScore
            {
                eNo = eNo,
                eLastTime = liststr[0],
                eGoodScore = StringOper.ObjectToNum(liststr[1]),
                eLastScore = StringOper.ObjectToNum(liststr[2]),
                eDoTimes = StringOper.ObjectToInt(liststr[3])
            };
            return us;
        }
        public static Models.UserScore GetDefaultUserScore(int eNo)
        {
            // This is the record for an exercise never attempted, and its last-time text says it
            // has not been answered yet.
            Models.UserScore us = new Models.UserScore
            {
                eNo = eNo,
                eLastTime = "还未作答！",
                eGoodScore = 0,
                eLastScore = 0,
                eDoTimes = 0
            };
            return us;
        }
    }
}
