/*
 * Plain data classes with auto-properties and no logic. Question is the base of QChoice,
 * QOperation and CurPaper. CurPaper derives only from Question and declares the choice and
 * operation fields itself, so one CurPaper list can hold both kinds of question. Number lists such
 * as eQNoList are kept as single strings, and no parsing happens in these classes.
 */
using System.Collections.Generic;

namespace Models
{
    /// <summary>
    /// 考试记录
    /// </summary>
    public class Kaoshi
    {
        /// <summary>
        /// Times and score are strings, so sorting or arithmetic on them needs parsing first.
        /// </summary>
        public int pid { get; set; }
        public string userNo { get; set; }
        public string userName { get; set; }
        public string userClass { get; set; }
        public string pcName { get; set; }
        public string pcIP { get; set; }
        public string starttime { get; set; }
        public string overtime { get; set; }
        public string state { get; set; }
        public string ques { get; set; }
        public string score { get; set; }
        public string memo { get; set; }
        public string scorelist { get; set; }
        public string userMemo { get; set; }
    }

    /// <summary>
    /// 学生机
    /// </summary>
    public class SysPC
    {
        /// <summary>
        /// pcId is a string, while pcState and pcIsReg are ints that default to 0.
        /// </summary>
        public string pcId { get; set; }
        public string pcName { get; set; }
        public string pcNo { get; set; }
        public string pcIP { get; set; }
        public string pcMac { get; set; }
        public string pcCode { get; set; }
        public int pcState { get; set; }
        public string pcLogTime { get; set; }
        public string pcLast { get; set; }
        public string pcTest { get; set; }
        public string pcJqm { get; set; }
        public string pcStrZcm { get; set; }
        public string pcNumZcm { get; set; }
        public int pcIsReg { get; set; }
        public string pcMemo { get; set; }
    }

    public class SysUser
    {
        /// <summary>
        /// String properties default to null, not "", so readers should go through a null-safe
        /// conversion.
        /// </summary>
        public string userNo { get; set; }
        public string userPwd { get; set; }
        public string userName { get; set; }
        public string userClass { get; set; }
        public string userSex { get; set; }
        public int userAge { get; set; }
        public int userStats { get; set; }
        public string userCreditID { get; set; }
        public string userCardNo { get; set; }
        public string userPhoneNumber { get; set; }
        public string userMemo { get; set; }
    }

    /// <summary>
    /// 题型
    /// </summary>
    public class QuesClass
    {
        /// <summary>
        /// qId is an int here but a string on Question, so matching the two needs a conversion.
        /// </summary>
        public int qId { get; set; }
        public string qClass { get; set; }
        public string qCName { get; set; }
        public string qAnsExe { get; set; }
        public string qExeShortName { get; set; }
        public string qExeName { get; set; }
        public string qRegKeyPath { get; set; }
        public string qExtension { get; set; }
        public string qPingMethod { get; set; }
        /// <summary>
        /// float, while the Examination score fields use double.
        /// </summary>
        public float qScore { get; set; }
        public int qNumber { get; set; }
        public int qTime { get; set; }
        public string qSubPath { get; set; }
        public string qPrefix { get; set; }
        public string qPostfix { get; set; }
        public string qNumCode { get; set; }
        public string qDemo { get; set; }
        public string qSoftName { get; set; }
    }

    public class Question
    {
        /// <summary>
        /// qNo is an int; ExamDemo turns it into a string for AddSignByClass, and SignQuesSim
        /// stores it as a string.
        /// </summary>
        public string qId { get; set; }
        public int qNo { get; set; }
        public string qClass { get; set; }
        public string qTitle { get; set; }
        public string qCaption { get; set; }
        public string qStAnswer { get; set; }
        public string qAnalysis { get; set; }
        public string qInit { get; set; }
        public string qFileList { get; set; }
        public string qBack1 { get; set; }
        public string qDescription { get; set; }
    }

    public class QChoice : Question
    {
        /// <summary>
        /// Exactly four fixed options; a question with more has nowhere to keep them.
        /// </summary>
        public string choiceA { get; set; }
        public string choiceB { get; set; }
        public string choiceC { get; set; }
        public string choiceD { get; set; }
    }

    public class QOperation : Question
    {
        public string oMainFileName { get; set; }
    }

