/*
 * Static fields hold the state that the programs share: the loaded question types, exams, units
 * and current paper, the current PC, subject and user, and the data and user paths. The lists stay
 * null until a loader assigns them, while curPC, curSubject and curUser start as empty objects.
 */
using System.Collections.Generic;
using System.Drawing;

namespace Models
{
    /// <summary>
    /// 各程序共用的当前状态
    /// </summary>
    public class CommonData
    {
        /// <summary>
        /// Null until assigned; ExamDemo fills the first three at startup, before it builds
        /// curPaperList.
        /// </summary>
        public static List<Examination> AllExamList;
        public static List<QuesClass> AllQClassList;
        public static List<UnitInfo> AllUnitList;
        public static List<CurPaper> curPaperList;
        public static SysPC curPC = new SysPC();
        public static SysSubject curSubject = new SysSubject();
        public static SysUser curUser = new SysUser();
        public static Icon appIcon;
        public static bool isSerTeacher = false;
        /// <summary>
        /// Zero is also the fallback ExamDemo uses when no paper number is given.
        /// </summary>
        public static int curExamNo = 0;
        public static int curQuesId = 0;
        public static int quesCount = 0;

        public static string conStringJiaoData = "";
        public static string connBackResult = "";
        public static string webBackResult = "";
        public static string kmdm = "";
        public static string face = "";
        public static string dataPath = "";
        public static string ksdataPath = "";
        public static string userPath = "";
        public static string userShowPath = "";
        /// <summary>
        /// ExamDemo copies this into both userPath and userShowPath.
        /// </summary>
        public static string userDefaultPath = "C:\\zxrdks";
        public static string userSetPath = "";
        public static string tmpString = "";
        public static string tmpPcString = "";
        //网站地址，itzfile.ico 可改
        public static string itexamUrl = "http://localhost/";
        public static string fileWebUrl = "http://localhost/";
        //试用客户号前缀
        public static string freeKhhPre = "SY";
        public static string frmProductExeCode = "";
        public static string frmProductVersion = "";
    }
}
