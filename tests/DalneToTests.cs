/*
 * Tests the student launcher's connection probe, its download of system files from the database,
 * and its start window. The start window shows the school name and saves or pings a typed server
 * address. Every test runs against the shared test database. Files the program writes beside
 * itself or in the current directory during a test are removed afterwards by the NewFiles snapshot
 * taken when the test class is constructed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using DalneTo;
using Xunit;

namespace Tests
{
    /// <summary>
    /// 学生端启动程序 DalneTo：连 127.0.0.1:5166 上的教师机数据库（database/startdb.sh 启动）。
    /// 程序把文件写在程序旁（StartupPath），日志写在当前目录；测试新写的都删掉。
    /// </summary>
    public class DalneToTests : IDisposable
    {
        private static readonly string dir = Application.StartupPath + "/";
        /// <summary>
        /// xUnit builds a new instance for each test, so each snapshot covers one test.
        /// </summary>
        private readonly NewFiles newFiles = new NewFiles();

        public void Dispose()
        {
            newFiles.Delete();
        }

        [Fact]
        public void GetConSuccess_success_on_db_port_nocon_on_closed()
        {
            // The database port must give a reply containing "success"; port 1, where nothing is
            // expected to listen, must give exactly "nocon".
            Assert.Contains("success", new GallaroSNormal().GetConSuccess("127.0.0.1", "5166"));
            Assert.Equal("nocon", new GallaroSNormal().GetConSuccess("127.0.0.1", "1"));
        }

        [Fact]
        public void Data2SysFile_writes_system_file_and_copy_beside_exe()
        {
            byte[] bin = Encoding.UTF8.GetBytes("dalneto 系统文件");
            // Inserted here and removed in finally, so the shared sysfile table is left as it was
            // found.
            TestSetup.Db("INSERT INTO sysfile(fileName,fileBin,md5) VALUES('dalnetotest.txt',@bin,'x')", bin);
            try
            {
                new GallaroSNormal().Data2SysFile("127.0.0.1", "5166");
                // The same bytes must appear both under system/ and directly beside the program.
                Assert.Equal(bin, File.ReadAllBytes(dir + "system/dalnetotest.txt"));
                Assert.Equal(bin, File.ReadAllBytes(dir + "dalnetotest.txt"));
            }
            finally
            {
                TestSetup.Db("DELETE FROM sysfile WHERE fileName='dalnetotest.txt'");
            }
        }

        [Fact]
        public void FrmStart_shows_school_name()
        {
            File.WriteAllText(dir + "school.txt", "第一中学", Encoding.GetEncoding("GB2312"));
            using (FrmStart frm = new FrmStart())
            {
                frm.Show();
                Assert.Equal("第一中学", frm.Controls.Find("lblSchool", true)[0].Text);
            }
        }

        [Fact]
        public void FrmStart_OK_saves_typed_address_to_connect_ini()
        {
            using (FrmStart frm = new FrmStart())
            {
                frm.Show();
                // panIP is made visible by hand so the address box can be used.
                frm.Controls.Find("panIP", true)[0].Visible = true;
                // 不是本机网段的地址：保存后重新定位，不去连接
                frm.Controls.Find("txtSerIP", true)[0].Text = " localhost ";
                ((Button)frm.Controls.Find("btnIPOK", true)[0]).PerformClick();
                // Surrounding spaces in the typed address are trimmed before saving.
                Assert.Equal("localhost", File.ReadAllText(dir + "connect.ini"));
                Assert.True(frm.Controls.Find("panIP", true)[0].Visible);

                // 解析不了的主机名 ping 不通，报请求失败
                List<string> boxes = TestSetup.WatchMessageBoxes();
                frm.Controls.Find("txtSerIP", true)[0].Text = "nosuchhost.invalid";
                ((Button)frm.Controls.Find("btnSetPing", true)[0]).PerformClick();
                // Exactly one box with an empty title whose text starts with 请求失败！.
                Assert.StartsWith("|请求失败！", Assert.Single(boxes));
            }
        }
    }
}