    /// <summary>
    /// 当前试卷的一题
    /// </summary>
    public class CurPaper : Question
    {
        /// <summary>
        /// Zero-based: ExamDemo prints cNo + 1, so the question with cNo 0 is shown as "1.".
        /// </summary>
        public int cNo { get; set; }
        public int atBigNo { get; set; }
        public string qBigClassName { get; set; }
        public int qHerNo { get; set; }
        public float qScore { get; set; }
        public float uScore { get; set; }
        public string uAnswer { get; set; }
        public int uState { get; set; }
        public string uErrInfo { get; set; }
        public bool uSign { get; set; }
        /// <summary>
        /// These duplicate QChoice's fields instead of inheriting them, so a QChoice cannot be
        /// assigned to a CurPaper variable.
        /// </summary>
        public string choiceA { get; set; }
        public string choiceB { get; set; }
        public string choiceC { get; set; }
        public string choiceD { get; set; }
        public string oFilePath { get; set; }
        public string oAnsExe { get; set; }
        public string oExeFile { get; set; }
        /// <summary>
        /// Same name as QOperation.oMainFileName but a separate property, because CurPaper does not
        /// derive from QOperation.
        /// </summary>
        public string oMainFileName { get; set; }
    }

    /// <summary>
    /// 试卷
    /// </summary>
    public class Examination
    {
        /// <summary>
        /// eNo is the key that ExamDemo passes to GetExamByNo.
        /// </summary>
        public int eNo { get; set; }
        public string eName { get; set; }
        public int eNum { get; set; }
        /// <summary>
        /// A single string holding several numbers; the separator is decided by the code that reads
        /// it.
        /// </summary>
        public string eQNoList { get; set; }
        public string eClassList { get; set; }
        public string eValueList { get; set; }
        public int eTime { get; set; }
        public string eTypeList { get; set; }
        public string eTypeNum { get; set; }
        public string eLastTime { get; set; }
        /// <summary>
        /// The same four result fields appear again on UnitDetail and UserScore.
        /// </summary>
        public double eGoodScore { get; set; }
        public double eLastScore { get; set; }
        public int eDoTimes { get; set; }
    }

    public class UnitInfo
    {
        public int uNo { get; set; }
        public string uClass { get; set; }
        public string uName { get; set; }
        public int uQuesCount { get; set; }
        public string uListStyle { get; set; }
        /// <summary>
        /// A List&lt;string&gt; here but a single string on UnitDetail; both lists are null until
        /// assigned.
        /// </summary>
        public List<string> uQNoList { get; set; }
        public List<string> uDnameList { get; set; }
    }

    public class UnitDetail
    {
        /// <summary>
        /// ExamDemo passes uDNo where GetUserScoreByeNo expects an eNo.
        /// </summary>
        public int uDNo { get; set; }
        public string uClass { get; set; }
        public string uName { get; set; }
        public string uQNoList { get; set; }
        public string eLastTime { get; set; }
        public double eGoodScore { get; set; }
        public double eLastScore { get; set; }
        public int eDoTimes { get; set; }
    }

    public class UserScore
    {
        /// <summary>
        /// ExamDemo updates all four fields and saves them together through SaveUserScore.
        /// </summary>
        public int eNo { get; set; }
        public string eLastTime { get; set; }
        public double eGoodScore { get; set; }
        public double eLastScore { get; set; }
        public int eDoTimes { get; set; }
    }

    /// <summary>
    /// 标记的题
    /// </summary>
    public class SignQuesSim
    {
        /// <summary>
        /// qNo is a string here but an int on Question.
        /// </summary>
        public string qClass { get; set; }
        public string qCName { get; set; }
        public string qNo { get; set; }
    }

    public class SysCtrlFace
    {
        /// <summary>
        /// Pairs a control name with its display text.
        /// </summary>
        public string ctrlName { get; set; }
        public string ctrlText { get; set; }
    }

    public class DownSoft
    {
        /// <summary>
        /// Being const, these values are copied into callers when they compile, so changing one
        /// means rebuilding the callers too.
        /// </summary>
        public const int pk = 0;
        public const int video = 1;
        public const int wrongBook = 2;
    }

    /// <summary>
    /// 当前科目
    /// </summary>
    public class SysSubject
    {
        /// <summary>
        /// Every field is a string and defaults to null.
        /// </summary>
        public string km { get; set; }
        public string area { get; set; }
        public string jbdn { get; set; }
        public string reg1 { get; set; }
        public string reg2 { get; set; }
        public string reg6 { get; set; }
        public string reg13 { get; set; }
        public string verOff { get; set; }
        public string verQues { get; set; }
    }
}
