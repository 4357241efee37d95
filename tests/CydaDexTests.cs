/*
 * Exercises the subject-selection window FrmAreaSel against files beside the program, a local HTTP
 * listener and the test database. The constructor writes a four-entry province list in GB2312.
 * SiteRows builds the "$"-separated text used both as the cache file and as the site's reply.
 * Clicks are acted out by invoking the grid's protected OnCellClick and pumping messages. Dispose
 * deletes the fixed list of files any test may write, removes zxrddata and tmpdata only if they
 * were missing at start, and restores the two shared CommonData URLs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using CydaDex;
using Models;
using Xunit;

namespace Tests
{
    /// <summary>
    /// 科目选择 FrmAreaSel：省市表、某省的科目、选中科目
    /// </summary>
    public class CydaDexTests : IDisposable
    {
        private static readonly string dir = Application.StartupPath + "/";
        /// <summary>
        /// GB2312, used for every text file these tests write or read back.
        /// </summary>
        private static readonly Encoding gbk = Encoding.GetEncoding("GB2312");
        /// <summary>
        /// Deleted in Dispose whether or not a test wrote them or they were there before.
        /// </summary>
        private readonly string[] written = { "province.txt", "proCity_110000.ini", "itzfile.ico", "connect.ini", "kmdm.txt", "loadlog.txt" };
        /// <summary>
        /// Computed at construction, so only folders that were missing before the test are removed
        /// later.
        /// </summary>
        private readonly string[] made = new[] { "zxrddata", "tmpdata" }.Where(d => !Directory.Exists(dir + d)).ToArray();
        /// <summary>
        /// Saved here and restored in Dispose because CommonData is shared static state.
        /// </summary>
        private readonly string oldUrl = CommonData.itexamUrl, oldFileUrl = CommonData.fileWebUrl;

        public CydaDexTests()
        {
            // Four provinces at three per row give two rows, the second with two empty cells.
            File.WriteAllText(dir + "province.txt", "110000,北京\r\n120000,天津\r\n130000,河北\r\n140000,山西\r\n", gbk);
        }

        public void Dispose()
        {
            foreach (string f in written) File.Delete(dir + f);
            foreach (string d in made.Where(d => Directory.Exists(dir + d))) Directory.Delete(dir + d, true);
            CommonData.itexamUrl = oldUrl;
            CommonData.fileWebUrl = oldFileUrl;
        }

        // 站点的科目行：name~level~code~url，名字写成 GBK 十六进制
        private static string SiteRows(params string[] rows)
        {
            // Each "name~level~code~url" row keeps its last three parts and replaces the name with
            // the uppercase hex of its GBK bytes, dashes removed; the result reads
            // zxrdsoft_start$row$row$.
            return "zxrdsoft_start$" + string.Join("$", rows.Select(r =>
            {
                string[] p = r.Split('~');
                // A row with fewer than four "~" parts throws here.
                return BitConverter.ToString(gbk.GetBytes(p[0])).Replace("-", "") + "~" + p[1] + "~" + p[2] + "~" + p[3];
            })) + "$";
        }

        private static FrmAreaSel Open()
        {
            FrmAreaSel frm = new FrmAreaSel();
            frm.Show();
            // One DoEvents lets Load and layout run before the test inspects controls.
            Application.DoEvents();
            return frm;
        }

        private static DataGridView Grid(Form frm, string name)
        {
            // Searches nested containers; an unknown name makes [0] throw.
            return (DataGridView)frm.Controls.Find(name, true)[0];
        }

        private static void Click(DataGridView grid, int col, int row)
        {
            // Invoking the protected handler fires CellClick for that cell, and DoEvents lets its
            // effects finish.
            typeof(DataGridView).GetMethod("OnCellClick", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(grid, new object[] { new DataGridViewCellEventArgs(col, row) });
            Application.DoEvents();
        }

        private static List<string> Subjects(Form frm)
        {
            // Each subject row as "areaName|areaPy".
            return Grid(frm, "dGridAreaSoft").Rows.Cast<DataGridViewRow>().Select(r => r.Cells["areaName"].Value + "|" + r.Cells["areaPy"].Value).ToList();
        }

        [Fact]
        public void ProvinceGridShowsProvinceFileThreeARow()
        {
            using (FrmAreaSel frm = Open())
            {
                // 显示出来的列里是省名，三个一行
                Assert.Equal(new[] { "北京", "天津", "河北", "山西", "", "" },
                    Grid(frm, "dGridSign").Rows.Cast<DataGridViewRow>().SelectMany(r => r.Cells.Cast<DataGridViewCell>().Where(c => c.OwningColumn.Visible)).Select(c => (string)c.Value));
            }
        }

        [Fact]
        public void ProvinceClickListsSubjectsFromFreshCache()
        {
            // Freshly written, so the cache is recent. The expected rows show level C becoming
            // (初中) and G becoming (高中), with the code in brackets in areaPy.
            File.WriteAllText(dir + "proCity_110000.ini", SiteRows("信息技术~C~09ts~http://127.0.0.1/a.exe", "信息技术~G~09tg~http://127.0.0.1/b.exe"), gbk);
            List<string> boxes = TestSetup.WatchMessageBoxes();
            using (FrmAreaSel frm = Open())
            {
                DataGridView grid = Grid(frm, "dGridSign");
                // Column areaName0 of row 0 is the first province, 110000, which matches the cache
                // file name.
                Click(grid, grid.Columns["areaName0"].Index, 0);
                Assert.Equal(new[] { "信息技术(初中)|[09ts]-<信息技术>-(初中)", "信息技术(高中)|[09tg]-<信息技术>-(高中)" }, Subjects(frm));
                Assert.Empty(boxes);
            }
        }

        [Fact]
        public void ProvinceClickFetchesSubjectsFromSiteWhenCacheIsOld()
        {
            // Backdating the cache by four days makes the click fetch from the site instead.
            File.WriteAllText(dir + "proCity_110000.ini", SiteRows("旧科目~C~09ol~http://127.0.0.1/o.exe"), gbk);
            File.SetLastWriteTime(dir + "proCity_110000.ini", DateTime.Now.AddDays(-4));
            // Binding port 0 and releasing it borrows a free port for the HttpListener.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            HttpListener site = new HttpListener();
            site.Prefixes.Add("http://127.0.0.1:" + port + "/");
            site.Start();
            List<string> asked = new List<string>();
            byte[] page = gbk.GetBytes(SiteRows("信息技术~C~09ts~http://127.0.0.1/a.exe"));
            // A background thread serves requests until site.Close makes GetContext throw, which
            // ends the loop silently. Paths ending in /110000 get the page and all others get a
            // 404.
            new Thread(() =>
            {
                try
                {
                    while (true)
                    {
                        HttpListenerContext c = site.GetContext();
                        asked.Add(c.Request.Url.AbsolutePath);
                        if (c.Request.Url.AbsolutePath.EndsWith("/110000")) c.Response.OutputStream.Write(page, 0, page.Length);
                        else c.Response.StatusCode = 404;
                        c.Response.Close();
                    }
                }
                catch (Exception) { }
            }) { IsBackground = true }.Start();
            // The test points the window's site address at the local listener through itzfile.ico.
            File.WriteAllText(dir + "itzfile.ico", "http://127.0.0.1:" + port + "/");
            try
            {
                using (FrmAreaSel frm = Open())
                {
                    DataGridView grid = Grid(frm, "dGridSign");
                    Click(grid, grid.Columns["areaName0"].Index, 0);
                    // The request path is /Itexam/DownCityCont/ followed by the province code.
                    Assert.Contains("/Itexam/DownCityCont/110000", asked);
                    Assert.Equal(new[] { "信息技术(初中)|[09ts]-<信息技术>-(初中)" }, Subjects(frm));
                    // The downloaded text replaces the old cache byte for byte.
                    Assert.Equal(gbk.GetString(page), File.ReadAllText(dir + "proCity_110000.ini", gbk));

                    // 站点没有这个省的科目：提示检查网络，列表不变
                    List<string> boxes = TestSetup.WatchMessageBoxes();
                    // The second province, 120000, gets a 404.
                    Click(grid, grid.Columns["areaName1"].Index, 0);
                    Assert.Equal(new[] { "|请双击，若不能加载下载地址，请检查一下网络！" }, boxes);
                    Assert.Equal(new[] { "信息技术(初中)|[09ts]-<信息技术>-(初中)" }, Subjects(frm));
                }
            }
            finally
            {
                site.Close();
            }
        }

        [Fact]
        public void ChoosingSubjectWritesKmdmAndBringsItsFilesFromDatabase()
        {
            File.WriteAllText(dir + "proCity_110000.ini", SiteRows("信息技术~C~09ts~http://127.0.0.1/a.exe"), gbk);
            // connect.ini names the database host the window connects to for subject files.
            File.WriteAllText(dir + "connect.ini", "127.0.0.1");
            byte[] content = Encoding.ASCII.GetBytes("<Exams></Exams>");
            // A per-subject table copying datafile_0's structure holds one file for code 09ts.
            TestSetup.Db("CREATE TABLE datafile_09ts LIKE datafile_0; INSERT INTO datafile_09ts(fileName, fileBin, md5) VALUES('289036', @bin, '')", content);
            try
            {
                List<string> boxes = TestSetup.WatchMessageBoxes(DialogResult.Yes);
                using (FrmAreaSel frm = Open())
                {
                    DataGridView grid = Grid(frm, "dGridSign");
                    Click(grid, grid.Columns["areaName0"].Index, 0);
                    DataGridView soft = Grid(frm, "dGridAreaSoft");
                    // The button column is found by its type rather than by name.
                    Click(soft, soft.Columns.Cast<DataGridViewColumn>().Single(c => c is DataGridViewButtonColumn).Index, 0);
                    Assert.Equal(new[] { "选择科目|你要选择 【信息技术(初中)】 软件吗？" }, boxes);
                    Assert.Equal("[09ts]-<信息技术>-(初中)", File.ReadAllText(dir + "kmdm.txt", gbk));
                    // The file arrives under areadata/<code>/ with .rar appended to its fileName.
                    Assert.Equal(content, File.ReadAllBytes(dir + "zxrddata/zxrditdata/areadata/09ts/289036.rar"));
                    // Confirming the choice closes and disposes the window.
                    Assert.True(frm.IsDisposed);
                }
            }
            finally
            {
                // Dropped in finally so a failed assertion does not leave the table behind, where
                // the next run's CREATE TABLE would fail.
                TestSetup.Db("DROP TABLE datafile_09ts");
            }
        }

        [Fact]
        public void EmptyChoiceAsksForSubjectAndDoesNothingElse()
        {
            List<string> boxes = TestSetup.WatchMessageBoxes();
            using (FrmAreaSel frm = Open())
            {
                ((Button)frm.Controls.Find("BtnClose", true)[0]).PerformClick();
                Assert.Equal(new[] { "|请先选择科目！" }, boxes);
                // With nothing chosen the window stays open, writes no kmdm.txt and leaves
                // splitArea enabled.
                Assert.False(frm.IsDisposed);
                Assert.False(File.Exists(dir + "kmdm.txt"));
                Assert.True(frm.Controls.Find("splitArea", true)[0].Enabled);
            }
        }
    }
}
