/*
 * Sets the CommonData paths from the command line, then loads the question types, exams and units,
 * builds paper N and prints each question. It then saves and rereads a score for the first unit
 * detail, marks the first question and lists the marks. The paths have to be set first, because
 * the loaders and services run after them; the lists have to be loaded before the paper is built.
 */
using System;
using System.Collections.Generic;
using BLL;
using BLL.TDAL;
using Common;
using Models;

// 用法：ExamDemo.exe 数据文件夹(zxrddata) 科目代码 [试卷号N]
class ExamDemo
{
    /// <summary>
    /// args[0] and args[1] are required; with fewer arguments the indexing throws
    /// IndexOutOfRangeException.
    /// </summary>
    static void Main(string[] args)
    {
        // "D:\zxrddata" and "D:\zxrddata\" both become "D:\zxrddata\", so ksdataPath never gets a
        // doubled separator.
        CommonData.dataPath = args[0].TrimEnd('/', '\\') + "\\";
        CommonData.kmdm = args[1];
        CommonData.ksdataPath = CommonData.dataPath + "ksdata\\";
        CommonData.userShowPath = CommonData.userPath = CommonData.userDefaultPath;

        // 读题型、试卷和单元
        CommonData.AllQClassList = new QuesClassManager().GetQClassList();
        CommonData.AllExamList = new ExaminationService().GetExamListFromXml();
        CommonData.AllUnitList = new UnitInfoManager().GetUnitList();

        // 组第 N 套试卷
        CommonData.curExamNo = args.Length > 2 ? StringOper.ObjectToInt(args[2]) : 0;
        // Without a third argument curExamNo is 0, and that number is what gets looked up.
        Examination exam = new ExaminationService().GetExamByNo(CommonData.curExamNo);
        CommonData.curPaperList = new CurPaperService().GetCurPaperNoDataList(exam);
        Console.WriteLine("试卷 " + exam.eNo + " " + exam.eName + "，共 " + CommonData.quesCount + " 题");
        foreach (CurPaper p in CommonData.curPaperList)
        {
            Console.WriteLine((p.cNo + 1) + ". [" + p.qClass + "] " + p.qNo + "号 " + p.qScore + "分 " + p.qTitle + " | " + p.oFilePath);
        }

        // 单元第一项存一次成绩再读回
        UnitDetail ud = UnitInfoManager.GetUnitDetailByNo(0)[0];
        UserScore us = UserScoreManager.GetUserScoreByeNo(ud.uDNo);
        us.eLastTime = new StringOper().Time2Str();
        us.eLastScore = 80;
        // Keeps the best result: a stored best of 90 stays 90, while 70 becomes 80.
        us.eGoodScore = Math.Max(us.eGoodScore, 80);
        us.eDoTimes++;
        new UserScoreManager().SaveUserScore(us);
        // Read back after saving so the printed values are the stored ones, not the object edited
        // above.
        us = UserScoreManager.GetUserScoreByeNo(ud.uDNo);
        Console.WriteLine(ud.uName + "(" + ud.uQNoList + ")：" + us.eLastTime + " 最好 " + us.eGoodScore + " 最近 " + us.eLastScore + " 次数 " + us.eDoTimes);

        // 标记第一题并列出标记
        CurPaper first = CommonData.curPaperList[0];
        SignQuesManager.AddSignByClass(first.qClass, first.qNo.ToString());
        foreach (SignQuesSim s in SignQuesManager.getAllSignQuess())
        {
            Console.WriteLine("标记：" + s.qCName + " " + s.qClass + " " + s.qNo + "号");
        }
    }
}
