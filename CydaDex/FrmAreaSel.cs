/*
 * Lets the user pick a province, then a subject package for that province, then downloads its data
 * and starts the exam program. Startup fills dGridSign from a local province list. A click on a
 * province name calls showCitySoftGrid, which builds the package list in dGridAreaSoft from a
 * cached or downloaded index. A click on a package row copies its name, download address and code
 * into the hidden labels lblKmmc, lblUrl and lblKmdm. Those labels are the form's selection state.
 * btnSelKm_Click and selectKm read it back, so a row must be clicked first.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Diagnostics;
using Common;
using Models;
using BLL.TDAL;
using BLL;
using System.Threading;

namespace CydaDex
{
    /// <summary>
    /// 中星睿典副启动软件
    /// </summary>
    public partial class FrmAreaSel : Form
    {
        /// <summary>
        /// One row of the package grid; the grid's columns are generated from these property names
        /// and looked up by them.
        /// </summary>
        private class AreaInfo
        {
            public string areaCode { set; get; } = "";
            public string areaPy { set; get; } = "";
            public string areaName { set; get; } = "";
            public string areaInfo { set; get; } = "";
        }

        /// <summary>
        /// Three provinces per grid row, as code/name pairs. The declaration order puts each code
        /// column directly before its name column, which dGridSign_CellContentClick relies on.
        /// </summary>
        private class Provinces
        {
            public string areaCode0 { set; get; } = "";
            public string areaName0 { set; get; } = "";
            public string areaCode1 { set; get; } = "";
            public string areaName1 { set; get; } = "";
            public string areaCode2 { set; get; } = "";
            public string areaName2 { set; get; } = "";
        }
        public FrmAreaSel()
        {
            InitializeComponent();
            // Shared data path, ending in a backslash, set before any other code reads CommonData.
            CommonData.dataPath = Application.StartupPath + "\\zxrddata\\";
            CommonData.conStringJiaoData = new InitializationManager().GetConnStr("STUDENT");
        }

        // 表格在句柄建好后再绑定（Mono 建句柄时会重新生成列），网站地址也已读好
        private void FrmAreaSel_Load(object sender, EventArgs e)
        {
            SetSignList();
        }

        #region 给判分标记表增加列
        private void SetSignList()  // 给dgvSign中增加列
        {
            // The grid must be visible before binding so the columns exist when they are looked up
            // by name below.
            dGridSign.Visible = true;

            dGridSign.DataSource = getProvinces();

            // Hide every generated column, codes included, then show only the three name columns.
            // Their equal weights split the width into thirds.
            for (int i = 0; i < dGridSign.ColumnCount; i++)
            {
                dGridSign.Columns[i].Visible = false;
            }

            dGridSign.Columns["areaName0"].FillWeight = 10;
            dGridSign.Columns["areaName1"].FillWeight = 10;
            dGridSign.Columns["areaName2"].FillWeight = 10;

            dGridSign.Columns["areaName0"].Visible = true;
            dGridSign.Columns["areaName1"].Visible = true;
            dGridSign.Columns["areaName2"].Visible = true;
        }
        #endregion

        #region  获取省市列表
        /// <summary>
        /// Groups the lines of province.txt into rows of three; each line supplies a code (field 0)
        /// and a name (field 1). For example, 7 lines give 3 rows, and the last row fills only
        /// areaCode0/areaName0, leaving the other cells empty.
        /// </summary>
        private List<Provinces> getProvinces()
        {
            List<Provinces> proList = new List<Provinces>();
            string proFile = new ConfigFile().getUserSetFile("province.txt");
            List<string> provinLines = FileSystemOperation.ReadMultiFileToList(proFile, "GB2312");
            List<string> proARow = new List<string>();
            for (int i = 0; i < provinLines.Count; i++)
            {
                Provinces aRow = new Provinces();
                proARow = StringOper.StrToList(provinLines[i], 3, ',');
                aRow.areaCode0 = proARow[0];
                aRow.areaName0 = proARow[1];
                // The loop index is advanced inside the body as well, so each pass consumes up to
                // three lines.
                i++;
                if (i < provinLines.Count)
                {
                    proARow = StringOper.StrToList(provinLines[i], 3, ',');
                    aRow.areaCode1 = proARow[0];
                    aRow.areaName1 = proARow[1];
                }
                i++;
                if (i < provinLines.Count)
                {
                    proARow = StringOper.StrToList(provinLines[i], 3, ',');
                    aRow.areaCode2 = proARow[0];
                    aRow.areaName2 = proARow[1];
                }
                proList.Add(aRow);
            }

            // With exactly one province there is nothing to choose, so its package list is shown
            // at once.
            if (provinLines.Count == 1)
            {
                showCitySoftGrid(proList[0].areaName0, proList[0].areaCode0);
            }

            return proList;
        }
        #endregion

        /// <summary>
        /// 显示某省市中星睿典软件列表
        /// </summary>
        private void showCitySoftGrid(string proiceTxt, string aCode)
        {
            // Empty cells in a partial last row, or any text shorter than 2 characters, are
            // ignored.
            if (proiceTxt == null || proiceTxt.Length < 2)
            {
                return;
            }

            lblProvice.Text = "当前选择：" + proiceTxt;

            // The index for each area code is cached next to the executable as proCity_<code>.ini.
            string proCityURL = CommonData.itexamUrl + "Itexam/DownCityCont/" + aCode;
            string GallaroCitySet = Application.StartupPath + "\\proCity_" + aCode + ".ini";
            // If getFileModiSpanTime reports more than 3 for the cache file, the file is deleted,
            // so the read below finds no marker and a fresh copy is fetched.
            int mSpanTime = new FileSystemOperation().getFileModiSpanTime(GallaroCitySet, 1);
            if (mSpanTime > 3)
            {
                FileSystemOperation.DeleteFile(GallaroCitySet);
            }

            string iniSign = FileSystemOperation.ReadSingleFile(GallaroCitySet, "GB2312");
            string iniUri = iniSign;

            // Only text containing the marker counts as a valid index. A missing or bad cache
            // falls back to the web request, and a bad response aborts with a message. Only a
            // valid index is written back to the cache.
            if (iniSign.IndexOf("zxrdsoft_start$") < 0)
            {
                iniUri = FileSystemOperation.GetTxtFromUri(proCityURL, "GB2312");
                Thread.Sleep(100);
            }

            if (iniUri.IndexOf("zxrdsoft_start$") < 0)
            {
                MessageBox.Show("请双击，若不能加载下载地址，请检查一下网络！");
                return;
            }
            else
            {
                FileSystemOperation.WriteFile(GallaroCitySet, iniUri, "GB2312");
            }

            // Entries are separated by '$', and each entry has four '~' fields: name, level
            // letter, package code, download info.
            List<string> sChlist = StringOper.StrToList(iniUri, 0, '$');

            List<AreaInfo> AreaList = new List<AreaInfo>();
            List<string> chlistARow = new List<string>();
            string cellTxt = "";
            foreach (string aRow in sChlist)
            {
                chlistARow = StringOper.StrToList(aRow, 4, '~');
                // Entries whose code field is 3 characters or shorter are skipped, because
                // selectKm later rejects codes under 4 characters.
                if (chlistARow[2].Length > 3)
                {
                    cellTxt = StringOper.GBK2Chn(chlistARow[0], "");
                    // Level suffixes are added only for area codes below 900000.
                    if (StringOper.ObjectToInt(aCode) < 900000)
                    {
                        if (chlistARow[1] == "C") cellTxt += "(初中)";
                        if (chlistARow[1] == "G") cellTxt += "(高中)";
                    }
                    // areaPy packs the code and name together. For example, code "1234" and name
                    // "X(初中)" give "[1234]-<X>-(初中)". lblKmdm later takes back "1234" from between
                    // the brackets.
                    AreaList.Add(new AreaInfo { areaName = cellTxt, areaPy = "[" + chlistARow[2] + "]-<" + cellTxt.Replace("(", ">-("), areaCode = chlistARow[2], areaInfo = chlistARow[3] });
                }
            }

            dGridAreaSoft.Visible = true;
            dGridAreaSoft.DataSource = AreaList;

            for (int i = 0; i < dGridAreaSoft.ColumnCount; i++)
            {
                dGridAreaSoft.Columns[i].Visible = false;
            }

            // The hidden columns keep minimal weights, and areaName takes most of the width next
            // to the button column.
            dGridAreaSoft.Columns["areaCode"].FillWeight = 1;
            dGridAreaSoft.Columns["areaPy"].FillWeight = 1;
            dGridAreaSoft.Columns["areaName"].Visible = true;
            dGridAreaSoft.Columns["areaName"].FillWeight = 20;
            dGridAreaSoft.Columns["areaName"].HeaderText = "请选择地区及级别";
            dGridAreaSoft.Columns["areaInfo"].FillWeight = 1;

            // The previous province's select-button column, hidden by the loop above, is replaced.
            if (dGridAreaSoft.Columns.Contains("btnSelect")) dGridAreaSoft.Columns.Remove("btnSelect");
            DataGridViewButtonColumn btnColumn = new DataGridViewButtonColumn();
            btnColumn.Name = "btnSelect";
            btnColumn.FillWeight = 15;
            btnColumn.HeaderText = "选中科目";
            btnColumn.UseColumnTextForButtonValue = true;
            btnColumn.Text = "选择此科目";
            // The Tag is not read anywhere in this form.
            btnColumn.Tag = dGridAreaSoft.Columns["areaInfo"];
            dGridAreaSoft.Columns.Add(btnColumn);
        }

        private void dGridSign_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            dGridSign_CellContentClick(sender, e);
        }

        private void dGridSign_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            // Header clicks have RowIndex -1 and are ignored.
            if (e.RowIndex < 0) return;
            DataGridView dGrid = (DataGridView)sender;
            string proviceTxt = StringOper.ObjectToString(dGrid.Rows[e.RowIndex].Cells[e.ColumnIndex].Value);
            // The code sits in the column just before the clicked name column. Only name columns
            // are visible, so the index minus 1 is always a code column.
            string areaCode = StringOper.ObjectToString(dGrid.Rows[e.RowIndex].Cells[e.ColumnIndex - 1].Value);
            showCitySoftGrid(proviceTxt, areaCode);
        }

        private void dGridAreaSoft_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            DataGridView dGrid = (DataGridView)sender;
            if (e.RowIndex < 0) return;

            // The download button is offered only when isJiaoAppPath is false.
            if (new ConfigFile().isJiaoAppPath())
            {
                btnSelKm.Visible = false;
            }
            else
            {
                btnSelKm.Visible = true;
            }

            DataGridViewColumn gridCol = dGrid.Columns[e.ColumnIndex];

            // Every click on a row updates the hidden selection labels, even outside the button
            // column, so selectKm works from the last row clicked.
            string areaName = StringOper.ObjectToString(dGrid.Rows[e.RowIndex].Cells["areaName"].Value);
            this.lblKmmc.Text = areaName;
            string areaInfo = StringOper.ObjectToString(dGrid.Rows[e.RowIndex].Cells["areaInfo"].Value);
            this.lblUrl.Text = areaInfo;
            string areaPy = StringOper.ObjectToString(dGrid.Rows[e.RowIndex].Cells["areaPy"].Value);
            this.lblKmdm.Text = StringOper.GetMidStr(areaPy, "[", "]");

            // Only the button column commits the choice: after confirmation, areaPy is saved to
            // the subject file before selectKm runs.
            if (gridCol is DataGridViewButtonColumn)
            {
                DialogResult diaBack = MessageBox.Show("你要选择 【" + areaName + "】 软件吗？", "选择科目", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                if (diaBack == DialogResult.No) return;

                string kmFile = new ConfigFile().getKmFile();
                FileSystemOperation.WriteFile(kmFile, areaPy, "GB2312");

                selectKm();
            }
        }

        private void btnGallaro_Click(object sender, EventArgs e)
        {
            string webUrl = "http://www.examsoft.example";
            // Process.Start with an address hands it to the shell's default handler.
            Process.Start(webUrl);
        }


        /// <summary>
        /// Downloads the selected package as &lt;name&gt;.exe in the startup folder and runs it.
        /// The download call is synchronous, and splitArea stays disabled until it returns.
        /// </summary>
        private void btnSelKm_Click(object sender, EventArgs e)
        {
            string kmName = this.lblKmmc.Text;
            DialogResult diaBack = MessageBox.Show("你要下载 【" + kmName + "】 软件吗？", "下载软件", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
            if (diaBack == DialogResult.No) return;

            string kmUrl = this.lblUrl.Text;

            splitArea.Enabled = false;
            this.progressBar2.Visible = true;

            string kmPath = Application.StartupPath + "\\" + kmName.Trim() + ".exe";
            new FileSystemOperation().DownloadFile(kmUrl, kmPath, progressBar2);
            this.progressBar2.Visible = false;

            CommonData.tmpString = "";

            if (File.Exists(kmPath))
            {
                Process.Start(kmPath);
                this.dGridAreaSoft.Enabled = true;
            }
            else
            {
                MessageBox.Show("服务器忙碌或网络堵塞，不能自动下载。\r\n请点左下角按钮“中星睿典官网”手动下载。", "下载安装");
            }

            splitArea.Enabled = true;
            progressBar2.Visible = false;

            // After a failed download the form stays open for the manual download button.
            if (File.Exists(kmPath)) selectKm();
        }

        private void BtnClose_Click(object sender, EventArgs e)
        {
            selectKm();
        }


        private void selectKm()
        {
            // The code comes from lblKmdm, so a package row must have been clicked first. Fewer
            // than 4 characters means nothing valid is selected, and the method returns before any
            // controls are disabled.
            CommonData.kmdm = this.lblKmdm.Text.Trim();

            if (CommonData.kmdm.Length < 4)
            {
                MessageBox.Show("请先选择科目！");
                return;
            }
            splitArea.Enabled = false;

            // File lists are fetched first for the subject code, then for CommonData.face, which
            // is read after getFengMian runs.
            new DataFileService().downFileList(CommonData.kmdm, 0);

            new SysSubjectManager().getFengMian();
            new DataFileService().downFileList(CommonData.face, 0);

            // Running programs are closed by name before new data is placed and a program is
            // launched; some names are closed twice.
            FileSystemOperation.CloseRunApp("zxrdexam");
            FileSystemOperation.CloseRunApp("BridaLin");
            FileSystemOperation.CloseRunApp("ItexamUpdate");
            FileSystemOperation.CloseRunApp("zxsqld");
            FileSystemOperation.CloseRunApp("zxrdexam");
            FileSystemOperation.CloseRunApp("BridaLin");

            if (new ConfigFile().isJiaoAppPath())
            {
                // The host is the text after "zxrdsoft," up to the next comma in the remote data
                // file.
                string ipsafe = FileSystemOperation.ReadSingleFile(new StartData().getRemoteDataFile(), "GB2312");
                ipsafe = StringOper.GetRightStr(ipsafe, "zxrdsoft,");
                ipsafe = StringOper.GetLeftStr(ipsafe, ",");

                List<string> listQC = new QuesClassService().GetQClassList();
                // Each downDataFile call covers two files, so the total is 2 for the subject, 2
                // for face, and 2 per question class. For example, 3 classes give 10 files, and n
                // runs 1, 3, 5, 7, 9.
                int allNum = 4 + listQC.Count * 2;
                this.label1.Visible = true;
                int n = 1;
                this.label1.Text = "共" + allNum + "个文件，正在下载第" + n + "个";
                n = downDataFile(CommonData.kmdm.ToLower(), ipsafe, n);
                this.label1.Text = "共" + allNum + "个文件，正在下载第" + n + "个";
                n = downDataFile(CommonData.face.ToLower(), ipsafe, n);
                foreach (string aclass in listQC)
                {
                    this.Text = "正在下载 " + aclass;
                    this.label1.Text = "共" + allNum + "个文件，正在下载第" + n + "个";
                    n = downDataFile(aclass.ToLower(), ipsafe, n);
                }

                string file2 = Application.StartupPath + "\\BridaLin.exe";
                if (File.Exists(file2)) Process.Start(file2);

            }
            else
            {
                string file = Application.StartupPath + "\\zxrdexam.exe";
                if (File.Exists(file)) Process.Start(file);
            }
            // The form closes on both paths, even if the program to launch is missing.
            this.Close();
        }


        /// <summary>
        /// 下载数据文件
        /// </summary>
        private int downDataFile(string qClass, string IPStr, int n)
        {
            this.progressBar2.Visible = true;
            // Writes into the local data folder. The .frm file is copied from datafile_0.frm,
            // overwriting any existing one, while the .MYD and .MYI files are downloaded only when
            // absent. Deleting a damaged data file therefore forces it to be downloaded again.
            string file = Application.StartupPath + "\\zxrddata\\mysql\\data\\zxrdtser\\datafile_";
            string url = IPStr + "/data/zxrdtser/datafile_";
            if (IPStr.ToLower().IndexOf("http") < 0)
            {
                url = "http://" + IPStr + "/data/zxrdtser/datafile_";
            }

            string url1 = "";
            string file0 = file + "0.frm";
            string file1 = file + qClass + ".frm";
            FileSystemOperation.FileCopy(file0, file1, true);
            this.Text = "正在下载 " + qClass + "_d";
            FileSystemOperation.WriteLog(Application.StartupPath + "\\tmpdata\\setarea.txt", qClass, IPStr, "", "");

            file1 = file + qClass + ".MYD";
            url1 = url + qClass + ".MYD";
            if (!File.Exists(file1))
            {
                new FileSystemOperation().DownloadFile(url1, file1, progressBar2);
            }

            label1.Text = "请稍安勿躁，正在下载第" + (n + 1) + "个文件...";

            this.Text = "正在下载 " + qClass + "_i";
            file1 = file + qClass + ".MYI";
            url1 = url + qClass + ".MYI";
            if (!File.Exists(file1))
            {
                new FileSystemOperation().DownloadFile(url1, file1, progressBar2);
            }

            this.progressBar2.Visible = false;

            // Returns the counter advanced past the two downloaded files, for the caller's
            // progress text.
            return n + 2;
        }

        private void lblJiao_Click(object sender, EventArgs e)
        {
            string exe = Application.StartupPath + "\\GallaroReceive.exe";
            if (!File.Exists(exe)) return;

            // WaitForExit blocks the UI thread until the external program ends.
            Process proc = Process.Start(exe);

            // 等待用户控制结束
            proc.WaitForExit();

            // The pause leaves time for udpip.ini to be written before it is copied over
            // connect.ini.
            Thread.Sleep(1000);
            // 将 udpip.ini 拷贝成 connect.ini 
            exe= Application.StartupPath + "\\udpip.ini";
            string con = Application.StartupPath + "\\connect.ini";

            FileSystemOperation.FileCopy(exe, con, true);

            this.Close();
        }
    }
}
