/*
 * Shared helpers for the WinForms tests. They are a timer that answers and records message boxes,
 * a temp-folder maker, a one-shot SQL runner for the test database, and NewFiles, which deletes
 * entries that appear beside the program or in the current directory after it was created. The
 * assembly attribute runs tests one at a time, because these helpers and the windows share static
 * state.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using MySql.Data.MySqlClient;
using Xunit;

// 窗体和 CommonData 是静态共享的，测试一个一个跑
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    public static class TestSetup
    {
        /// <summary>
        /// Only one watcher runs at a time; each new call stops the previous timer.
        /// </summary>
        private static Timer boxTimer;

        /// <summary>
        /// 启动一个 WinForms 定时器，关掉弹出的 MessageBox 并记下 "标题|内容"。
        /// 模态框的消息循环照样让定时器走，所以要在触发 MessageBox 的调用之前调用。
        /// 上一个测试的定时器就此停下。
        /// </summary>
        public static List<string> WatchMessageBoxes(DialogResult answer = DialogResult.OK)
        {
            List<string> seen = new List<string>();
            // Reaches the private MessageBoxForm type and its msgbox_text field by reflection. A
            // WinForms build without them makes this line or the next throw.
            Type boxType = typeof(Form).Assembly.GetType("System.Windows.Forms.MessageBox+MessageBoxForm");
            FieldInfo textField = boxType.GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
            boxTimer?.Stop();
            Timer timer = boxTimer = new Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                // ToList copies the open forms first, because closing a box changes OpenForms
                // during the loop.
                foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f.GetType() == boxType).ToList())
                {
                    seen.Add(f.Text + "|" + textField.GetValue(f));
                    // Setting DialogResult closes the modal box with that answer.
                    f.DialogResult = answer;
                }
            };
            timer.Start();
            return seen;
        }

        /// <summary>
        /// 新建一个空的临时文件夹，返回以 "/" 结尾的路径
        /// </summary>
        public static string NewTempDir()
        {
            // Eight hex digits of a GUID give a fresh folder name on each call.
            string dir = Path.Combine(Path.GetTempPath(), "zxrdtest_" + Guid.NewGuid().ToString("N").Substring(0, 8));
            Directory.CreateDirectory(dir);
            return dir + "/";
        }

        /// <summary>
        /// 在测试数据库（127.0.0.1:5166，database/startdb.sh 启动）上执行一条 SQL，@bin 是二进制参数
        /// </summary>
        public static void Db(string sql, byte[] bin = null)
        {
            using (MySqlConnection conn = new MySqlConnection("server=127.0.0.1;port=5166;Database=zxrdtser;User Id=zxrdt;password=zxrdt5166;"))
            {
                conn.Open();
                MySqlCommand cmd = new MySqlCommand(sql, conn);
                // @bin is always added, as null when not given; statements without @bin leave it
                // unused.
                cmd.Parameters.AddWithValue("@bin", bin);
                cmd.ExecuteNonQuery();
            }
        }
    }

    /// <summary>
    /// 记下程序旁（StartupPath）和当前目录（MySql_Helper 的 sqllog.rar）里已有的东西，
    /// Delete 删掉之后新写的文件和文件夹
    /// </summary>
    public class NewFiles
    {
        private static readonly string[] appDirs = { Application.StartupPath, Environment.CurrentDirectory };
        /// <summary>
        /// Evaluated per instance; Distinct keeps the folder from being listed twice when both
        /// paths are the same.
        /// </summary>
        private readonly string[] startEntries = appDirs.Distinct().SelectMany(Directory.GetFileSystemEntries).ToArray();

        public void Delete()
        {
            // Only top-level entries are compared, so a file added inside a folder that already
            // existed is not removed.
            foreach (string p in appDirs.Distinct().SelectMany(Directory.GetFileSystemEntries).Except(startEntries))
            {
                // New folders are deleted together with their contents.
                if (Directory.Exists(p)) Directory.Delete(p, true); else File.Delete(p);
            }
        }
    }
}
