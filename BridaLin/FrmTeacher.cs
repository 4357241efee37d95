/*
 * Main window of the teacher-side program. It covers registration, student machine and exam record
 * lists, paths for candidate folders and applications, and starting or stopping helper processes.
 * The constructor loads the subject code, the connection string and the current machine's
 * registration record into the static CommonData. A one-shot timer then imports data and fills the
 * grids. While the machine is registered, timerRegUser keeps counting online student machines and
 * refreshing their hash codes. Settings go through SysParaManager under keys that FirstLoadData
 * reads back. Closing stops the timers, backs up exam records and closes the helper executables.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.IO;
using System.Runtime.InteropServices;
using Models;
using BLL;
using BLL.TDAL;
using Common;
using System.Diagnostics;
using BLL.Reg;


namespace BridaLin
{
    public partial class FrmTeacher : Form
    {
        private List<prePaper> prePaperList = new List<prePaper>();
        private bool isEditExam = false;
        private int askQuesAgin = 1;
        private bool dataLoaded = false;
        /// <summary>
        /// Standard file-dialog filter: pairs of display text and pattern separated by '|', giving
        /// three choices (xls, xlsx, csv).
        /// </summary>
        private string excelFilter = "Excel文件(*.xls)|*.xls|Excel文件(*.xlsx)|*.xlsx|CSV文件(*.csv)|*.csv";
        /// <summary>
        /// Set to 1 just before this.Close() after writing the CC registration, so
        /// FrmTeacher_FormClosing skips both its confirmation and its whole shutdown block.
        /// </summary>
        private int exitForce = 0;
        /// <summary>
        /// Re-entry guard for RegOnline: 1 while a registration dialog is open, so a second call
        /// returns before opening another one.
        /// </summary>
        private int isRegging = 0;
        /// <summary>
        /// Handle of the window found by title in lblCurIP_DoubleClick, kept after that handler
        /// returns.
        /// </summary>
        private IntPtr frmHwnd = IntPtr.Zero;
        /// <summary>
        /// Online student machine count from the last query, refreshed on every 30th tick of
        /// timerRegUser but shown on every tick.
        /// </summary>
        private int lastPcCount = 0;
        /// <summary>
        /// Limit read from the "maxpc" parameter, loaded in the constructor and again after a
        /// successful registration.
        /// </summary>
        private int maxCount = 0;
        /// <summary>
        /// Tick counter for timerRegUser. It is reset to 0 once it passes 30000, so the 3000th-tick
        /// reload comes back around after each wrap.
        /// </summary>
        private int maxtimes = 0;

        /// <summary>
        /// Passing null as the class name makes FindWindow match a top-level window by its title
        /// alone.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "FindWindow")]
        private static extern IntPtr FindWindow(string lpClassName, string lpWindowName);
        /// <summary>
        /// nCmdShow as used below: 0 hides the window and 1 shows it normally.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "ShowWindow")]
        private static extern bool ShowWindow(IntPtr hWnd, int nCmdShow);

        public FrmTeacher()
        {
            InitializeComponent();
            // 组卷页未显示时先建好表格句柄，否则首次显示时表格按数据源重建列，SetExamList 隐藏的列又会显示出来
            IntPtr gridHandle = dGridPaperList.Handle;
            gridHandle = dGridPaperCur.Handle;
            CommonData.isSerTeacher = true;
            // Data directory under the executable folder, set before any manager below runs.
            CommonData.dataPath = Application.StartupPath + "\\zxrddata\\";
            // kmdm.txt 中方括号里的是科目代码
            string kmStr = FileSystemOperation.ReadSingleFile(new ConfigFile().getKmFile(), "GB2312");
            CommonData.kmdm = StringOper.GetMidStr(kmStr, "[", "]");
            // Connection string for the teacher database. FirstLoadData later tests it through
            // GetConSuccess.
            CommonData.conStringJiaoData = new InitializationManager().GetConnStr("TEACHER");
            new SysSubjectManager().getFengMian();
            // curPC must be loaded before showKhhSqm, showRegResult and StuPcReg, because all
            // three read its pcNumZcm and pcIsReg.
            CommonData.curPC = new SysCurPCManager().GetPCInfo();
            showKhhSqm();
            showRegResult();
            // maxCount is needed before StuPcReg can start timerRegUser, which compares online
            // counts against it.
            maxCount = getMaxPcCount();
            StuPcReg();
        }

        /// <summary>
        /// 窗口显示后只运行一次：启动数据库并加载数据
        /// </summary>
        private void timerStart_Tick(object sender, EventArgs e)
        {
            // The timer is disabled before any slow work, so a second tick cannot start the import
            // again while this one runs.
            timerStart.Enabled = false;
            // The import runs before FirstLoadData so the lists and grids are read after the XML
            // data has gone into the database.
            SetFirstInitDataBase(0);
            FirstLoadData();
        }

        private void timerKsBrush_Tick(object sender, EventArgs e)
        {
            // 定时刷新后按 memo 重新选中用户选中的记录，删除选中才删得对
            List<object> chosen = dGridKaoshi.SelectedRows.Cast<DataGridViewRow>().Select(r => r.Cells["memo"].Value).ToList();
            // Rebinding the grid resets its selection, which is why the memo values are captured
            // first and re-applied after.
            btnKaoRefresh_Click(sender, e);
            foreach (DataGridViewRow row in dGridKaoshi.Rows) row.Selected = chosen.Contains(row.Cells["memo"].Value);
        }

        private void FirstLoadData()
        {
            // These lists are stored in CommonData for other forms, and SetUnitList and
            // SetExamList read them right after.
            CommonData.AllQClassList = new QuesClassManager().GetQClassList();
            CommonData.AllUnitList = new UnitInfoManager().GetUnitList();
            CommonData.AllExamList = new ExaminationService().GetExamListFromXml();
            SetUnitList();
            SetExamList();
            loadAppPath();
            dGridPCList.DataSource = SysCurPCManager.GetSysPCList();
            dGridKaoshi.DataSource = KaoshiManager.GetKaoshiList();
            // 显示已保存的设置，参数名与各复选框的处理函数写入的一致
            checkMax.Checked = SysParaManager.GetSysValue("exammaxfrm") == "1";
            checkBakAns.Checked = SysParaManager.GetSysValue("bakans") == "1";
            chckContainNo.Checked = SysParaManager.GetSysValue("qnopath") == "1";
            chckRndPath.Checked = SysParaManager.GetSysValue("rndpath") == "1";
            checkUserPath.Checked = SysParaManager.GetSysValue("jPath") == "1";
            // Paths are stored with '/' and turned back into '\\' here; btnSetPathEnter does the
            // reverse. If the stored value is blank, the default path is used.
            CommonData.userSetPath = SysParaManager.GetSysValue("userSetPath").Replace("/", "\\");
            if (CommonData.userSetPath.Trim() == "") CommonData.userSetPath = CommonData.userDefaultPath;
            txtSetNewUserPath.Text = CommonData.userSetPath;
            // Auto-update is kept in its own file, not in the parameter table;
            // chckAutoUp_CheckedChanged writes the same file.
            chckAutoUp.Checked = FileSystemOperation.ReadSingleFile(new StartData().getAutoUp(), "GB2312") == "1";
            // dataLoaded is true only when the connection check reply contains "success".
            // timerRegUser clears it once the machine is found unregistered.
            dataLoaded = new SysParaManager().GetConSuccess(CommonData.conStringJiaoData).IndexOf("success") >= 0;
        }

        private void SetFirstInitDataBase(int force)
        {
            // Local data start-up runs before the import so that upDataFromXml has a database to
            // write into.
            new StartData().startSelfData();
            // force = 1 去掉标记，让本进程再导入一次
            if (force == 1) CommonData.tmpString = CommonData.tmpString.Replace("updatafromxml", "");
            upDataFromXml();
        }

        private int startWebSer()
        {
            // The helper is started only if its file exists and no process with that name is
            // running.
            string appName = Application.StartupPath + "\\ASPTool.exe";
            if (File.Exists(appName) && !FileSystemOperation.FindRunApp("ASPTool")) Process.Start(appName);
            // Checks again after the start attempt. It returns 1 when the helper is running,
            // including when it was already running before the call.
            return FileSystemOperation.FindRunApp("ASPTool") ? 1 : 0;
        }

        private void startBroad()
        {
            string appName = Application.StartupPath + "\\GallaroBroad.exe";
            if (File.Exists(appName) && !FileSystemOperation.FindRunApp("GallaroBroad")) Process.Start(appName);
        }

        private int getMaxPcCount()
        {
            // A missing or non-numeric "maxpc" value becomes whatever StringOper.ObjectToInt
            // returns for it.
            return StringOper.ObjectToInt(SysParaManager.GetSysValue("maxpc"));
        }

        private void btnPCDelSelect_Click(object sender, EventArgs e)
        {
            string strMsg = "删除后该机器将从教师机断开！\r\n您确实要删除选中的机器吗？";
            string strTitle = "删除选中学生机";
            DialogResult dr = MessageBox.Show(strMsg, strTitle, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
            if (dr == DialogResult.Yes)
            {
                // Builds a comma-terminated list such as "3,7," from the pcNo of each selected
                // row. StrListToZxJson turns it into the form DelPCByNoList takes.
                StringBuilder pcList = new StringBuilder();
                for (int i = 0; i < dGridPCList.RowCount; i++)
                {
                    if (dGridPCList.Rows[i].Selected)
                    {
                        pcList.Append(this.dGridPCList.Rows[i].Cells["pcNo"].Value + ",");
                    }
                }
                int result = new SysCurPCManager().DelPCByNoList(StringOper.StrListToZxJson(pcList.ToString()));
                // The grid is rebound so it shows the remaining rows. The message reports the
                // count DelPCByNoList returned.
                dGridPCList.DataSource = SysCurPCManager.GetSysPCList();
                strMsg = "已删除" + result + "条考试机信息！";
                strTitle = "删除考试机信息";
                MessageBox.Show(strMsg, strTitle, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
        }

        private void btnPCDelAll_Click(object sender, EventArgs e)
        {
            string strMsg = "删除后所有机器将从教师机断开！\r\n您确实要删除全部学生机信息吗？";
            string strTitle = "删除全部学生机信息";
            DialogResult dr = MessageBox.Show(strMsg, strTitle, MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation);
            if (dr == DialogResult.Yes)
            {
                // Deletes every student machine record after a warning-icon confirmation, then
                // rebinds the grid to the now-empty list.
                int result = new SysCurPCManager().DelPCALL();
                dGridPCList.DataSource = SysCurPCManager.GetSysPCList();
                strMsg = "已删除" + result + "条学生机信息！";
                strTitle = "删除学生机信息";
                MessageBox.Show(strMsg, strTitle, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
        }

        private void btnPCReFresh_Click(object sender, EventArgs e)
        {
            dGridPCList.DataSource = SysCurPCManager.GetSysPCList();
        }

        private void btnKaoRefresh_Click(object sender, EventArgs e)
        {
            dGridKaoshi.DataSource = KaoshiManager.GetKaoshiList();
        }

        private void btnKaoDelSelect_Click(object sender, EventArgs e)
        {
            string strMsg = "您确实要删除选中的考试记录吗？";
            string strTitle = "删除选中考试记录";
            DialogResult dr = MessageBox.Show(strMsg, strTitle, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
            if (dr == DialogResult.Yes)
            {
                StringBuilder ksList = new StringBuilder();
                for (int i = 0; i < dGridKaoshi.RowCount; i++)
                {
                    if (dGridKaoshi.Rows[i].Selected)
                    {
                        // Exam records are identified by their memo cell. timerKsBrush_Tick
                        // restores the selection by that same value after each refresh.
                        ksList.Append(this.dGridKaoshi.Rows[i].Cells["memo"].Value + ",");
                    }
                }
                int result = new KaoshiManager().DelKaoshiByNoList(StringOper.StrListToZxJson(ksList.ToString()));
                dGridKaoshi.DataSource = KaoshiManager.GetKaoshiList();
                strMsg = "已删除" + result + "条考试记录！";
                strTitle = "删除考试记录";
                MessageBox.Show(strMsg, strTitle, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
        }

        private void btnKaoDelAll_Click(object sender, EventArgs e)
        {
            string strMsg = "您确实要删除全部考试记录吗？";
            string strTitle = "删除全部考试记录";
            DialogResult dr = MessageBox.Show(strMsg, strTitle, MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation);
            if (dr == DialogResult.Yes)
            {
                // Removes all exam records. The count returned is shown to the user after the grid
                // is reloaded.
                int result = new KaoshiManager().DelKaoshiALL();
                dGridKaoshi.DataSource = KaoshiManager.GetKaoshiList();
                strMsg = "已删除" + result + "条考试记录！";
                strTitle = "删除考试记录";
                MessageBox.Show(strMsg, strTitle, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
        }

        private void lblCurIP_DoubleClick(object sender, EventArgs e)
        {
            DialogResult dr = MessageBox.Show("一般情况下无需手动发送IP，\r\n要手动发送IP吗？", "手动发送IP地址", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
            if (dr == DialogResult.No)
            {
                return;
            }
            string appName = Application.StartupPath + "\\GallaroBroad.exe";
            // The broadcast helper is launched first if its file exists and it is not running, so
            // the process lookup below can find it.
            if (File.Exists(appName))
            {
                bool restart = FileSystemOperation.FindRunApp("GallaroBroad");
                if (!restart) System.Diagnostics.Process.Start(appName);
            }
            try
            {
                // With no such process, procList[0] throws IndexOutOfRangeException. The catch
                // below turns that into a message box.
                System.Diagnostics.Process[] procList = System.Diagnostics.Process.GetProcessesByName("GallaroBroad");
                IntPtr iptrWnd = procList[0].MainWindowHandle;
                // A zero MainWindowHandle means the helper's window is hidden, so it is found by
                // title and shown. Otherwise the visible window is hidden, making each
                // double-click a toggle.
                if (iptrWnd.ToInt32() == 0)
                {
                    frmHwnd = FindWindow(null, "发送教师端IP");
                    ShowWindow(frmHwnd, 1);
                }
                else
                {
                    ShowWindow(iptrWnd, 0);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "广播地址程序没有打开");
            }
        }

        private void lblCurIP_MouseMove(object sender, MouseEventArgs e)
        {
            // The IP list label shows while the pointer is over the IP label. Leaving the label or
            // moving over the panel hides it.
            lblIPList.Visible = true;
        }

        private void lblCurIP_MouseLeave(object sender, EventArgs e)
        {
            lblIPList.Visible = false;
        }

        private void splitConMax_Panel1_MouseMove(object sender, MouseEventArgs e)
        {
            lblIPList.Visible = false;
        }

        private void btnSetSub_Click(object sender, EventArgs e)
        {
            FrmSubSet frm = new FrmSubSet();
            frm.ShowDialog();
        }

        private void btnDownSelfStu_Click(object sender, EventArgs e)
        {
            // The helper is started on demand. The message appears only when startWebSer confirms
            // the helper is running.
            int i = startWebSer();
            if (i == 1) MessageBox.Show("服务器已开启，学生在浏览器输入教师机IP可以下载学生端软件！");
        }

        private void button2_Click(object sender, EventArgs e)
        {
            panSetMain.Visible = false;
        }

        private void btnHighSet_Click(object sender, EventArgs e)
        {
            // Opening the advanced settings also switches the main tabs to the registration page.
            tabMain.SelectedTab = tabPageReg;
            panSetMain.Visible = true;
        }

        private void splitContainer5_Panel2_DoubleClick(object sender, EventArgs e)
        {
            panSetMain.Visible = true;
        }

        private void btnSetPathDefault_Click(object sender, EventArgs e)
        {
            txtSetNewUserPath.Text = CommonData.userDefaultPath;
        }

        private void btnSetPathDoc_Click(object sender, EventArgs e)
        {
            // Strips trailing '/' and '\\' so GetFileName returns the last folder. For
            // "D:\\exam\\stu\\" this gives "stu", and the box becomes the Documents folder plus
            // "\\stu".
            string path = StringOper.DelRightChar(CommonData.userDefaultPath, '/');
            path = StringOper.DelRightChar(path, '\\');
            path = System.IO.Path.GetFileName(path);
            txtSetNewUserPath.Text = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\" + path;
        }

        private void btnSetPathSelf_Click(object sender, EventArgs e)
        {
            System.Windows.Forms.FolderBrowserDialog fbd = new System.Windows.Forms.FolderBrowserDialog();
            fbd.Description = "请选择考生文件夹路径：";
            if (fbd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                // Same last-folder name as in btnSetPathDoc, added under the folder the user
                // picked. For a pick of "E:\\work" and a default ending in "stu", the result is
                // "E:\\work\\stu".
                string path = StringOper.DelRightChar(CommonData.userDefaultPath, '/');
                path = StringOper.DelRightChar(path, '\\');
                path = System.IO.Path.GetFileName(path);
                txtSetNewUserPath.Text = fbd.SelectedPath + "\\" + path;
            }
        }

        private void btnSetPathVisual_Click(object sender, EventArgs e)
        {
        }

        private void checkMax_CheckedChanged(object sender, EventArgs e)
        {
            // Each checkbox handler stores "1" when checked and "0" otherwise, under the key
            // FirstLoadData reads back.
            string maxStr = "0";
            if (checkMax.Checked) maxStr = "1";
            new SysParaManager().SetJiaoSysValue("exammaxfrm", maxStr);
        }

        private void checkBakAns_CheckedChanged(object sender, EventArgs e)
        {
            string maxStr = "0";
            if (checkBakAns.Checked) maxStr = "1";
            new SysParaManager().SetJiaoSysValue("bakans", maxStr);
        }

        private void chckContainNo_CheckedChanged(object sender, EventArgs e)
        {
            string maxStr = "0";
            if (chckContainNo.Checked) maxStr = "1";
            new SysParaManager().SetJiaoSysValue("qnopath", maxStr);
        }

        private void chckRndPath_CheckedChanged(object sender, EventArgs e)
        {
            string maxStr = "0";
            if (chckRndPath.Checked) maxStr = "1";
            new SysParaManager().SetJiaoSysValue("rndpath", maxStr);
        }

        private void btnSetPathEnter_Click(object sender, EventArgs e)
        {
            string maxStr = "0";
            if (checkUserPath.Checked) maxStr = "1";
            // A trailing backslash is removed, and a blank entry falls back to the default path
            // before saving.
            CommonData.userSetPath = StringOper.DelRightChar(txtSetNewUserPath.Text, '\\');
            if (CommonData.userSetPath.Trim() == "") CommonData.userSetPath = CommonData.userDefaultPath;
            // The path is always saved under "userSetPath" with '/' separators, which
            // FirstLoadData reads back.
            new SysParaManager().SetSysValue("userSetPath", CommonData.userSetPath.Replace("\\", "/"));
            string tXmlPath = CommonData.userSetPath.Replace("\\", "/");
            // The teacher-side copy of "userSetPath" is written empty when checkUserPath is off,
            // while "jPath" records the checkbox state itself.
            if (!checkUserPath.Checked) tXmlPath = "";
            new SysParaManager().SetJiaoSysValue("userSetPath", tXmlPath);
            new SysParaManager().SetJiaoSysValue("jPath", maxStr);
            string strMsg = "已成功保存。";
            MessageBox.Show(strMsg, "考生文件夹设置", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
        }
        private void loadAppPath()
        {
            List<QuesClass> qClassList = new QuesClassManager().GetAppClassList();
            // With no application classes, the whole application-path panel is hidden and no
            // buttons are made.
            if (qClassList == null || qClassList.Count == 0)
            {
                panSetApp.Visible = false;
                return;
            }
            int btncount = 0;
            foreach (QuesClass qClass in qClassList)
            {
                System.Windows.Forms.Button appButton = new System.Windows.Forms.Button();
                // Buttons go five to a row, 85 px apart across and 30 px down. The seventh button
                // (btncount 6) lands in column 1, row 1, at (92, 33).
                appButton.Location = new Point(7 + 85 * (btncount % 5), 3 + (btncount / 5) * 30);
                btncount++;
                appButton.Size = new Size(82, 26);
                appButton.BackColor = btnSetPathDefault.BackColor;
                appButton.UseVisualStyleBackColor = btnSetPathDefault.UseVisualStyleBackColor;
                appButton.Text = qClass.qCName;
                // The Tag packs "class|exe path" so appButton_Click can split it on '|'.
                appButton.Tag = qClass.qClass + "|" + qClass.qExeName;
                System.Windows.Forms.ToolTip toolTip1 = new System.Windows.Forms.ToolTip();
                toolTip1.ShowAlways = true;
                toolTip1.SetToolTip(appButton, "单击可以自动检测，右击为使用最近一次结果");
                // MouseDown is used rather than Click so a right-click can be told apart from a
                // left-click.
                appButton.MouseDown += new MouseEventHandler(this.appButton_Click);
                panSetApp.Controls.Add(appButton);
            }
            // More than five buttons need a second row, so the panel is enlarged and the path box
            // moved lower to make room.
            if (btncount > 5)
            {
                panSetApp.Height = 114;
                txtSetAppPath.Size = new Size(422, 41);
                txtSetAppPath.Location = new Point(8, 65);
            }
        }
        private void appButton_Click(object sender, MouseEventArgs e)
        {
            Button appButton = (Button)sender;
            string tTag = appButton.Tag.ToString();
            string qClass = StringOper.GetLeftStr(tTag, "|");
            string tXmlPath = StringOper.GetRightStr(tTag, "|");
            // Remembers the class and button caption for btnSetAppPath_Click, which refuses to run
            // while this tag is unset.
            btnSetAppPath.Tag = qClass + "|" + appButton.Text;
            label13.Text = "正在设置：" + appButton.Text;
            // A left-click asks QuesClassManager for an exe name and uses it when it is not empty.
            // A right-click keeps the path stored in the button tag, as the tooltip says.
            if (e.Button != MouseButtons.Right)
            {
                string exeName = new QuesClassManager().GetExeNameByQuesClassReg(qClass);
                if (exeName != "") tXmlPath = exeName;
            }
            txtSetAppPath.Text = tXmlPath;
        }
        private void btnSetAppTest_Click(object sender, EventArgs e)
        {
            try
            {
                string tapppath = txtSetAppPath.Text.Trim();
                // A program missing here is only reported. What matters is that it exists on the
                // student machines.
                if (File.Exists(tapppath))
                {
                    System.Diagnostics.Process.Start(tapppath);
                }
                else
                {
                    MessageBox.Show("本机上没有这个程序，请保证学生机上有这个程序就可以！");
                }
            }
            catch
            {
                // Any exception from starting the process ends up here with a generic retry
                // message.
                MessageBox.Show("好像打不开，请重新设置！");
            }
        }
        private void btnSetAppPath_Click(object sender, EventArgs e)
        {
            string msg = "修改应用程序位置及名称";
            string msgTitle = "修改应用程序位置及名称";
            // A tag shorter than 3 characters means no subject button has been clicked yet, since
            // the tag is "class|caption".
            if (btnSetAppPath.Tag == null || btnSetAppPath.Tag.ToString().Length < 3)
            {
                msg = "请先选择要修改的应用程序，点一下科目按钮！";
                MessageBox.Show(msg, msgTitle, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }
            string tTag = btnSetAppPath.Tag.ToString();
            string qClass = StringOper.GetLeftStr(tTag, "|");
            string qcName = StringOper.GetRightStr(tTag, "|");
            msg = "确定要修改 " + qcName + " 的应用程序名称（含位置）吗？";
            DialogResult dr = MessageBox.Show(msg, msgTitle, MessageBoxButtons.OKCancel, MessageBoxIcon.Question);
            if (dr == DialogResult.Cancel) return;
            // Quotes are removed so a path pasted with surrounding quotes still checks and saves
            // as a plain path.
            string tApp = txtSetAppPath.Text.Trim().Replace("\"", "");
            if (tApp.Length < 3)
            {
                msg = "请填写正确的路径及文件名（包含扩展名）。 ";
                MessageBox.Show(msg, msgTitle, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }
            // A file missing on this machine only produces a warning; saving still goes ahead.
            if (!File.Exists(tApp))
            {
                msg = "程序不在此教师机上。请保证学生机上的位置是这个就可以。 ";
                MessageBox.Show(msg, msgTitle, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
            int result = new QuesClassManager().SetAppPathFromXml(qClass, tApp);
            string tXmlPath = tApp.Replace("\\", "/");
            // The teacher-side "exePath_" key for the class gets the '/' form of the path, or an
            // empty value when checkExePath is off.
            if (!checkExePath.Checked) tXmlPath = "";
            new SysParaManager().SetJiaoSysValue("exePath_" + qClass, tXmlPath);
            if (result > 0)
            {
                // Each subject button of the same class gets the new path in its tag, so a later
                // right-click shows the saved value.
                foreach (System.Windows.Forms.Control ctl in panSetApp.Controls)
                {
                    if (ctl is Button)
                    {
                        string tEqClass = StringOper.GetLeftStr(ctl.Tag.ToString(), "|");
                        if (tEqClass == qClass && ctl.Name != ((Button)sender).Name)
                        {
                            ctl.Tag = qClass + "|" + tApp;
                        }
                    }
                }
                msg = "已将 " + qcName + " 的应用程序修改为：\r\n " + tApp;
                MessageBox.Show(msg, msgTitle, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
        }

        private void panSetMain_Paint(object sender, PaintEventArgs e)
        {
            Panel p = (Panel)sender;
            // Draws the settings panel border in RGB(202, 206, 219) with a solid style.
            new Common.FrmUIDesign().SetPanelBorder(p, e, 202, 206, 219, "A", ButtonBorderStyle.Solid);
        }

        private void chckAutoUp_CheckedChanged(object sender, EventArgs e)
        {
            string autoFile = new StartData().getAutoUp();
            string autoFlag = "0";
            if (chckAutoUp.Checked) autoFlag = "1";
            Common.FileSystemOperation.WriteFile(autoFile, autoFlag, "GB2312");
        }
        private void lblAgreement_Click(object sender, EventArgs e)
        {
            string ttPath = Application.StartupPath + "\\";
            string ttNewPath = ttPath + "许可协议.txt";
            // The bundled file is copied under the agreement's .txt name and opened only if the
            // copy exists.
            Common.FileSystemOperation.CopyFile(ttPath + "zxrdlicen.rar", ttPath, "许可协议.txt");
            if (File.Exists(ttNewPath)) System.Diagnostics.Process.Start(ttNewPath);
        }
        private void btnReg_Click(object sender, EventArgs e)
        {
            // The attempt counter goes up before any validation, so rejected clicks count too.
            // initXmlFromData stops its unforced downloads once the counter reaches 10.
            int registNum = new StartData().getUserTimesNum();
            string userTimesFile = new StartData().getUserTimesFile();
            FileSystemOperation.WriteFile(userTimesFile, (registNum + 1).ToString(), "GB2312");
            if (!checkAgreement.Checked)
            {
                MessageBox.Show("请先阅读并同意许可协议！");
                return;
            }
            // Full-width characters are turned into half-width and the text reduced by
            // GetSimpleString, so both code boxes are compared in one form.
            string regKhh = StringOper.GetSimpleString(StringOper.FullToHalf(txtRegKhh.Text));
            string regSqm = StringOper.GetSimpleString(StringOper.FullToHalf(txtRegSqm.Text));
            // A school name under 4 characters is refused. So is a name holding the fixed text
            // checked here, unless the khh contains freeKhhPre.
            if (txtRegName.Text.Trim().Length < 4 || (regKhh.IndexOf(CommonData.freeKhhPre) < 0 && txtRegName.Text.Trim().IndexOf("示例科技") >= 0))
            {
                MessageBox.Show("请填写正确校名！");
                tabMain.SelectedTab = tabPageReg;
                txtRegName.Focus();
                return;
            }
            CommonData.curPC.pcMemo = StringOper.ObjectYoUTF8(txtRegName.Text);
            FileSystemOperation.WriteFile(new StartData().getSerSchoolFile(), txtRegName.Text.Trim(), "GB2312");
            new SysParaManager().SetJiaoSysValue("school", txtRegName.Text.Trim());
            new SysParaManager().SetJiaoSysValue("area", CommonData.curSubject.area);
            // GetZCMType picks the branch below: 0 rejects the input, 2 writes CC registration
            // data and closes the program, and 1 goes through the online or offline registration.
            int result = new SysRegInfo().GetZCMType(regKhh, regSqm);
            if (result == 0)
            {
                MessageBox.Show("授权码有错误，请仔细认真检查后重新输入！");
            }
            else if (result == 2)
            {
                SysRegInfo regI0 = new SysRegInfo();
                bool rightflag = regI0.isRightLetter(regKhh) || regI0.isRightLetter(regSqm);
                if (!rightflag)
                {
                    MessageBox.Show("非法授权码！");
                    return;
                }
                new SysRegInfo().WriteRegCC(regKhh, regSqm);
                MessageBox.Show("正在写入注册信息，请等待1分钟后重新打开本管理软件！");
                // exitForce makes FrmTeacher_FormClosing skip both the exit prompt and the backup
                // and shutdown steps for this close.
                exitForce = 1;
                this.Close();
            }
            else if (result == 1)
            {
                string numStr = new SysRegInfo().GetNumZcmByKhh(regSqm, regKhh);
                // A different derived number replaces the stored one and resets pcIsReg to 0, so
                // the new code has to pass validation again.
                if (CommonData.curPC.pcNumZcm != numStr)
                {
                    CommonData.curPC.pcNumZcm = numStr;
                    CommonData.curPC.pcIsReg = 0;
                }
                // A khh starting with freeKhhPre writes NN registration data directly. Any other
                // code asks for confirmation first, unless this machine's pcIsReg is already above
                // 0.
                if (regKhh.IndexOf(CommonData.freeKhhPre) == 0)
                {
                    new SysRegInfo().WriteRegNN(CommonData.curPC.pcNumZcm);
                    MessageBox.Show("已写入注册信息，正在启动验证！");
                }
                else
                {
                    if (CommonData.curPC.pcIsReg <= 0)
                    {
                        string msg = "在本机注册后，就不能在其它电脑注册了。\r\n确认要在本机注册码？ ";
                        DialogResult dr = MessageBox.Show(msg, "请谨慎注册", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                        if (dr == DialogResult.No) return;
                    }
                }
                RegOnline(-1);
                // Everything after this needs pcIsReg of at least 2, which only the registration
                // dialog opened by RegOnline can set.
                if (CommonData.curPC.pcIsReg < 2) return;
                timerRegUser.Enabled = true;
                maxCount = getMaxPcCount();
                StuPcReg();
                lblIsReg.Text = "已注册";
                // The broadcast helper is closed and started again with startBroad, and a forced
                // initXmlFromData follows so the file download runs despite the attempt counter.
                Common.FileSystemOperation.CloseRunApp("GallaroBroad");
                Common.FileSystemOperation.CloseRunApp("GallaroBroad");
                startBroad();
                initXmlFromData(1);
                return;
            }
        }
        private void RegOnline(int on)
        {
            if (txtRegName.Text.Trim().Length < 4)
            {
                MessageBox.Show("请填写正确的校名！");
                tabMain.SelectedTab = tabPageReg;
                txtRegName.Focus();
                return;
            }
            CommonData.curPC.pcMemo = StringOper.ObjectYoUTF8(txtRegName.Text);
            FileSystemOperation.WriteFile(new StartData().getSerSchoolFile(), txtRegName.Text.Trim(), "GB2312");
            new SysParaManager().SetJiaoSysValue("school", txtRegName.Text.Trim());
            new SysParaManager().SetJiaoSysValue("area", CommonData.curSubject.area);
            // The school name is saved before this guard, so a re-entrant call still stores it but
            // opens no second dialog.
            if (isRegging == 1) return;
            isRegging = 1;
            int inType = on;

            // An argument of -1 means the choice comes from the on/off file: "0" picks the offline
            // dialog and anything else the online one. btnOffline_Click writes "0" there.
            if (inType == -1)
            {
                inType = 1;
                string fileType = FileSystemOperation.ReadSingleFile(new StartData().getOnOffRegFile(), "GB2312");
                if (fileType == "0") inType = 0;
            }
            Form frm;
            if (inType == 1)
            {
                frm = new FrmRegOnLine();
            }
            else
            {
                frm = new FrmRegOffLine();
            }
            frm.ShowDialog();
            // The labels are refreshed and the guard cleared only after the modal dialog closes.
            showRegResult();
            isRegging = 0;
        }
        private void showRegResult()
        {
            string kh = new SysRegInfo().GetKhhByZcm(CommonData.curPC.pcNumZcm);
            // Levels checked in order: 2 or more shows the end-day string, 1 marks the machine
            // registered, and anything lower marks it unregistered.
            if (CommonData.curPC.pcIsReg >= 2)
            {
                lblEndDay.Text = new SysRegInfo().GetEndDayString(kh);
            }
            else if (CommonData.curPC.pcIsReg >= 1)
            {
                lblIsReg.Text = "已注册";
            }
            else
            {
                lblIsReg.Text = "未注册";
                // For an unregistered machine whose khh starts with freeKhhPre, both code boxes
                // are filled with the trial-expired notice.
                if (kh.IndexOf(CommonData.freeKhhPre) == 0)
                {
                    txtRegKhh.Text = "试用已到期！";
                    txtRegSqm.Text = "请联系客服购买正式授权码";
                }
            }
        }
        private void showKhhSqm()
        {
            string sqm = CommonData.curPC.pcNumZcm;
            // The boxes are filled only when the stored number passes ValidateNumZcm; otherwise
            // they keep their designer text.
            bool reg = new SysCurPCManager().ValidateNumZcm(sqm);
            if (reg)
            {
                string kh = new SysRegInfo().GetKhhByZcm(sqm);
                txtRegKhh.Text = kh;
                txtRegSqm.Text = sqm;
                if (CommonData.curPC.pcIsReg >= 2) lblEndDay.Text = new SysRegInfo().GetEndDayString(kh);
            }
        }
        private void StuPcReg()
        {
            lblCurTime.Text = "准备中...";
            // timerRegUser is started only for pcIsReg of at least 2. Below that the clock label
            // just reads unregistered.
            if (CommonData.curPC.pcIsReg < 2)
            {
                lblCurTime.Text = "未注册";
            }
            else timerRegUser.Enabled = true;
        }

        private void timerRegUser_Tick(object sender, EventArgs e)
        {
            // The timer stops itself once the registration level drops below 2, and clears
            // dataLoaded as it does.
            if (CommonData.curPC.pcIsReg < 2)
            {
                dataLoaded = false;
                timerRegUser.Enabled = false;
                return;
            }
            lblCurTime.Text = System.DateTime.Now.ToLongTimeString().ToString();
            maxtimes++;
            if (maxtimes > 30000) maxtimes = 0;
            // On the 3000th tick after each wrap the start-up import is run again. With force 0,
            // upDataFromXml does nothing while its marker is in CommonData.tmpString.
            if (maxtimes == 3000) SetFirstInitDataBase(0);
            //检查在线考生机数量
            if (maxtimes % 30 == 0)
            {
                // The query also removes old IP entries. Its result is kept in lastPcCount until
                // the next 30th tick.
                lastPcCount = StringOper.ObjectToInt(SysCurPCManager.getPcCountAndDelOldIP());
                string broadteaipfile = Application.StartupPath + "\\broadteaip.txt";
                string broadteaip = FileSystemOperation.ReadSingleFile(broadteaipfile, "GB2312");
                // The helper's IP file is shown only when its text is longer than 10 characters.
                if (broadteaip.Length > 10) lblCurIP.Text = "教师机IP：" + broadteaip + "（仅供参考,请用实际内网IP。请关闭防火墙!!!）";
            }
            // Shows the count and limit between a fixed prefix and the value of
            // StringOper.InitRandNum(4), so the label changes on every tick.
            lblPCCount.Text = "863_951_666_" + lastPcCount + "_" + maxCount + "_" + StringOper.InitRandNum(4);
            // Codes are refreshed only while online machines number at most maxCount + 5. With
            // maxCount 40, that means up to 45.
            if (lastPcCount <= maxCount + 5)
            {
                string pchashcode = "dddddd";
                try
                {

                    List<SysPC> sLists = SysCurPCManager.GetTop5SysPC();
                    foreach (SysPC sysPC in sLists)
                    {
                        pchashcode = StringOper.GetGallaroHashFromString(sysPC.pcNo);
                        // pcCode is rewritten only when it is blank or differs from the hash of
                        // pcNo, so rows that already match are not saved again.
                        if ((sysPC.pcCode ?? "").Trim() == "" || sysPC.pcCode != pchashcode)
                        {
                            sysPC.pcCode = pchashcode;
                            SysCurPCManager.SaveSysPC(sysPC);
                        }
                    }
                }
                catch
                {
                }
            }
        }

        private void btnOffline_Click(object sender, EventArgs e)
        {
            //输入客户号和授权码

            string regKhh = StringOper.GetSimpleString(StringOper.FullToHalf(txtRegKhh.Text));
            string regSqm = StringOper.GetSimpleString(StringOper.FullToHalf(txtRegSqm.Text));
            // A rejected code stops here. Otherwise pcNumZcm is set from the codes before the
            // offline dialog opens.
            int result = new SysRegInfo().GetZCMType(regKhh, regSqm);
            if (result == 0)
            {
                MessageBox.Show("授权码有错误，请仔细认真检查后重新输入！");
                return;
            }
            CommonData.curPC.pcNumZcm = new SysRegInfo().GetNumZcmByKhh(regSqm, regKhh);
            Form frm = new BLL.Reg.FrmRegOffLine();
            frm.ShowDialog();
            // "0" in the on/off file makes later RegOnline(-1) calls open the offline dialog.
            FileSystemOperation.WriteFile(new StartData().getOnOffRegFile(), "0", "GB2312");
            showRegResult();
        }
        private void FrmTeacher_FormClosing(object sender, FormClosingEventArgs e)
        {
            string qMsg = "确实要退出考试练习系统吗？退出考试系统考生将不能继续答题！";
            string qTitle = "退出系统";
            // The three timers are stopped so no tick runs while the dialog is up. The earlier
            // states of two of them are kept for a cancel.
            bool ksBrushOn = timerKsBrush.Enabled, startOn = timerStart.Enabled;
            timerKsBrush.Enabled = false;
            timerRegUser.Enabled = false;
            timerStart.Enabled = false;
            try
            {
                if (exitForce == 0)
                {
                    DialogResult dr = MessageBox.Show(qMsg, qTitle, MessageBoxButtons.OKCancel, MessageBoxIcon.Question);
                    if (dr == DialogResult.Cancel)
                    {
                        // Cancelling re-enables timerRegUser and puts timerKsBrush and timerStart
                        // back as they were, so the exam list keeps refreshing.
                        timerRegUser.Enabled = true;
                        timerKsBrush.Enabled = ksBrushOn;
                        timerStart.Enabled = startOn;
                        e.Cancel = true;
                        return;
                    }
                    timerKsBrush.Enabled = false;
                    timerRegUser.Enabled = false;
                    timerStart.Enabled = false;
                    // Exam records are backed up on every confirmed exit, and are also moved to
                    // history when the auto-export box is checked.
                    new KaoshiManager().BackUPKaoshi();
                    if (checkSetAutoDaochu.Checked) new KaoshiManager().KaoshiToHis();
                    //关闭广播
                    Common.FileSystemOperation.CloseRunApp("GallaroBroad");
                    Common.FileSystemOperation.CloseRunApp("ASPTool");
                    Common.FileSystemOperation.CloseRunApp("zxsqld");
                    // The updater is considered only for pcIsReg above 1 with auto-update checked.
                    // softUpdata checks the level again.
                    if (CommonData.curPC.pcIsReg > 1)
                    {

                        if (chckAutoUp.Checked)
                        {
                            softUpdata();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are only logged. e.Cancel stays false, so the form closes anyway.
                Common.FileSystemOperation.WriteLog(BLL.TDAL.ConfigFile.getErrLogFile(), "teaclose", ex.Message, CommonData.curPC.pcNumZcm, CommonData.kmdm);
            }
        }
        private void softUpdata()
        {
            string Exe = Application.StartupPath + "\\ItexamUpdate.exe";
            // The updater starts only if its file is present and the machine is registered at
            // level 2 or above.
            if (File.Exists(Exe) && CommonData.curPC.pcIsReg > 1) System.Diagnostics.Process.Start(Exe);
        }
        private void upDataFromXml()
        {
            // The "updatafromxml" marker in CommonData.tmpString makes the import run once per
            // process, unless SetFirstInitDataBase(1) removes it first.
            if (CommonData.tmpString.IndexOf("updatafromxml") < 0)
            {
                new DataFileService().initDataFromXml(CommonData.kmdm);
                new DataFileService().initDataFromXml(CommonData.face);
                new DataFileService().initDataFromXml("system");
                new DataFileService().initDataFromXml("sysdll");
                List<string> qClassList = new QuesClassService().GetQClassList();
                foreach (string qClass in qClassList)
                {
                    // Each class has its own MyISAM table files. When the .MYD file for a class
                    // (for example "Ab", giving datafile_ab.MYD) is missing, the .MYD, .MYI and
                    // .frm files of datafile_0 are copied under that name first.
                    string tFile = Application.StartupPath + "\\zxrddata\\mysql\\data\\zxrdtser\\datafile_";
                    string fileMD = tFile + qClass.ToLower() + ".MYD";
                    if (!File.Exists(fileMD))
                    {
                        string srcFileMD = tFile + "0.MYD";
                        FileSystemOperation.FileCopy(srcFileMD, fileMD, true);
                        srcFileMD = tFile + "0.MYI";
                        fileMD = tFile + qClass.ToLower() + ".MYI";
                        FileSystemOperation.FileCopy(srcFileMD, fileMD, true);
                        srcFileMD = tFile + "0.frm";
                        fileMD = tFile + qClass.ToLower() + ".frm";
                        FileSystemOperation.FileCopy(srcFileMD, fileMD, true);

                    }
                    // The class's XML data is imported after its table files exist, including ones
                    // just copied.
                    new DataFileService().initDataFromXml(qClass);
                }
                CommonData.tmpString += "updatafromxml";
            }
        }
        private void GoURL(object lblUrl, int isbutton = 0)
        {
            try
            {
                string link;
                if (isbutton == 1)
                {
                    // The link is read from the control's Tag. isbutton picks the Button cast and
                    // every caller here passes a Label. Any exception, such as a failed start, is
                    // swallowed.
                    link = ((Button)lblUrl).Tag.ToString();
                }
                else
                {
                    link = ((Label)lblUrl).Tag.ToString();
                }
                if (string.IsNullOrEmpty(link)) MessageBox.Show("没有链接地址！"); else System.Diagnostics.Process.Start(link);
            }
            catch { }
        }
        private void lblURL1_Click(object sender, EventArgs e)
        {
            GoURL(sender);
        }

        private void lblQQ1_Click(object sender, EventArgs e)
        {
            GoURL(sender);
        }

        private void lblQQQun_Click(object sender, EventArgs e)
        {
            GoURL(sender);
        }
        private void initXmlFromData(int force = 0)
        {
            string filename = Application.StartupPath + "\\teafilelog.txt";
            string filelist = FileSystemOperation.ReadSingleFile(filename, "GB2312");
            // The "teadataend" marker in the log file means the download has finished, so later
            // calls do nothing.
            if (filelist.IndexOf("teadataend") < 0)
            {
                int regNum = new StartData().getUserTimesNum();
                // Once the attempt counter written by btnReg_Click reaches 10, only forced calls
                // download. The successful registration path forces one.
                if (regNum >= 10 && force == 0)
                {
                    return;
                }
                // "system" and "sysdll" are fetched with flag 1, the subject and face sets with 0,
                // and each question class with 1.
                new DataFileService().downFileList("system", 1);
                new DataFileService().downFileList("sysdll", 1);
                new DataFileService().downFileList(CommonData.kmdm, 0);
                new DataFileService().downFileList(CommonData.face, 0);
                FileSystemOperation.WriteLog(filename, CommonData.kmdm, "teadatastart....", "", "");
                List<string> qClassList = new QuesClassService().GetQClassList();
                foreach (string qClass in qClassList)
                {
                    new DataFileService().downFileList(qClass, 1);
                }
                // The end marker is written after every class has been fetched, so a run that
                // breaks off earlier is repeated next time.
                FileSystemOperation.WriteFile(filename, "teadataend....", "GB2312");
            }
        }

        private void ToolStripMenuItemKaoshiBrush_Click(object sender, EventArgs e)
        {
            btnKaoRefresh_Click(sender, e);
        }

        private void ToolStripMenuItemKaoshiDelSel_Click(object sender, EventArgs e)
        {
            btnKaoDelSelect_Click(sender, e);
        }

        private void ToolStripMenuItemKaoshiDelAll_Click(object sender, EventArgs e)
        {
            btnKaoDelAll_Click(sender, e);
        }

        private void ToolStripMenuItemKaoshiDaochu_Click(object sender, EventArgs e)
        {
            KaoshiToExcel();
        }

        private void ToolStripMenuCopy_Click(object sender, EventArgs e)
        {
            // Sends Ctrl+C to the focused control, and the grid copies its selected cells to the
            // clipboard.
            SendKeys.Send("^c");
        }

        private void ToolStripMenuItemPCBrush_Click(object sender, EventArgs e)
        {
            btnPCReFresh_Click(sender, e);
        }

        private void ToolStripMenuItemPCDelSel_Click(object sender, EventArgs e)
        {
            btnPCDelSelect_Click(sender, e);
        }

        private void ToolStripMenuItemPCDelAll_Click(object sender, EventArgs e)
        {
            btnPCDelAll_Click(sender, e);
        }

        private void ToolStripMenuStuCopy_Click(object sender, EventArgs e)
        {
            SendKeys.Send("^c");
        }

        private void richTextReg_LinkClicked(object sender, LinkClickedEventArgs e)
        {
            // The clicked link text is passed straight to the shell for opening.
            System.Diagnostics.Process.Start(e.LinkText);
        }

    }
}
