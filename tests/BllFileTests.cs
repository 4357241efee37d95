/*
 * Runs the business layer against data files the tests write into a temporary folder, with no
 * teacher database and no web downloads unless a test sets up its own local server. The
 * constructor points CommonData's static paths at that folder, writes the subject's question
 * classes, papers, units and parameters plus question files as GB2312 XML (in files named .rar),
 * then loads the class, paper and unit lists into CommonData so paper building sees them. WriteXml
 * turns "key=value;..." records into elements, and BesideExe records files put beside the program
 * so Dispose removes them along with the folder. The tests check how papers are assembled from
 * lists, how addresses and ports are chosen, and how downloads behave.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Forms;
using BLL;
using BLL.TDAL;
using Microsoft.Win32;
using Models;
using Xunit;

namespace Tests
{
    /// <summary>
    /// BLL 的文件作业：数据文件由测试写进临时文件夹，CommonData 指向那里
    /// </summary>
    public class BllFileTests : IDisposable
    {
        /// <summary>
        /// Paths below are built by appending to this folder, so it has to end with a separator.
        /// </summary>
        private readonly string dir = TestSetup.NewTempDir();
        /// <summary>
        /// Folder of subject code 08hb, matching CommonData.kmdm.
        /// </summary>
        private readonly string kmDir;
        private readonly List<string> besideExe = new List<string>();

        public BllFileTests()
        {
            CommonData.dataPath = dir;
            CommonData.ksdataPath = dir + "ksdata/";
            CommonData.kmdm = "08hb";
            // Both user paths are "C:\ks", which the paper tests expect in question folders and
            // titles.
            CommonData.userPath = CommonData.userShowPath = "C:\\ks";
            CommonData.isSerTeacher = false;
            CommonData.curUser = new SysUser();
            CommonData.curSubject = new SysSubject();
            // tmpString feeds the paper spec for number 500 in RandomMarkedAndSelfPapers;
            // tmpPcString is cleared again in MachineRecord before its second GetPCInfo.
            CommonData.tmpString = CommonData.tmpPcString = "";
            CommonData.connBackResult = "nocon";   // 没有教师机数据库
            CommonData.webBackResult = "NoData";   // 也不上网取文件
            kmDir = dir + "zxrditdata/areadata/08hb/";
            // A01 has three questions, so larger numbers fold back; W01 and W02 put files under
            // [quesno] and P[qno] folders and wrap titles in qPrefix and qPostfix; E01 has qAnsExe
            // 8, and E02 finds its program through qRegKeyPath.
            WriteXml(kmDir + "289035.rar", "QuesClass",
                "qClass=A01;qCName=单选题;qAnsExe=0;qExeShortName=NULL;qScore=2;qNumber=3;qTime=600;qNumCode=11",
                "qClass=W01;qCName=Word;qAnsExe=1;qExeShortName=winword.exe;qScore=10;qNumber=5;qSubPath=[quesno];qPrefix=打开%kspath%下的%ksfile%，;qPostfix=（保存）;qNumCode=31",
                "qClass=W02;qCName=Word2;qAnsExe=1;qExeShortName=winword.exe;qNumber=5;qSubPath=P[qno];qPrefix=打开%ksfile%，;qPostfix=（保存）;qNumCode=32",
                "qClass=E01;qCName=数据;qAnsExe=8;qExeShortName=excel.exe;qNumCode=41",
                "qClass=E02;qCName=Excel;qAnsExe=1;qExeShortName=excel.exe;qRegKeyPath=HKEY_CURRENT_USER\\Software\\zxrdtest,Path+Office16;qNumCode=42");
            // Two papers with lists of unequal length, an unknown class X99 and question 0, which
            // the tests expect as placeholders.
            WriteXml(kmDir + "289037.rar", "Examination",
                "eNo=1;eName=第一套;eQNoList=1,2,8,0;eClassList=A01,W01;eValueList=5;eTime=3600;eTypeList=A01,W01,A01;eTypeNum=1,1,2",
                "eNo=2;eName=第二套;eQNoList=1,5,1;eClassList=W02,X99,W02;eValueList=1,2,3;eTypeList=W02,X99;eTypeNum=1,2");
            // The trailing commas leave an empty third group and an empty second name;
            // GetUnitDetailByNo drops the group and names the second detail after the unit.
            WriteXml(kmDir + "289036.rar", "UnitInfo",
                "uNo=0;uClass=A01;uName=单元;uQuesCount=2;uListStyle=B;uQNoList=1-2,2-3,;uDnameList=第一组,");
            // uClassList with uTypeNum expands to A01, A01, W01 for the random paper, uValueList
            // gives scores 3, 3, 10, and uTime 30 becomes 1800 seconds; reg2 here is the value
            // getFengMian must read.
            WriteXml(kmDir + "289023.rar", "SysPara",
                "paraName=uClassList;paraValue=A01,W01", "paraName=uTypeNum;paraValue=2,1",
                "paraName=uValueList;paraValue=3,10", "paraName=uTime;paraValue=30", "paraName=reg2;paraValue=111");
            WriteXml(dir + "zxrditdata/A01/289111.rar", "QChoice",
                "qNo=1;qTitle=选择1;choiceA=甲1", "qNo=2;qTitle=选择2;choiceA=甲2", "qNo=3;qTitle=选择3;choiceA=甲3");
            WriteXml(dir + "zxrditdata/W01/310201.rar", "QOperation", "qTitle=设置标题。;oMainFileName=w2.docx");
            WriteXml(dir + "zxrditdata/W02/320101.rar", "QOperation", "qTitle=[nopre]只做这一步[nopost];oMainFileName=a.docx");
            // Set to null first, so a list an earlier test left in the shared static is not what
            // GetQClassList sees while building this one.
            CommonData.AllQClassList = null;
            CommonData.AllQClassList = new QuesClassManager().GetQClassList();
            CommonData.AllExamList = new ExaminationService().GetExamListFromXml();
            CommonData.AllUnitList = null;
            CommonData.AllUnitList = new UnitInfoManager().GetUnitList();
        }

        public void Dispose()
        {
            Directory.Delete(dir, true);
            // besideExe can list a file twice when a test writes it again; File.Delete does not
            // throw for a file already gone.
            besideExe.ForEach(File.Delete);
        }

        /// <summary>
        /// Writes records as a GB2312 XML file whose root is rec plus "s": for rec "QChoice",
        /// "qNo=1;qTitle=选择1" becomes
        /// &lt;QChoice&gt;&lt;qNo&gt;1&lt;/qNo&gt;&lt;qTitle&gt;选择1&lt;/qTitle&gt;&lt;/QChoice&gt;
        /// inside &lt;QChoices&gt;. Only the first '=' of a pair splits it, so values may hold '='
        /// but not ';', and nothing is escaped, so values must not hold '&lt;' or '&amp;'.
        /// </summary>
        private static void WriteXml(string file, string rec, params string[] records)
        {
            StringBuilder sb = new StringBuilder("<?xml version='1.0' encoding='gb2312'?>\r\n<" + rec + "s>\r\n");
            foreach (string r in records)
            {
                sb.Append("  <" + rec + ">");
                foreach (string kv in r.Split(';'))
                {
                    string k = kv.Substring(0, kv.IndexOf('='));
                    sb.Append("<" + k + ">" + kv.Substring(k.Length + 1) + "</" + k + ">");
                }
                sb.Append("</" + rec + ">\r\n");
            }
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllText(file, sb + "</" + rec + "s>", Encoding.GetEncoding("GB2312"));
        }

        private string BesideExe(string name, string text)
        {
            // Files go beside the running program, outside the temporary folder, so each is
            // recorded for Dispose; writing a name again overwrites it.
            string file = Path.Combine(Application.StartupPath, name);
            File.WriteAllText(file, text, Encoding.GetEncoding("GB2312"));
            besideExe.Add(file);
            return file;
        }

        private static List<CurPaper> Paper(int n)
        {
            // The tests expect 0 to select the first paper of the exam XML and 1 the second.
            return new CurPaperService().GetCurPaperNoDataList(new ExaminationService().GetExamByNo(n));
        }

        [Fact]
        public void PaperFromExamsXml()
        {
            List<CurPaper> p = Paper(0);
            // Building the paper also sets CommonData.quesCount, here 4 for "1,2,8,0".
            Assert.Equal(4, CommonData.quesCount);
            // 题型表 "A01,W01" 用第一项补齐，分值 "5" 同样补齐；按 eTypeNum "1,1,2" 分节
            Assert.Equal(new[] { "A01", "W01", "A01", "A" }, p.Select(q => q.qClass));
            Assert.Equal(new[] { 5f, 5f, 5f, 5f }, p.Select(q => q.qScore));
            // eTypeNum "1,1,2" gives sections of one, one and two questions, so atBigNo is 0, 1, 2
            // and each of these first three is number 1 in its section.
            Assert.Equal(new[] { 0, 1, 2 }, p.Take(3).Select(q => q.atBigNo));
            Assert.Equal(new[] { 1, 1, 1 }, p.Take(3).Select(q => q.qHerNo));
            Assert.Equal(new[] { "单选题", "Word", "单选题" }, p.Take(3).Select(q => q.qBigClassName));
            // A choice question takes its title and choices from the A01 file and the bare user
            // path as its folder.
            Assert.Equal(new[] { "选择1", "甲1", "C:\\ks" }, new[] { p[0].qTitle, p[0].choiceA, p[0].oFilePath });
            // 操作题：[quesno] 文件夹，前缀后缀和 %kspath%、%ksfile%
            Assert.Equal("C:\\ks\\02\\", p[1].oFilePath);
            // Traced: [quesno] gives folder 02, %kspath% becomes C:\ks\02 without the trailing
            // separator, %ksfile% becomes w2.docx, and the question title sits between qPrefix and
            // qPostfix.
            Assert.Equal("打开C:\\ks\\02下的w2.docx，设置标题。（保存）", p[1].qTitle);
            // 题号 8 折回到 3 题之内，题号 0 是占位题
            Assert.Equal(2, p[2].qNo);
            Assert.Contains("占位符", p[3].qTitle);
        }

        [Fact]
        public void PaperNoPreNoPostQnoAndUnknownClass()
        {
            List<CurPaper> p = Paper(1);
            // [nopre] and [nopost] drop W02's prefix and postfix and are removed themselves.
            Assert.Equal("只做这一步", p[0].qTitle);
            // P[qno] gives folder P01 for question 1.
            Assert.Equal("C:\\ks\\P01\\", p[0].oFilePath);
            // X99 is not among the question classes, so the question becomes a placeholder of
            // class "A".
            Assert.Equal("A", p[1].qClass);
            Assert.Contains("占位符", p[1].qTitle);
            // 中间的占位题保留它在卷中的位置、节和分值
            Assert.Equal(new[] { 0, 1, 2 }, p.Select(q => q.cNo));
            Assert.Equal(new[] { 0, 1, 1 }, p.Select(q => q.atBigNo));
            Assert.Equal(new[] { 1, 1, 2 }, p.Select(q => q.qHerNo));
            Assert.Equal(new[] { 1f, 2f, 3f }, p.Select(q => q.qScore));
        }

        [Fact]
        public void PaperFromListsOfUnequalLengthAndShortProgramName()
        {
            WriteXml(dir + "zxrditdata/W01/310301.rar", "QOperation", "qTitle=运行程序。;oMainFileName=EX@ab");
            // 题型表比题号表长，各节题数表比节表短
            List<CurPaper> p = new CurPaperService().GetCurPaperNoDataList(new Examination
                { eQNoList = "1,3", eClassList = "A01,W01,W01", eValueList = "2,10", eTypeList = "A01,W01", eTypeNum = "1" });
            // Only the first two of three classes are used for two numbers; eTypeNum "1" puts the
            // first question in section 0 and the second still gets section 1.
            Assert.Equal(new[] { "A01", "W01" }, p.Select(q => q.qClass));
            Assert.Equal(new[] { 0, 1 }, p.Select(q => q.atBigNo));
            // "EX@" 后不足六个字符时，有几个取几个作程序名
            Assert.Equal("ab|0", p[1].oExeFile + "|" + p[1].oMainFileName);
        }

        [Fact]
        public void StartScriptWritingMuchOutputRunsToItsEnd()
        {
            string done = dir + "started";
            // The file is a shell script printing 30000 lines on stdout and as many on stderr,
            // more than a pipe buffer holds, before creating the marker; with set -e a failed
            // write ends it before touch, so the marker appears only if its output is drained or
            // not captured.
            string bat = BesideExe("startsql.bat", "#!/bin/sh\nset -e\nseq 30000\nseq 30000 >&2\ntouch " + done + "\n");
            System.Diagnostics.Process.Start("chmod", "+x " + bat).WaitForExit();
            new StartData().startSelfData();
            // Waits up to 100 × 100 ms, ten seconds, for the script to finish in the background.
            for (int i = 0; i < 100 && !File.Exists(done); i++) System.Threading.Thread.Sleep(100);
            Assert.True(File.Exists(done));
        }

        [Fact]
        public void DownloadPageOfSubjectUnderSiteFromItzfile()
        {
            BesideExe("itzfile.ico", "http://127.0.0.1:8765/");
            new InitializationManager().GetConnStr("TEACHER");
            try
            {
                // The test expects resource/else/ and the subject code appended to the site URL
                // read from itzfile.ico.
                Assert.Equal("http://127.0.0.1:8765/resource/else/08hb", new WebDown().getDownSoftUrl());
            }
            finally
            {
                // Both URLs are shared statics, so they are put back for the other tests.
                CommonData.fileWebUrl = CommonData.itexamUrl = "http://localhost/";
            }
        }

        [Fact]
        public void RandomMarkedAndSelfPapers()
        {
            // Number 400 gives a random paper built from the subject parameters written in the
            // constructor.
            Examination e = new ExaminationService().GetExamByNo(400);
            Assert.Equal(new object[] { "随机考试", 3, "A01,A01,W01", "3,3,10", 1800, "R", "3" },
                new object[] { e.eName, e.eNum, e.eClassList, e.eValueList, e.eTime, e.eTypeList, e.eTypeNum });
            List<int> nos = e.eQNoList.Split(',').Select(int.Parse).ToList();
            // Each number stays within its class: at most 3 for A01, which has three questions,
            // and at most 5 for W01.
            Assert.True(nos[0] <= 3 && nos[1] <= 3 && nos[2] <= 5 && nos.All(n => n >= 1));

            // Number 500 reads its spec from tmpString, classes in braces and question numbers in
            // brackets; the expected scores 2 and 10 are each class's qScore.
            CommonData.tmpString = "{A01,W01}[2,1]";
            e = new ExaminationService().GetExamByNo(500);
            Assert.Equal(new object[] { 500, "A01,W01", "2,1", "2,10", "R" },
                new object[] { e.eNo, e.eClassList, e.eQNoList, e.eValueList, e.eTypeList });

            // With uSelf set to 1, number 2 no longer gives the second XML paper: its classes
            // follow uClassList and uTypeNum.
            new SysParaManager().SetSysValue("uSelf", "1");
            e = new ExaminationService().GetExamByNo(2);
            Assert.Equal(new object[] { 2, "3,1,3", "A01,A01,W01" }, new object[] { e.eNo, e.eQNoList, e.eClassList });
        }

        [Fact]
        public void UnitsWithRangeAndSavedScore()
        {
            Assert.Equal("单元", new UnitInfoManager().GetUnitList()[0].uName);
            // Saved under 1001, which the test expects to be the second unit detail's number, so
            // the score shows there.
            new UserScoreManager().SaveUserScore(new UserScore { eNo = 1001, eLastTime = "t", eGoodScore = 90, eLastScore = 70, eDoTimes = 2 });
            // uQNoList "1-2,2-3," gives two details, each range written out as a list; the empty
            // name becomes the unit name plus position.
            List<UnitDetail> uds = UnitInfoManager.GetUnitDetailByNo(0);
            Assert.Equal(new[] { "1. 第一组", "2. 单元2" }, uds.Select(u => u.uName));
            Assert.Equal(new[] { "1,2", "2,3" }, uds.Select(u => u.uQNoList));
            Assert.Equal(new object[] { 1001, 90.0, 70.0, 2 }, new object[] { uds[1].uDNo, uds[1].eGoodScore, uds[1].eLastScore, uds[1].eDoTimes });
            // The detail's paper takes A01's qScore 2 and qTime 600 from the class list, and
            // eTypeNum is its question count.
            Examination e = new ExaminationService().GetExamByUnitDetail(uds[1]);
            Assert.Equal(new object[] { 1001, 2, "2,3", "A01", "2", 600, "2" },
                new object[] { e.eNo, e.eNum, e.eQNoList, e.eClassList, e.eValueList, e.eTime, e.eTypeNum });
        }

        [Fact]
        public void ScoreSavedAndDefault()
        {
            // An eNo with no saved score gives a default whose eLastTime says it has not been
            // answered.
            Assert.Equal("还未作答！", UserScoreManager.GetUserScoreByeNo(7).eLastTime);
            new UserScoreManager().SaveUserScore(new UserScore { eNo = 7, eLastTime = "2024-01-02 03:04:05", eGoodScore = 88.5, eLastScore = 60, eDoTimes = 3 });
            UserScore us = UserScoreManager.GetUserScoreByeNo(7);
            Assert.Equal(new object[] { "2024-01-02 03:04:05", 88.5, 60.0, 3 }, new object[] { us.eLastTime, us.eGoodScore, us.eLastScore, us.eDoTimes });
        }

        [Fact]
        public void MarksAddListDelete()
        {
            SignQuesManager.SaveSignByClass("A01", "2", true);
            // Saving the same mark twice still leaves one entry.
            SignQuesManager.SaveSignByClass("A01", "2", true);
            SignQuesSim s = Assert.Single(SignQuesManager.getAllSignQuess());
            Assert.Equal(new[] { "A01", "单选题", "2" }, new[] { s.qClass, s.qCName, s.qNo });
            Assert.True(SignQuesService.IsSignByClassNo("A01", "2"));
            SignQuesManager.SaveSignByClass("A01", "2", false);
            Assert.Empty(SignQuesManager.getAllSignQuess());
            Assert.False(SignQuesService.IsSignByClassNo("A01", "2"));
        }

        [Fact]
        public void UserParameterOverSubjectXml()
        {
            Assert.Equal("30", SysParaManager.GetSysValue("uTime"));
            // The user value, saved with a return of 1, takes precedence over the subject XML's
            // 30.
            Assert.Equal(1, new SysParaManager().SetSysValue("uTime", "45"));
            // A user value for reg2 is written so getFengMian can be seen to ignore it.
            new SysParaManager().SetSysValue("reg2", "647954");
            Assert.Equal("45", SysParaManager.GetSysValue("uTime"));
            // 科目信息只从科目参数 xml 读
            new SysSubjectManager().getFengMian();
            Assert.Equal("111", CommonData.curSubject.reg2);
        }

        [Fact]
        public void QuesClassRules()
        {
            // 每个首字母只留第一个有程序的题型，qAnsExe 8 的不算
            Assert.Equal(new[] { "W01", "E02" }, new QuesClassManager().GetAppClassList().Select(q => q.qClass));
            // The test expects these titles for classes beginning A, Z and W.
            Assert.Equal(new[] { "选择题", "打字题", "操作题" }, new[] { "A01", "Z01", "W01" }.Select(QuesClassManager.GetTitleByBigClass));

            // E02's qRegKeyPath names this key and value, joined by a comma, with a subfolder
            // after '+'.
            new Common.OpertionRegedit().SetRegistry("HKEY_CURRENT_USER\\Software\\zxrdtest,Path", "C:\\Office");
            string desk = dir + "desk";
            Directory.CreateDirectory(desk);
            // The test expects W01, which has no qRegKeyPath, to be found through this desktop
            // shortcut, whose target matches qExeShortName winword.exe apart from case.
            File.WriteAllBytes(desk + "/word.lnk", Lnk("C:\\Office\\WINWORD.EXE"));
            string oldDesk = Environment.GetEnvironmentVariable("XDG_DESKTOP_DIR");
            // The desktop folder is taken from XDG_DESKTOP_DIR, so it is pointed at the temporary
            // folder and restored in finally.
            Environment.SetEnvironmentVariable("XDG_DESKTOP_DIR", desk);
            try
            {
                // The registry value comes back lower-cased, while Office16 and qExeShortName are
                // appended as written.
                Assert.Equal("c:\\office\\Office16\\excel.exe", new QuesClassManager().GetExeNameByQuesClassReg("E02"));
                Assert.Equal("C:\\Office\\WINWORD.EXE", new QuesClassManager().GetExeNameByQuesClassReg("W01"));
            }
            finally
            {
                Environment.SetEnvironmentVariable("XDG_DESKTOP_DIR", oldDesk);
                Registry.CurrentUser.DeleteSubKeyTree("Software\\zxrdtest");
            }
        }

        /// <summary>
        /// 最小的 .lnk：文件头 + 只有 LocalBasePath 的 LinkInfo
        /// </summary>
        private static byte[] Lnk(string target)
        {
            // Two NULs follow the target: one ends LocalBasePath, the other is the empty suffix.
            // For C:\Office\WINWORD.EXE, 21 characters, path is 23 bytes and the array 0x4C + 28 +
            // 23 = 127 bytes.
            byte[] path = Encoding.ASCII.GetBytes(target + "\0\0");
            byte[] b = new byte[0x4C + 28 + path.Length];
            BitConverter.GetBytes(0x4C).CopyTo(b, 0);
            BitConverter.GetBytes(2).CopyTo(b, 0x14);                // HasLinkInfo
            BitConverter.GetBytes(28 + path.Length).CopyTo(b, 0x4C);  // LinkInfoSize
            BitConverter.GetBytes(28).CopyTo(b, 0x4C + 4);            // LinkInfoHeaderSize
            BitConverter.GetBytes(1).CopyTo(b, 0x4C + 8);             // VolumeIDAndLocalBasePath
            BitConverter.GetBytes(28).CopyTo(b, 0x4C + 16);           // LocalBasePathOffset
            BitConverter.GetBytes(28 + path.Length - 1).CopyTo(b, 0x4C + 24); // CommonPathSuffix ""
            path.CopyTo(b, 0x4C + 28);
            return b;
        }

        [Fact]
        public void StartDataNewerIpFileAndPorts()
        {
            string ser = BesideExe("connect.ini", "127.0.0.2");
            string udp = BesideExe("udpip.ini", "127.0.0.3");
            BesideExe("port.ini", "8080");
            File.SetLastWriteTime(ser, DateTime.Now.AddMinutes(-5));
            // udpip.ini is newer, so its address is used with the port from port.ini, and
            // connect.ini is overwritten with that address.
            Assert.Equal("server=127.0.0.3;port=8080;Database=zxrdtser;User Id=zxrdt;password=zxrdt5166;",
                new InitializationManager().GetConnStr("STUDENT"));
            Assert.Equal("127.0.0.3", File.ReadAllText(ser));
            File.WriteAllText(ser, "127.0.0.2");
            File.SetLastWriteTime(udp, DateTime.Now.AddMinutes(-5));
            // Now connect.ini is the newer file, so its address wins.
            Assert.Equal("127.0.0.2", new StartData().getSerIPString());

            BesideExe("port.ini", "99");
            BesideExe("webport.ini", "70000");
            // The test expects data ports 99 and 65536 both replaced by the same fallback, web
            // port 70000 replaced by 80, and web port 8081 kept.
            Assert.Equal("5166", new StartData().getSerDataPortString());
            Assert.Equal("80", new StartData().getSerWebPortString());
            BesideExe("port.ini", "65536");
            BesideExe("webport.ini", "8081");
            Assert.Equal("5166", new StartData().getSerDataPortString());
            Assert.Equal("8081", new StartData().getSerWebPortString());
        }

        [Fact]
        public void MachineRecord()
        {
            SysPC pc = new SysCurPCManager().GetPCInfo();
            // The machine code is five groups of five capital letters joined by hyphens, and pcNo
            // is 50 characters.
            Assert.Matches("^[A-Z]{5}(-[A-Z]{5}){4}$", pc.pcJqm);
            Assert.Equal(50, pc.pcNo.Length);
            Assert.Equal(0, pc.pcIsReg);
            // 最近写的、50 位且含本机 IP+机器码的 clipc.ini 被沿用
            string simple = Common.StringOper.GetSimpleString(pc.pcIP + pc.pcJqm);
            // GetSimpleString of IP plus machine code, padded with '7' to 50 characters or cut to
            // 50; a 20-character result gets 30 sevens.
            string saved = (simple + new string('7', 50)).Substring(0, 50);
            BesideExe("clipc.ini", saved);
            // Cleared again, as in the constructor, before GetPCInfo runs a second time.
            CommonData.tmpPcString = "";
            Assert.Equal(saved, new SysCurPCManager().GetPCInfo().pcNo);
        }

        [Fact]
        public void DataFileFromWebWhenNoDatabase()
        {
            string examXml = dir + "web.xml";
            // Moving the exam XML out of the subject folder means reading the paper list must
            // download it from the server below.
            File.Move(kmDir + "289037.rar", examXml);
            // Binding port 0 lets the system pick a free port; the listener is stopped so
            // HttpListener can take that port.
            TcpListener free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            string url = "http://127.0.0.1:" + ((IPEndPoint)free.LocalEndpoint).Port + "/";
            free.Stop();
            HttpListener web = new HttpListener();
            web.Prefixes.Add(url);
            web.Start();
            // Downloads log here; the folder is deleted afterwards only if the test created it.
            string logDir = Path.Combine(Application.StartupPath, "tmpdata");   // 取文件的日志
            bool hadLog = Directory.Exists(logDir);
            Task.Run(() =>
            {
                while (web.IsListening)
                {
                    HttpListenerContext ctx = web.GetContext();
                    string path = ctx.Request.Url.AbsolutePath;
                    // Answers urltest.ini with "success" and serves the exam XML at its subject
                    // path; anything else gets 404.
                    byte[] body = path == "/urltest.ini" ? Encoding.ASCII.GetBytes("success")
                        : path == "/zxrddata/zxrditdata/areadata/08hb/289037.rar" ? File.ReadAllBytes(examXml) : null;
                    if (body == null) ctx.Response.StatusCode = 404;
                    else ctx.Response.OutputStream.Write(body, 0, body.Length);
                    ctx.Response.Close();
                }
            });
            try
            {
                BesideExe("itzfile.ico", url);
                // Allows web downloads for this test; the constructor had set "NoData".
                CommonData.webBackResult = "";
                new InitializationManager().GetConnStr("TEACHER");
                Assert.Equal(url, CommonData.fileWebUrl);
                // The missing exam XML is fetched and parsed, and the downloaded copy stays in the
                // subject folder.
                Assert.Equal("第二套", new ExaminationService().GetExamListFromXml()[1].eName);
                Assert.True(File.Exists(kmDir + "289037.rar"));
                // 下载中途连接被重置：不留下半个文件，下次还会再下载
                string unitFile = kmDir + "289036.rar";
                File.Delete(unitFile);
                TcpListener broken = new TcpListener(IPAddress.Loopback, 0);
                broken.Start();
                Task.Run(() =>
                {
                    using (Socket s = broken.AcceptSocket())
                    {
                        s.Receive(new byte[4096]);
                        // Promises 100000 bytes but sends only 10.
                        s.Send(Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Length: 100000\r\n\r\n0123456789"));
                        // Waits up to two seconds for the download to create the file, so the
                        // reset comes after a partial file exists.
                        for (int i = 0; i < 100 && !File.Exists(unitFile); i++) System.Threading.Thread.Sleep(20);
                        // Linger on with a zero timeout makes the close at the end of using send a
                        // reset instead of a normal shutdown.
                        s.LingerState = new LingerOption(true, 0);
                    }
                });
                CommonData.fileWebUrl = "http://127.0.0.1:" + ((IPEndPoint)broken.LocalEndpoint).Port + "/";
                // The interrupted download gives 0 and leaves no partial file.
                Assert.Equal(0, DataFileService.initFileFromDataOrWeb("289036", "08hb"));
                Assert.False(File.Exists(unitFile));
                broken.Stop();
            }
            finally
            {
                // Closing the listener ends the serving loop, which runs only while IsListening.
                web.Close();
                if (!hadLog) Directory.Delete(logDir, true);
                CommonData.fileWebUrl = CommonData.itexamUrl = "http://localhost/";
            }
        }
    }
}
