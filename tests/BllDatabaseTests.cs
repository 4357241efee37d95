/*
 * Exercises the business layer's teacher-side database work against a running server, using the
 * connection string InitializationManager builds for "TEACHER". xUnit creates a new instance for
 * every test, so the constructor resets the shared static CommonData to teacher mode with a fresh
 * temporary data folder each time, undoing whatever another test left there. Each test inserts
 * rows tagged "dbtest", checks what the managers and services return, and removes those rows in a
 * finally block, so a failed assertion still leaves the tables as it found them. Tests that point
 * CommonData at another connection or mode set it back before they end.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using BLL;
using BLL.TDAL;
using Common;
using Models;
using Xunit;

namespace Tests
{
    /// <summary>
    /// BLL 的教师机数据库工作，连 127.0.0.1 上的 zxrdtser（database/startdb.sh 启动）。
    /// 测试数据用 "dbtest" 开头；kaoshi、examination 两张表由测试清空，其余只删自己写的。
    /// </summary>
    public class BllDatabaseTests : IDisposable
    {
        /// <summary>
        /// Copy of the working connection string; tests derive a bad-port variant from it and
        /// restore CommonData.conStringJiaoData to it after pointing that shared field elsewhere.
        /// </summary>
        private readonly string conn;
        /// <summary>
        /// Field initializers run before the constructor body, so this object exists before
        /// CommonData.dataPath is switched to the new temporary folder.
        /// </summary>
        private readonly NewFiles newFiles = new NewFiles();

        public BllDatabaseTests()
        {
            // Teacher mode; Users_teacher_reads_table_student_gets_default shows that user lookups
            // read the table only in this mode.
            CommonData.isSerTeacher = true;
            // CommonData is static, so values another test class sets, such as a subject code,
            // would otherwise carry into these tests.
            CommonData.kmdm = "";
            CommonData.dataPath = TestSetup.NewTempDir();
            // Clears the "nocon" value the file tests leave here to mean there is no teacher
            // database.
            CommonData.connBackResult = "";
            CommonData.webBackResult = "NoData"; // 数据库取不到时不去网上下载
            // The managers read the shared conStringJiaoData, not this field; both start equal,
            // and conn stays unchanged as the value to restore.
            conn = CommonData.conStringJiaoData = new InitializationManager().GetConnStr("TEACHER");
        }

        // 测试中写下的日志、参数文件都删掉
        public void Dispose()
        {
            newFiles.Delete();
        }

        [Fact]
        public void Connection_success_and_nocon()
        {
            // GetConSuccess reports the outcome as a word rather than throwing: "success" when it
            // can connect, "nocon" when nothing listens on the port.
            Assert.Equal("success", new SysParaManager().GetConSuccess(conn));
            // Replace changes the string only when conn holds ";port=<data port>;" exactly as
            // StartData reports it; otherwise noServer equals conn and the next assertion fails.
            string noServer = conn.Replace(";port=" + new StartData().getSerDataPortString() + ";", ";port=1;");
            Assert.Equal("nocon", new SysParaManager().GetConSuccess(noServer));
        }

        [Fact]
        public void TeacherParameter_insert_update_read()
        {
            try
            {
                // The test expects 2 both when the row is inserted here and when it is updated on
                // the next call.
                Assert.Equal(2, new SysParaManager().SetJiaoSysValue("dbtestPara", "甲"));
                Assert.Equal("甲", SysParaManager.GetJiaoSysValue("dbtestPara"));
                Assert.Equal(2, new SysParaManager().SetJiaoSysValue("dbtestPara", "乙"));
                Assert.Equal("乙", SysParaManager.GetJiaoSysValue("dbtestPara"));
                // A key with no row reads as the empty string, not null.
                Assert.Equal("", SysParaManager.GetJiaoSysValue("dbtestNone"));
            }
            finally
            {
                MySql_Helper.Update(conn, "DELETE FROM parainfo WHERE paraName='dbtestPara'");
            }
        }

        /// <summary>
        /// Builds a complete exam record; memo is what SaveKaoshi matches on, and starttime is the
        /// current time, so records built in one test differ only by the given fields.
        /// </summary>
        private static Kaoshi Ks(string memo, string userNo, string state, string score)
        {
            return new Kaoshi { userNo = userNo, userName = "张三", userClass = "1", pcName = "pc", pcIP = "10.255.0.9", starttime = new StringOper().Time2Str(), state = state, ques = "卷", score = score, memo = memo, scorelist = "1,2", userMemo = "" };
        }

        [Fact]
        public void ExamRecords_save_repeat_delete()
        {
            KaoshiManager km = new KaoshiManager();
            // Empties kaoshi first, so the counts and Assert.Single calls below see only this
            // test's rows.
            km.DelKaoshiALL();
            Assert.Equal(1, KaoshiManager.SaveKaoshi(Ks("dbtest-m1", "dbtest-u1", "连接", "0")));
            Assert.Equal(1, KaoshiManager.SaveKaoshi(Ks("dbtest-m1", "dbtest-u1", "交卷", "90"))); // 同一 memo：更新
            // 连不上数据库时不报告已保存
            CommonData.conStringJiaoData = conn.Replace(";port=" + new StartData().getSerDataPortString() + ";", ";port=1;");
            // With the bad port SaveKaoshi returns 0 rather than throwing, and dbtest-m9 never
            // reaches the table, as the Single below confirms.
            Assert.Equal(0, KaoshiManager.SaveKaoshi(Ks("dbtest-m9", "dbtest-u9", "交卷", "90")));
            CommonData.conStringJiaoData = conn;
            Kaoshi k = Assert.Single(KaoshiManager.GetKaoshiList());
            Assert.Equal("交卷|90|dbtest-u1", k.state + "|" + k.score + "|" + k.userNo);
            // The test expects overtime to be filled in on the record saved with state 交卷.
            Assert.NotEqual("", k.overtime);

            // CheckRepeat gives 1 for a user with a record until RepeatUser has been called on
            // that user, after which it gives 0.
            Assert.Equal(1, KaoshiManager.CheckRepeat("dbtest-u1"));
            Assert.Equal(1, km.RepeatUser("dbtest-u1"));
            Assert.Equal(0, KaoshiManager.CheckRepeat("dbtest-u1"));

            KaoshiManager.SaveKaoshi(Ks("dbtest-m2", "dbtest-u2", "交卷", "80"));
            KaoshiManager.SaveKaoshi(Ks("dbtest-m3", "dbtest-u3", "交卷", "70"));
            // Items may be wrapped in single or double quotes; the test expects both forms to
            // match and 2 rows deleted.
            Assert.Equal(2, km.DelKaoshiByNoList("'dbtest-m2',\"dbtest-m3\""));
            Assert.Equal("dbtest-m1", Assert.Single(KaoshiManager.GetKaoshiList()).memo);
            Assert.Equal(1, km.DelKaoshiALL());
            // An empty table gives null rather than an empty list.
            Assert.Null(KaoshiManager.GetKaoshiList());
        }

        [Fact]
        public void ExamRecords_backup_csv_and_move_to_history()
        {
            KaoshiManager km = new KaoshiManager();
            km.DelKaoshiALL();
            for (int i = 1; i <= 5; i++) KaoshiManager.SaveKaoshi(Ks("dbtest-h" + i, "dbtest-u" + i, "交卷", "60"));
            string bkDir = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "/zxrdbk";
            Directory.CreateDirectory(bkDir);
            // Files already in the shared backup folder are remembered, so Except picks out only
            // the file this backup writes, and only that file is deleted.
            string[] oldFiles = Directory.GetFiles(bkDir);
            try
            {
                km.BackUPKaoshi();
                string csv = Assert.Single(Directory.GetFiles(bkDir, "sco*.csv").Except(oldFiles));
                string[] lines = File.ReadAllLines(csv);
                File.Delete(csv);
                Assert.Equal(7, lines.Length); // 表头、5 条记录、备份时间
                // lines[5] holding dbtest-u5 means the fifth saved record comes fifth after the
                // header line.
                Assert.Contains(",dbtest-u5,", lines[5]);

                // KaoshiToHis returns the number moved; afterwards kaoshi is empty and
                // historykaoshi holds the five rows, which finally removes by memo prefix.
                Assert.Equal(5, km.KaoshiToHis());
                Assert.Null(KaoshiManager.GetKaoshiList());
                Assert.Equal(5, km.GetLsKaoshiList().Count(k => k.memo.StartsWith("dbtest-h")));
            }
            finally
            {
                km.DelKaoshiALL();
                MySql_Helper.Update(conn, "DELETE FROM historykaoshi WHERE memo LIKE 'dbtest-h%'");
            }
        }

        [Fact]
        public void StudentMachines_save_list_top5_delete()
        {
            // ipCount is the machine count before the test, so the later check holds whatever
            // machines already exist; deleted is assigned in finally, which always runs first, so
            // reading it after the try is allowed.
            int ipCount = StringOper.ObjectToInt(SysCurPCManager.getPcCountAndDelOldIP()), deleted;
            try
            {
                // The test expects the first save of a new machine to set pcLogTime and pcLast to
                // the same value.
                SysCurPCManager.SaveSysPC(new SysPC { pcId = "temp", pcNo = "dbtest-pc0", pcName = "甲机", pcIP = "10.255.0.0" });
                SysPC p = SysCurPCManager.GetSysPcByNo("dbtest-pc0");
                Assert.Equal(p.pcLogTime, p.pcLast);
                p.pcName = "甲机改";
                p.pcCode = StringOper.GetGallaroHashFromString(p.pcNo); // 教师机定时器这样重存
                // Saving the record read back updates that row: pcId stays, name and pcCode
                // change.
                SysCurPCManager.SaveSysPC(p);
                SysPC q = Assert.Single(SysCurPCManager.GetSysPCList(), x => x.pcNo == "dbtest-pc0");
                Assert.Equal(p.pcId + "|甲机改|" + p.pcCode, q.pcId + "|" + q.pcName + "|" + q.pcCode);

                for (int i = 1; i <= 5; i++) SysCurPCManager.SaveSysPC(new SysPC { pcId = "temp", pcNo = "dbtest-pc" + i, pcIP = "10.255.0." + i });
                // The test expects the five last saved machines, newest first; dbtest-pc0, saved
                // before them, is left out.
                Assert.Equal("dbtest-pc5,dbtest-pc4,dbtest-pc3,dbtest-pc2,dbtest-pc1", string.Join(",", SysCurPCManager.GetTop5SysPC().Select(x => x.pcNo)));
                Assert.Equal((ipCount + 6).ToString(), SysCurPCManager.getPcCountAndDelOldIP());
            }
            finally
            {
                // The numbers go in as a comma list with a trailing comma, converted by
                // StrListToZxJson; all six rows, dbtest-pc0 included, are expected to go.
                deleted = new SysCurPCManager().DelPCByNoList(StringOper.StrListToZxJson("dbtest-pc0,dbtest-pc1,dbtest-pc2,dbtest-pc3,dbtest-pc4,dbtest-pc5,"));
            }
            Assert.Equal(6, deleted);
            Assert.Null(SysCurPCManager.GetSysPcByNo("dbtest-pc0"));
        }

        private static Examination Paper(string name)
        {
            // eQNoList holds groups split by ASCII commas: "3-5" is a range and "2，7" lists
            // choices split by a full-width comma, so one draw can give "4,7" and another "3,2".
            return new Examination { eName = name, eNum = 2, eQNoList = "3-5,2，7", eClassList = "A,B", eValueList = "5,5", eTime = 600, eTypeList = "A,B", eTypeNum = "1,1" };
        }

        // 每组抽一个号："3-5" 中一个，"2，7" 中一个
        private static void AssertDrawn(string qNoList)
        {
            string[] nos = qNoList.Split(',');
            Assert.Equal(2, nos.Length);
            Assert.Contains(nos[0], new[] { "3", "4", "5" });
            Assert.Contains(nos[1], new[] { "2", "7" });
        }

        private int NextENo()
        {
            // The test expects a newly added paper to get eNo equal to the largest eId plus 10000;
            // with MAX(eId) at 12 the next paper is 10012. Each add raises MAX(eId), so this is
            // read just before the add it predicts.
            return StringOper.ObjectToInt(MySql_Helper.GetSingleResult(conn, "SELECT MAX(eId) FROM examination")) + 10000;
        }

        [Fact]
        public void Papers_add_modify_current_draw_delete()
        {
            ExaminationManager em = new ExaminationManager();
            // -1 removes every paper not marked eFixed, as the end of the test shows.
            em.DelJiaoExam(-1);
            // A fixed paper that DelJiaoExam(-1) must not remove and UpJiaoCurExam must not make
            // current.
            MySql_Helper.Update(conn, "INSERT INTO examination(eNo,eName,eFixed) VALUES(9001,'dbtest固定卷',1)");
            try
            {
                int eNoA = NextENo();
                Assert.Equal(1, em.AddModiJiaoExam(Paper("甲卷")));
                Examination a = em.GetExamByJiaoeNo(eNoA);
                // eLastTime keeps the group list exactly as given, while eQNoList holds the
                // numbers drawn from it.
                Assert.Equal("甲卷|3-5,2，7", a.eName + "|" + a.eLastTime);
                AssertDrawn(a.eQNoList);
                a = Paper("甲卷改");
                a.eNo = eNoA;
                // The second argument 1 makes the call update the paper whose eNo is set instead
                // of adding one.
                Assert.Equal(1, em.AddModiJiaoExam(a, 1));
                Assert.Equal("甲卷改", em.GetExamByJiaoeNo(eNoA).eName);
                int eNoB = NextENo();
                em.AddModiJiaoExam(Paper("乙卷"));

                // Without the second argument a paper becomes the only current one; with 1 it
                // joins those already current.
                em.UpJiaoCurExam(eNoA);
                Assert.Equal(new[] { eNoA }, em.GetJCurExamList().Select(x => x.eNo));
                em.UpJiaoCurExam(eNoB, 1);
                Assert.Equal(2, em.GetJCurExamList().Count);
                em.UpJiaoCurExam(eNoB);
                em.UpJiaoCurExam(9001, 1); // 固定卷不能成为当前试卷
                Assert.Equal(new[] { eNoB }, em.GetJCurExamList().Select(x => x.eNo));

                // The test expects number 300 to give the single current paper, renumbered 300 and
                // drawn afresh from its group list.
                Examination t = new ExaminationService().GetExamByNo(300);
                Assert.Equal("300|乙卷", t.eNo + "|" + t.eName);
                AssertDrawn(t.eQNoList);

                Assert.Equal(1, em.DelJCurExamList());
                Assert.Null(em.GetJCurExamList());
                Assert.Null(new ExaminationService().GetExamByNo(300));
                // Both added papers go; the fixed paper 9001 survives and is removed by number in
                // finally.
                Assert.Equal(2, em.DelJiaoExam(-1));
                Assert.Null(em.GetJiaoExamList());
                Assert.Equal("dbtest固定卷", em.GetExamByJiaoeNo(9001).eName);
            }
            finally
            {
                em.DelJiaoExam(-1);
                em.DelJiaoExam(9001);
            }
        }

        [Fact]
        public void Users_teacher_reads_table_student_gets_default()
        {
            SysUserService us = new SysUserService();
            // The argument is a row of quoted SQL values, number first; one row is expected.
            Assert.Equal(1, us.AddUserFromExcel("'dbtest-u9','王五','3','男',''"));
            try
            {
                SysUser u = us.GetUserByNo("dbtest-u9");
                Assert.Equal("王五|3", u.userName + "|" + u.userClass);
                // A number with no row still gives a user object with a fixed userNo, not null.
                Assert.Equal("863170666", us.GetUserByNo("dbtest-none").userNo);
                // In student mode the lookup does not read the table: it returns a default user
                // built on the requested number.
                CommonData.isSerTeacher = false;
                u = us.GetUserByNo("dbtest-u9");
                Assert.Equal("dbtest-u9|123456|1|00000", u.userNo + "|" + u.userPwd + "|" + u.userClass + "|" + u.userMemo);
            }
            finally
            {
                CommonData.isSerTeacher = true;
                us.DelUserByNoList("'dbtest-u9'");
            }
        }

        [Fact]
        public void DataFiles_upload_download_replace()
        {
            // 教师机为题型建 datafile_<题型> 表（复制 datafile_0）
            MySql_Helper.Update(conn, "CREATE TABLE IF NOT EXISTS datafile_tqz LIKE datafile_0");
            try
            {
                byte[] content = System.Text.Encoding.ASCII.GetBytes("dbtest data file content");
                string file1 = ConfigFile.getFullFilePathByClassCode("tqz001", "tqz");
                File.WriteAllBytes(file1, content);
                File.WriteAllBytes(ConfigFile.getFullFilePathByClassCode("tqz002", "tqz"), content);
                string md5 = FileSystemOperation.GetMD5FromFile(file1);
                // tqz001's entry carries the file's real MD5; tqz002's is a 32-character value
                // that does not match its file, so only tqz001 is taken.
                File.WriteAllText(ConfigFile.getMd5ListFile("tqz"), "<Files><File><fCode>tqz001</fCode><fMd5>" + md5
                    + "</fMd5></File><File><fCode>tqz002</fCode><fMd5>" + new string('0', 32) + "</fMd5></File></Files>");

                Assert.Equal(2, new DataFileService().initDataFromXml("tqz")); // 只上传 MD5 对得上的 tqz001
                Assert.Equal(md5, DataFileService.getDataFileMd5("tqz001", "tqz"));
                Assert.Equal("", DataFileService.getDataFileMd5("tqz002", "tqz"));

                // An empty data folder makes downFileList fetch the files from the database; file1
                // is rebuilt because the path depends on dataPath.
                CommonData.dataPath = TestSetup.NewTempDir();
                file1 = ConfigFile.getFullFilePathByClassCode("tqz001", "tqz");
                Assert.Equal(2, new DataFileService().downFileList("tqz"));
                Assert.Equal(content, File.ReadAllBytes(file1));

                File.WriteAllText(file1, "changed locally");
                // The locally changed copy is replaced by the database copy, and 1 is returned.
                Assert.Equal(1, DataFileService.initFileFromDataOrWeb("tqz001", "tqz"));
                Assert.Equal(content, File.ReadAllBytes(file1));

                // sysdll 的文件上传到共用的 sysfile 表
                File.WriteAllBytes(ConfigFile.getFullFilePathByClassCode("dbtest.dll", "sysdll"), content);
                File.WriteAllText(ConfigFile.getMd5ListFile("sysdll"), "<Files><File><fCode>dbtest.dll</fCode><fMd5>" + md5 + "</fMd5></File></Files>");
                Assert.Equal(2, new DataFileService().initDataFromXml("sysdll"));
                Assert.Equal(md5, MySql_Helper.GetSingleResult(conn, "SELECT md5 FROM sysfile WHERE fileName='dbtest.dll'"));
            }
            finally
            {
                MySql_Helper.Update(conn, "DROP TABLE datafile_tqz");
                MySql_Helper.Update(conn, "DELETE FROM sysfile WHERE fileName='dbtest.dll'");
            }
        }
    }
}
