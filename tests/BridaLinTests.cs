/*
 * Drives the teacher window FrmTeacher from start to finish against the teacher database and a
 * throwaway subject folder beside the program. The constructor writes kmdm.txt in GB2312 and XML
 * files for question classes, system parameters and questions. It also clears the cached class and
 * unit lists in CommonData, snapshots every parainfo row and starts a message-box watcher that
 * answers Yes. Each test seeds rows marked with a random per-instance prefix, opens the window and
 * waits for its start timer. It then reaches private controls through reflection and calls their
 * protected On* handlers to act like a user. Dispose puts parainfo back to the snapshot and
 * deletes only marked rows and newly created files.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using Timer = System.Windows.Forms.Timer;
using System.Windows.Forms;
using BLL;
using BLL.TDAL;
using BridaLin;
using Common;
using Models;
using MySql.Data.MySqlClient;
using Xunit;

namespace Tests
{
    /// <summary>
    /// 教师机 FrmTeacher：打开后的数据、组卷发送、删记录、导出、试题结构、注册、应用程序位置
    /// </summary>
    public class BridaLinTests : IDisposable
    {
        // 关框定时器答“是”：确认框照做，提示框照样关掉
        private readonly List<string> boxes;
        /// <summary>
        /// Paths are built by concatenation onto this slash-terminated prefix, so every use appends
        /// a relative path directly.
        /// </summary>
        private static readonly string dir = Application.StartupPath + "/";
        /// <summary>
        /// Field initialisers run before the constructor body, so this records what already sits
        /// beside the program before the constructor writes its files; Dispose removes only later
        /// additions.
        /// </summary>
        private readonly NewFiles newFiles = new NewFiles();
        /// <summary>
        /// "bl" plus eight hex digits of a fresh GUID prefixes every memo, machine number and paper
        /// name this instance seeds, so the LIKE tag% deletes in Dispose touch only this test's
        /// rows.
        /// </summary>
        private readonly string tag = "bl" + Guid.NewGuid().ToString("N").Substring(0, 8);
        /// <summary>
        /// Also handed to CommonData in the constructor, so the window under test and these helpers
        /// use the same database.
        /// </summary>
        private readonly string conn = new InitializationManager().GetConnStr("TEACHER");
        /// <summary>
        /// Snapshot of parainfo taken before any test code runs; Dispose compares against it.
        /// </summary>
        private readonly Dictionary<string, string> startParas;
        /// <summary>
        /// Null until Open runs; Dispose checks for null.
        /// </summary>
        private FrmTeacher frm;

        public BridaLinTests()
        {
            // Uses the same tzxk code that appears in brackets in kmdm.txt below.
            string area = dir + "zxrddata/zxrditdata/areadata/tzxk/";
            Directory.CreateDirectory(area);
            Directory.CreateDirectory(dir + "zxrddata/zxrditdata/A01");
            File.WriteAllText(dir + "kmdm.txt", "测试科目[tzxk]", Encoding.GetEncoding("GB2312"));
            // dClassList A01,B01 pairs position by position with dTypeNum 3,1 and dValueList 2,4;
            // the defaults test expects A01,B01 and 2,4 back from these.
            File.WriteAllText(area + "289023.rar", Xml("SysParas", "<SysPara><paraName>maxpc</paraName><paraValue>30</paraValue></SysPara>"
                + "<SysPara><paraName>dClassList</paraName><paraValue>A01,B01</paraValue></SysPara>"
                + "<SysPara><paraName>dTypeNum</paraName><paraValue>3,1</paraValue></SysPara><SysPara><paraName>dValueList</paraName><paraValue>2,4</paraValue></SysPara>"));
            // D01 is the only class given a program name; the app-path test finds its button by
            // the name 文字录入 and expects settings keyed by D01.
            File.WriteAllText(area + "289035.rar", Xml("QuesClasss", QClass("A01", "单选题", "NULL", "01") + QClass("B01", "判断题", "NULL", "02")
                + QClass("D01", "文字录入", "notepad.exe", "03")));
            // One A01 question whose description the paper test expects in the preview list and
            // the current-question box.
            File.WriteAllText(dir + "zxrddata/zxrditdata/A01/289101.rar", Xml("QChoices", "<QChoice><qNo>1</qNo><qDescription>第一题</qDescription></QChoice>"));
            // 像新启动的程序一样，题型、单元不用上一个测试留下的
            CommonData.AllQClassList = null;
            CommonData.AllUnitList = null;
            // Set before any window is created so the program's shared connection string points at
            // the test database.
            CommonData.conStringJiaoData = conn;
            // Taken after the files are written but before any test changes parameters.
            startParas = Paras();
            // Yes confirms prompts such as the deletion question; tests assert on the collected
            // "title|text" entries.
            boxes = TestSetup.WatchMessageBoxes(DialogResult.Yes);
        }

        public void Dispose()
        {
            frm?.Dispose();
            // Re-reads parainfo and reconciles with the snapshot: keys added during the test are
            // deleted and changed values are restored; rows the test deleted are not recreated.
            foreach (KeyValuePair<string, string> p in Paras())
            {
                if (!startParas.ContainsKey(p.Key)) Sql("DELETE FROM parainfo WHERE paraName=@n", p.Key);
                else if (startParas[p.Key] != p.Value) Sql("UPDATE parainfo SET paraValue=@v WHERE paraName=@n", p.Key, startParas[p.Key]);
            }
            // Only rows whose marker column starts with this instance's tag are removed.
            Sql("DELETE FROM kaoshi WHERE memo LIKE @n", tag + "%");
            Sql("DELETE FROM syspc WHERE pcNo LIKE @n", tag + "%");
            Sql("DELETE FROM examination WHERE eName LIKE @n", tag + "%");
            // Removes the constructor's files and folders too, but only those that did not exist
            // when the fields were initialised.
            newFiles.Delete();
        }

        private static string Xml(string root, string body)
        {
            // The body is pasted verbatim with no escaping, so callers pass ready-made XML.
            return "<?xml version=\"1.0\" encoding=\"utf-8\"?><" + root + ">" + body + "</" + root + ">";
        }

        private static string QClass(string qClass, string name, string exe, string code)
        {
            // "NULL" is passed as literal text for classes without a program.
            return "<QuesClass><qClass>" + qClass + "</qClass><qCName>" + name + "</qCName><qExeShortName>" + exe + "</qExeShortName><qNumCode>" + code + "</qNumCode></QuesClass>";
        }

        private void Sql(string sql, string n, string v = "")
        {
            // Both @n and @v are always bound; statements that reference only @n leave @v unused.
            MySql_Helper.Update(conn, sql, new[] { new MySqlParameter("@n", n), new MySqlParameter("@v", v) });
        }

        private Dictionary<string, string> Paras()
        {
            Dictionary<string, string> paras = new Dictionary<string, string>();
            // The using block disposes the reader; if a paraName repeats, the later row overwrites
            // the earlier one.
            using (MySqlDataReader r = MySql_Helper.GetReader(conn, "SELECT paraName, paraValue FROM parainfo"))
            {
                while (r.Read()) paras[r.GetString(0)] = r["paraValue"].ToString();
            }
            return paras;
        }

        private void SeedKaoshi(string memo, string scorelist = "")
        {
            // userNo is memo plus "no", which is why the export test looks for tag + "ano".
            KaoshiManager.SaveKaoshi(new Kaoshi { userNo = memo + "no", score = "10", memo = memo, scorelist = scorelist });
        }

        private int SeedPaper()
        {
            // A one-question paper: question 1 of class A01 with value 2.
            new ExaminationManager().AddModiJiaoExam(new Examination
            {
                eName = tag + "卷", eNum = 1, eQNoList = "1", eClassList = "A01", eValueList = "2", eTime = 1800, eTypeList = "R", eTypeNum = "1"
            });
            // Looks the paper up by its marked name to learn the eNo assigned on save; Single
            // throws if that name exists more than once.
            return new ExaminationManager().GetJiaoExamList().Single(x => x.eName == tag + "卷").eNo;
        }

        // 像程序启动一样：显示窗口，等 timerStart 跑完 FirstLoadData
        private void Open()
        {
            // Pumps messages until the private timerStart is disabled, so assertions see the data
            // it loads. The loop has no timeout and waits for as long as the timer stays enabled.
            frm = new FrmTeacher();
            frm.Show();
            while (Get<Timer>("timerStart").Enabled)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(20);
            }
        }

        private T Get<T>(string name)
        {
            // Reads a private instance field by name; a misspelt name makes GetField return null
            // and the call throws.
            return (T)typeof(FrmTeacher).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(frm);
        }

        private static void Raise(object ctl, string method, EventArgs e)
        {
            // Picks the protected handler by the exact runtime type of e, so MouseEventArgs
            // selects OnMouseDown(MouseEventArgs), and invokes it as if the event had happened.
            ctl.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance, null, new[] { e.GetType() }, null).Invoke(ctl, new object[] { e });
        }

        private void Click(string button)
        {
            // Calling OnClick raises Click without the CanSelect check that PerformClick makes
            // first.
            Raise(Get<Button>(button), "OnClick", EventArgs.Empty);
        }

        private List<string> Column(string grid, string col)
        {
            // Appending "" turns null cell values into empty strings instead of throwing.
            return Get<DataGridView>(grid).Rows.Cast<DataGridViewRow>().Select(r => r.Cells[col].Value + "").ToList();
        }

        [Fact]
        public void OpensWithSavedMachinesRecordsPapersAndUnregistered()
        {
            SeedKaoshi(tag + "a");
            SysCurPCManager.SaveSysPC(new SysPC { pcId = "0", pcName = "pc1", pcNo = tag + "pc", pcIP = "10.0.0.9" });
            SeedPaper();
            Open();
            Assert.Contains(tag + "pc", Column("dGridPCList", "pcNo"));
            Assert.Contains(tag + "a", Column("dGridKaoshi", "memo"));
            Assert.Contains(tag + "卷", Column("dGridPaperList", "eName"));
            Assert.Equal("未注册", Get<Label>("lblIsReg").Text);
            // The private dataLoaded flag must already be set when timerStart stops.
            Assert.True(Get<bool>("dataLoaded"));
        }

        [Fact]
        public void PaperLoadedFromListSavedAndSentBecomesCurrent()
        {
            int eNo = SeedPaper();
            Open();
            DataGridView list = Get<DataGridView>("dGridPaperList");
            // The row is found by name because papers from earlier runs may also be listed.
            int row = Column("dGridPaperList", "eName").IndexOf(tag + "卷");
            list.ClearSelection();
            list.Rows[row].Selected = true;
            // The row is selected before OnCellClick is raised, so the handler sees both the
            // selection and the clicked row index.
            Raise(list, "OnCellClick", new DataGridViewCellEventArgs(0, row));
            // Loading the paper fills prePaperList with its one question, read from the A01 file
            // written in the constructor.
            Assert.Equal("第一题", Get<List<prePaper>>("prePaperList").Single().qDescription);
            // 点试卷结构的行头也预览这一题：.NET 这时发出列号为 -1 的 CellClick（Mono 不发）
            typeof(FrmTeacher).GetMethod("dGridPaperStructure_CellClick", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(frm, new object[] { Get<DataGridView>("dGridPaperStructure"), new DataGridViewCellEventArgs(-1, 0) });
            Assert.Equal("第一题", Get<TextBox>("txtCurQues").Text);
            Get<TextBox>("txtSelfExamName").Text = tag + "卷二";
            // Save takes the name typed above and Send follows it; the assertion checks that the
            // current exam list keeps the same eNo under the new name.
            Click("btnSelfQuesSave");
            Click("btnSelfQuesSend");
            Assert.Contains(new ExaminationManager().GetJCurExamList(), x => x.eNo == eNo && x.eName == tag + "卷二");
        }

        // 打开自定义试题结构，窗口出来后用它的字段做 act
        private void OnSubSet(Action<Func<string, object>> act)
        {
            // Started before the click; the assertions after OnSubSet rely on act having run by
            // the time Click returns.
            Timer edit = new Timer { Interval = 200 };
            edit.Tick += (s, e) =>
            {
                FrmSubSet sub = Application.OpenForms.OfType<FrmSubSet>().FirstOrDefault();
                // Keeps polling every 200 ms until FrmSubSet is open.
                if (sub == null) return;
                // Stopped before act so a tick during act's own message pumping cannot run it a
                // second time.
                edit.Stop();
                // act gets a lookup from a private field name to that field's value on the open
                // FrmSubSet.
                act(n => typeof(FrmSubSet).GetField(n, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(sub));
            };
            edit.Start();
            Click("btnSetSub");
        }

        [Fact]
        public void LiveRefreshKeepsChosenRecordsAndDeletingRemovesOnlyThose()
        {
            SeedKaoshi(tag + "a");
            SeedKaoshi(tag + "b");
            SeedKaoshi(tag + "c");
            Open();
            DataGridView grid = Get<DataGridView>("dGridKaoshi");
            grid.ClearSelection();
            // Only b is selected before the refresh.
            grid.Rows[Column("dGridKaoshi", "memo").IndexOf(tag + "b")].Selected = true;
            // One live-refresh tick runs between selecting and deleting; deleting must still
            // remove only b, so the refresh must not drop the chosen row.
            Raise(Get<Timer>("timerKsBrush"), "OnTick", EventArgs.Empty);
            Click("btnKaoDelSelect");
            List<string> memos = KaoshiManager.GetKaoshiList().Select(k => k.memo).ToList();
            Assert.DoesNotContain(tag + "b", memos);
            Assert.Contains(tag + "a", memos);
            Assert.Contains(tag + "c", memos);
            // The watcher answered Yes to the confirmation, and the final message reports one
            // deleted row.
            Assert.Contains("删除考试记录|已删除1条考试记录！", boxes);
        }

        [Fact]
        public void ExportWritesOneScoreColumnPerClass()
        {
            // Scores are "class score" items before "||" and details after it. Traced: the two A01
            // items share one column as 2;3, B01 gives 5, and 明细 goes to the detail column.
            SeedKaoshi(tag + "a", "A01 2,A01 3,B01 5||明细");
            Open();
            string file = TestSetup.NewTempDir() + "ks.csv";
            // 保存对话框打开后填上文件名并点保存
            Timer fill = new Timer { Interval = 200 };
            fill.Tick += (s, e) =>
            {
                // The dialog is matched by its type name, and only a form with an AcceptButton
                // qualifies.
                Form dlg = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name == "DialogForm" && f.AcceptButton != null);
                if (dlg == null) return;
                fill.Stop();
                // The ComboBox with TabIndex 1 is used as the file-name box.
                dlg.Controls.OfType<ComboBox>().Single(c => c.TabIndex == 1).Text = file;
                ((Button)dlg.AcceptButton).PerformClick();
            };
            fill.Start();
            // The export runs inside this call; the timer fills and accepts the dialog while it is
            // open.
            Get<ToolStripMenuItem>("ToolStripMenuItemKaoshiDaochu").PerformClick();
            string[] lines = File.ReadAllLines(file, Encoding.GetEncoding("GB2312"));
            // Headers are checked in GB2312: score, then one column per class in class order, then
            // details.
            Assert.EndsWith(",成绩,单选题,判断题,成绩明细", lines[0]);
            // The row for userNo tag + "ano" has score 10 ahead of the per-class columns.
            Assert.EndsWith(",10,2;3,5,明细", lines.Single(l => l.Contains(tag + "ano")));
        }

        [Fact]
        public void SubSetShowsSavedStructureAndSavesItLocallyAndToDatabase()
        {
            Open();
            Dictionary<string, string> saved = new Dictionary<string, string>
            {
                { "uClassList", "A01,B01" }, { "uTypeNum", "2,1" }, { "uValueList", "2,5" }, { "uTime", "30" }, { "uSelf", "1" }
            };
            // Written to the teacher-side parameters before the dialog opens, so the dialog shows
            // them.
            foreach (KeyValuePair<string, string> p in saved) new SysParaManager().SetJiaoSysValue(p.Key, p.Value);
            List<decimal> shown = null;
            OnSubSet(field =>
            {
                List<NumericUpDown> nums = ((SplitContainer)field("splitConSelf")).Panel1.Controls.OfType<NumericUpDown>().ToList();
                shown = nums.Select(n => n.Value).ToList();
                nums[0].Value = 4;
                Raise(field("btnSetfSave"), "OnClick", EventArgs.Empty);
            });
            // Only two number boxes appear, one per class in uClassList, holding uTypeNum 2,1.
            Assert.Equal(new decimal[] { 2, 1 }, shown);
            // After saving with the first box at 4, both lists come back with a trailing comma
            // ("4,1,", "2,5,"), while uClassList, uTime and uSelf keep their values.
            saved["uTypeNum"] = "4,1,";
            saved["uValueList"] = "2,5,";
            foreach (KeyValuePair<string, string> p in saved)
            {
                // Each value must match both through GetSysValue and GetJiaoSysValue, the local
                // and database copies named in the test.
                Assert.Equal(p.Value, SysParaManager.GetSysValue(p.Key));
                Assert.Equal(p.Value, SysParaManager.GetJiaoSysValue(p.Key));
            }
        }

        [Fact]
        public void SubSetDefaultsAppliedToStudentsSavesTheShownRows()
        {
            Open();
            OnSubSet(field =>
            {
                // The defaults come from dClassList, dTypeNum and dValueList written in the
                // constructor.
                Raise(field("btnSelfDefault"), "OnClick", EventArgs.Empty);
                ((CheckBox)field("checkUserSub")).Checked = true;
                ((SplitContainer)field("splitConSelf")).Panel1.Controls.OfType<NumericUpDown>().First().Value = 5;
                Raise(field("btnSetfSave"), "OnClick", EventArgs.Empty);
            });
            // With the first box at 5, uTypeNum becomes "5,1," while the values stay at the
            // defaults "2,4,".
            Assert.Equal("A01,B01", SysParaManager.GetJiaoSysValue("uClassList"));
            Assert.Equal("5,1,", SysParaManager.GetJiaoSysValue("uTypeNum"));
            Assert.Equal("2,4,", SysParaManager.GetSysValue("uValueList"));
        }

        [Fact]
        public void RegisterWithWrongCodeSaysSoAndStaysUnregistered()
        {
            Open();
            Get<CheckBox>("checkAgreement").Checked = true;
            Get<TextBox>("txtRegName").Text = "测试学校" + tag;
            Get<TextBox>("txtRegKhh").Text = "AB12345";
            Get<TextBox>("txtRegSqm").Text = "12345678";
            Click("btnReg");
            // The box has an empty title, so the entry starts with "|".
            Assert.Contains("|授权码有错误，请仔细认真检查后重新输入！", boxes);
            // pcIsReg on the shared current PC stays 0.
            Assert.Equal(0, CommonData.curPC.pcIsReg);
        }

        [Fact]
        public void AppPathButtonSavesProgramPathForItsClass()
        {
            Open();
            // The file only has to exist; its name matches the notepad.exe given to D01.
            string exe = TestSetup.NewTempDir() + "notepad.exe";
            File.WriteAllText(exe, "");
            Button app = Get<Panel>("panSetApp").Controls.OfType<Button>().Single(b => b.Text == "文字录入");
            // A right-button mouse-down on the class button chooses it for path setting, which
            // label13 reports.
            Raise(app, "OnMouseDown", new MouseEventArgs(MouseButtons.Right, 1, 0, 0, 0));
            Assert.Equal("正在设置：文字录入", Get<Label>("label13").Text);
            Get<TextBox>("txtSetAppPath").Text = exe;
            Get<CheckBox>("checkExePath").Checked = true;
            Click("btnSetAppPath");
            // The path ends up in three places: the local exe-name file under D01, the teacher
            // parameter exePath_D01, and the button Tag as "class|path".
            Assert.Equal(exe, FileSystemOperation.GetValueFromSimDataFile(new ConfigFile().getQuesClassExeNameFile(), "D01"));
            Assert.Equal(exe, SysParaManager.GetJiaoSysValue("exePath_D01"));
            Assert.Equal("D01|" + exe, app.Tag);
        }
    }
}
