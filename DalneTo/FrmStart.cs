/*
 * Startup form that runs a half-second countdown and then launches the exam program from the
 * application folder. The first tick calls FindSerIP, which reads connect.ini. A short entry
 * copies program files from the system subfolder and launches at once, and so does an entry
 * containing PREJIAO. Any other entry is checked against the local network and a connection, and
 * then a thread downloads data. When no server is found, the IP panel lets the user type, ping or
 * auto-detect an address and retry. The static timeCount, shared with that thread, drives every
 * step.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using System.Net.NetworkInformation;

namespace DalneTo
{
    public class FrmStart : Form
    {
        /// <summary>
        /// Static so the static download thread can also move the countdown. Values used: 100 at
        /// start, 20 for a normal wait, 5 after a download, -1 from the button, and -11 to close at
        /// once.
        /// </summary>
        private static int timeCount = 20; //倒计时计数
        /// <summary>
        /// Set to "1" by startExam and never reset, so the exam program is launched at most once
        /// per form.
        /// </summary>
        private string isAppOpen = "0";  //考试程序已经打开

        private System.Windows.Forms.Label lblSchool;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.Label lblTime;
        private System.Windows.Forms.Label lblIP;
        private System.Windows.Forms.Timer timer1;
        private System.Windows.Forms.Panel panIP;
        private System.Windows.Forms.Button btnIPOK;
        private System.Windows.Forms.TextBox txtSerIP;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label lblPCIP;
        private System.Windows.Forms.Button btnSetPing;
        private System.Windows.Forms.Button btnAutoIP;
        /// <summary>
        /// Owns the timer, so Dispose releases it with the form.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        public FrmStart()
        {
            try
            {
                InitializeComponent();
                // Must follow InitializeComponent because it writes to lblSchool.
                SetSchoolName();

                // Any value of 90 or more makes the first tick, about half a second later, run
                // FindSerIP and reset the count to 20.
                timeCount = 100;
                // The designer already enables the timer; it is enabled again here after the count
                // is set.
                timer1.Enabled = true;
                String icoPath = Application.StartupPath + "\\itmul.ico";
                if (File.Exists(icoPath))//创建图标对象   
                {
                    // The designer icon is replaced only when itmul.ico exists; any exception in
                    // this constructor is swallowed, so the form still opens.
                    Icon = new System.Drawing.Icon(Application.StartupPath + "\\itmul.ico");
                }
            }
            catch { }
        }
        /// <summary>
        /// 显示学校名称
        /// </summary>
        private void SetSchoolName()
        {
            string schoolPath = Application.StartupPath + "\\school.txt";
            // The content of school.txt is shown as it is.
            lblSchool.Text = GallaroSNormal.ReadSingleFile(schoolPath);
        }
        
        /// <summary>
        /// 尝试接收服务器端的数据并加载
        /// </summary>
        private void FindSerIP()
        {
            // Resetting first means this method never leaves the count at 90 or more, so the tick
            // cannot call it again.
            timeCount = 20;
            //检索文件是否存在
            string cfgPath = Application.StartupPath + "\\connect.ini";
            // connect.ini holds the server address; a value shorter than 8 characters counts as no
            // server configured.
            string serIP = GallaroSNormal.ReadSingleFile(cfgPath);
            //判断考试配置文件是否存在
            if (serIP == null || serIP.Length < 8)
            {
                string path0 = Application.StartupPath + "\\system\\";
                string path1 = Application.StartupPath + "\\";
                // Each copy overwrites, refreshing the program files from the system subfolder
                // before launching.
                GallaroSNormal.FileCopy(path0 + "BLL.dll", path1 + "BLL.dll", true);
                GallaroSNormal.FileCopy(path0 + "Common.dll", path1 + "Common.dll", true);
                GallaroSNormal.FileCopy(path0 + "Models.dll", path1 + "Models.dll", true);
                GallaroSNormal.FileCopy(path0 + "zxrdexam.exe", path1 + "zxrdexam.exe", true);
                GallaroSNormal.FileCopy(path0 + "softver.ini", path1+ "softver.ini", true);
                this.startExam();
                // -11 makes the next tick reach -12 and close the form.
                timeCount = -11;
            }
            //竞赛直接进入
            else if (serIP.IndexOf("PREJIAO") >= 0)
            {
                this.startExam();
                timeCount = -11;
            }
            else
            {
                //停止计时
                this.timer1.Enabled = false;

                //查看本机IP，是否在同一网络
                string pcIP = new GallaroSNormal().GetPcIP();
                // The timer was stopped just above, so no tick launches the exam while the address
                // is being checked.
                int ipHaoIndex = serIP.IndexOf(":");
                lblIP.Text = "本机IP：" + pcIP;
                lblPCIP.Text = lblIP.Text;
                // A value of the form host:port keeps only the host part, but only when the colon
                // sits past index 5.
                if (ipHaoIndex > 5) serIP = serIP.Substring(0, ipHaoIndex);
                // Only the first five characters of both addresses are compared, as a rough
                // same-network test; a mismatch shows the IP panel instead of connecting.
                if (serIP.Substring(0, 5) == pcIP.Substring(0, 5))
                {
                    //建立连接检查
                    timeCount = 20;
                    // Only a reply containing "success" counts as reaching the server; anything
                    // else shows the panel with the tried address filled in.
                    string retMess = new GallaroSNormal().GetConSuccess(serIP, getPort());
                    if (retMess.IndexOf("success") < 0)//发送不成功，重新定位
                    {
                        panIP.Visible = true;
                        // Ties the timer to the panel, so the countdown pauses while the user is
                        // asked for an address.
                        timer1.Enabled = !panIP.Visible;
                        timeCount = 20;
                        txtSerIP.Text = serIP;
                        MessageBox.Show("没有找到教师机，请输入正确的教师机IP地址！");                        
                    }
                    else//启动线程，异步读取服务器的数据
                    {
                        panIP.Visible = false;
                        timer1.Enabled = !panIP.Visible;
                        // The download runs off the UI thread so the countdown keeps ticking. The
                        // exam starts when the count drops below zero, whether or not the download
                        // has finished.
                        System.Threading.Thread downFile = new System.Threading.Thread(downLoadFile);
                        // serIP goes to the thread as its object argument; the thread is not
                        // marked as background, so the process stays alive until it finishes.
                        downFile.Start(serIP);
                    }
                }
                else
                {
                    //IP好像输成其他网段了？？
                    panIP.Visible = true;
                    timer1.Enabled = !panIP.Visible;
                }
            }

        }
        private static void downLoadFile(object objSerIP)
        {
            // Restarts the countdown. Once the data is written the count jumps to 5, about three
            // seconds before the exam starts.
            timeCount = 20;
            string serIP = GallaroSNormal.ObjectToString(objSerIP);
            string port= getPort();
            if (port == null || port.Length < 3) port = "5166";
            // Runs synchronously on this thread, so the count drops to 5 only after Data2SysFile
            // returns.
            new GallaroSNormal().Data2SysFile(serIP,port);
            timeCount = 5;
        }
        /// <summary>
        /// 启动考试程序按钮
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
        {
            this.startExam();
            // The next tick goes to -2 and hides the form. It closes about five seconds later, at
            // -11.
            timeCount = -1;
        }

        /// <summary>
        /// 启动考试程序
        /// </summary>
        private void timer1_Tick(object sender, EventArgs e)
        {
            // The designer sets ticks to 500 ms, so a count of 20 is about ten seconds.
            timeCount--;//倒计时
            // Only the constructor's 100 reaches this branch, because FindSerIP always resets the
            // count to 20 or below.
            if (timeCount >= 90)
            {
                timeCount = 20;
                this.FindSerIP();
            }
            this.lblTime.Text = "正在启动(" + timeCount + ")...";
            // The manual start button unlocks only in the last second before the automatic start.
            if (timeCount < 2) button1.Enabled = true;
            // This runs on every tick below zero. The flag in startExam keeps it to a single
            // launch.
            if (timeCount < 0)
            {
                this.startExam();
                // Hiding instead of closing lets the count keep falling until the close check
                // below.
                this.Visible = false;
            }
            if (timeCount < -10)//关闭启动程序
            {  
                // The timer is stopped before Close so that no further tick runs against a closing
                // form.
                timer1.Enabled = false;
                this.Close();
            }
       }
        /// <summary>
        /// 写入异常日志
        /// </summary>
        internal static void WriteLog(string log)
        {
            try
            {
                // The relative name resolves against the current working directory, not
                // StartupPath. Closing the writer flushes the line before the stream is closed.
                FileStream fs = new FileStream("sysfiled1.rar", FileMode.Append);
                StreamWriter sw = new StreamWriter(fs);
                sw.WriteLine(DateTime.Now.ToString() + " " + log);
                sw.Close();
                fs.Close();
            }
            catch { }
        }

        /// <summary>
        /// 启动考试程序
        /// </summary>
        private void startExam()
        {
            // The flag is set even when zxrdexam.exe is missing, so later calls never retry.
            if (isAppOpen == "1") return;//启动系统只能启动一次
                //考试程序
            string appPath = Application.StartupPath + "\\zxrdexam.exe";
            // Process.Start returns at once; the launcher does not wait for the exam program.
            if (File.Exists(appPath))
            {
                System.Diagnostics.Process.Start(appPath);
            }
            isAppOpen = "1";
        }
        /// <summary>
        /// 定位服务器IP
        /// </summary>
        private void btnIPOK_Click(object sender, EventArgs e)
        {
            string cfgPath = Application.StartupPath + "\\connect.ini";
            // The typed text is saved as entered; FindSerIP then applies its length, PREJIAO and
            // same-network tests to it.
            string serIP = txtSerIP.Text.Trim();
            // This is saved before FindSerIP because that method reads the address from
            // connect.ini, not from the text box.
            GallaroSNormal.WriteFile(cfgPath, serIP);
            panIP.Visible = false;
            // Hiding the panel re-enables the timer before FindSerIP runs.
            timer1.Enabled = !panIP.Visible;
            FindSerIP();
        }

        /// <summary>
        /// 获取端口号
        /// </summary>
        /// <returns></returns>
        private static string getPort()
        {
            string iniPath = Application.StartupPath + "\\port.ini";
            // Trimming stops whitespace or a trailing line break in port.ini from counting toward
            // the length.
            string port = GallaroSNormal.ReadSingleFile(iniPath).Trim();
            // Anything shorter than three characters, such as "80", falls back to 5166.
            if (port == null || port.Length < 3) port = "5166";
            return port;
        }

        /// <summary>
        /// 设置ping
        /// </summary>
        private void btnSetPing_Click(object sender, EventArgs e)
        {
            // Pings the typed address without saving it to connect.ini.
            string host = txtSerIP.Text.Trim();
            string retmess = GetPing(host);
            MessageBox.Show(retmess);
        }

        /// <summary>
        /// ping一下查看
        /// </summary>
        /// <param name="host"></param>
        /// <returns></returns>
        private string GetPing(string host)
        {

            using Ping ping = new Ping();
            // Blocks the UI thread until a reply arrives or the request times out. An empty or
            // unresolvable host throws, and is reported as a failed request.
            PingReply pingReply = null;
            try { pingReply = ping.Send(host); } catch { }
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            // A null reply left by a caught exception fails both status checks and falls through
            // to the generic failure message.
            if (pingReply?.Status == IPStatus.Success)
            {
                sb.AppendLine(string.Format("Address: {0} ", pingReply.Address.ToString()));
                sb.AppendLine(string.Format("RoundTrip time: {0} ", pingReply.RoundtripTime));
                sb.AppendLine(string.Format("Time to live: {0} ", pingReply.Options.Ttl));
                sb.AppendLine(string.Format("Don't fragment: {0} ", pingReply.Options.DontFragment));
                sb.AppendLine(string.Format("Buffer size: {0} ", pingReply.Buffer.Length));
                sb.AppendLine("");
                sb.AppendLine("可以ping通，上面是详情。");
            }
            else if (pingReply?.Status == IPStatus.TimedOut)
            {
                sb.AppendLine( "请求超时！\r\n请检查：\r\n防火墙是否关闭、网线是否松动、教师机IP是否正确。");
            }
            else
            {
                sb.AppendLine("请求失败！\r\n请检查：\r\n防火墙是否关闭、网线是否松动、教师机IP是否正确。");
            }
            return sb.ToString();
        }

        /// <summary>
        /// 自动探测IP
        /// </summary>
        private void btnAutoIP_Click(object sender, EventArgs e)
        {
            string appPath = Application.StartupPath + "\\GallaroReceive.exe";
            // If the auto-detect helper program is absent, the click does nothing.
            if (!File.Exists(appPath)) return;
            // WaitForExit blocks the UI thread, including timer ticks, until the helper exits.
            // udpip.ini is read only after that plus one second.
            Process p = Process.Start(appPath);
            p.WaitForExit();
            Thread.Sleep(1000);
            appPath = Application.StartupPath + "\\udpip.ini";
            // Whatever udpip.ini holds, even nothing, replaces the text box content.
            string retIP = GallaroSNormal.ReadSingleFile(appPath);
            // Only fills the box. The address is saved to connect.ini when OK is clicked.
            this.txtSerIP.Text = retIP;

        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout: the timer ticks every 500 ms and starts enabled, the start button
        /// starts disabled until the count falls below 2, and the IP panel starts hidden.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrmStart));
            this.lblSchool = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.button1 = new System.Windows.Forms.Button();
            this.lblTime = new System.Windows.Forms.Label();
            this.lblIP = new System.Windows.Forms.Label();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.panIP = new System.Windows.Forms.Panel();
            this.btnAutoIP = new System.Windows.Forms.Button();
            this.btnSetPing = new System.Windows.Forms.Button();
            this.btnIPOK = new System.Windows.Forms.Button();
            this.txtSerIP = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.lblPCIP = new System.Windows.Forms.Label();
            this.panIP.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblSchool
            // 
            this.lblSchool.AutoSize = true;
            this.lblSchool.Font = new System.Drawing.Font("华文中宋", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.lblSchool.ForeColor = System.Drawing.Color.White;
            this.lblSchool.Location = new System.Drawing.Point(38, 19);
            this.lblSchool.Name = "lblSchool";
            this.lblSchool.Size = new System.Drawing.Size(82, 24);
            this.lblSchool.TabIndex = 0;
            this.lblSchool.Text = "XX中学";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(133)))), ((int)(((byte)(208)))));
            this.label1.Font = new System.Drawing.Font("黑体", 21.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.label1.ForeColor = System.Drawing.Color.White;
            this.label1.Location = new System.Drawing.Point(75, 75);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(416, 29);
            this.label1.TabIndex = 1;
            this.label1.Text = "中星睿典考试练习系统学生端";
            // 
            // button1
            // 
            this.button1.Enabled = false;
            this.button1.Location = new System.Drawing.Point(193, 253);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(157, 29);
            this.button1.TabIndex = 2;
            this.button1.Text = "确定";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // lblTime
            // 
            this.lblTime.AutoSize = true;
            this.lblTime.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(133)))), ((int)(((byte)(208)))));
            this.lblTime.Font = new System.Drawing.Font("微软雅黑", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.lblTime.ForeColor = System.Drawing.Color.White;
            this.lblTime.Location = new System.Drawing.Point(207, 205);
            this.lblTime.Name = "lblTime";
            this.lblTime.Size = new System.Drawing.Size(103, 25);
            this.lblTime.TabIndex = 3;
            this.lblTime.Text = "正在启动...";
            // 
            // lblIP
            // 
            this.lblIP.AutoSize = true;
            this.lblIP.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(133)))), ((int)(((byte)(208)))));
            this.lblIP.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.lblIP.ForeColor = System.Drawing.Color.White;
            this.lblIP.Location = new System.Drawing.Point(407, 9);
            this.lblIP.Name = "lblIP";
            this.lblIP.Size = new System.Drawing.Size(41, 12);
            this.lblIP.TabIndex = 4;
            this.lblIP.Text = "本机IP";
            // 
            // timer1
            // 
            this.timer1.Enabled = true;
            this.timer1.Interval = 500;
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // panIP
            // 
            this.panIP.Controls.Add(this.btnAutoIP);
            this.panIP.Controls.Add(this.btnSetPing);
            this.panIP.Controls.Add(this.btnIPOK);
            this.panIP.Controls.Add(this.txtSerIP);
            this.panIP.Controls.Add(this.label3);
            this.panIP.Controls.Add(this.lblPCIP);
            this.panIP.Location = new System.Drawing.Point(115, 138);
            this.panIP.Name = "panIP";
            this.panIP.Size = new System.Drawing.Size(342, 144);
            this.panIP.TabIndex = 5;
            this.panIP.Visible = false;
            // 
            // btnAutoIP
            // 
            this.btnAutoIP.BackColor = System.Drawing.Color.White;
            this.btnAutoIP.FlatAppearance.BorderSize = 0;
            this.btnAutoIP.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnAutoIP.ForeColor = System.Drawing.SystemColors.ControlText;
            this.btnAutoIP.Location = new System.Drawing.Point(37, 96);
            this.btnAutoIP.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.btnAutoIP.Name = "btnAutoIP";
            this.btnAutoIP.Size = new System.Drawing.Size(81, 28);
            this.btnAutoIP.TabIndex = 22;
            this.btnAutoIP.Text = "自动填写";
            this.btnAutoIP.UseVisualStyleBackColor = false;
            this.btnAutoIP.Click += new System.EventHandler(this.btnAutoIP_Click);
            // 
            // btnSetPing
            // 
            this.btnSetPing.BackColor = System.Drawing.Color.White;
            this.btnSetPing.FlatAppearance.BorderSize = 0;
            this.btnSetPing.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnSetPing.ForeColor = System.Drawing.SystemColors.ControlText;
            this.btnSetPing.Location = new System.Drawing.Point(135, 96);
            this.btnSetPing.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.btnSetPing.Name = "btnSetPing";
            this.btnSetPing.Size = new System.Drawing.Size(81, 28);
            this.btnSetPing.TabIndex = 21;
            this.btnSetPing.Text = "ping";
            this.btnSetPing.UseVisualStyleBackColor = false;
            this.btnSetPing.Click += new System.EventHandler(this.btnSetPing_Click);
            // 
            // btnIPOK
            // 
            this.btnIPOK.BackColor = System.Drawing.Color.White;
            this.btnIPOK.FlatAppearance.BorderSize = 0;
            this.btnIPOK.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnIPOK.Location = new System.Drawing.Point(233, 96);
            this.btnIPOK.Name = "btnIPOK";
            this.btnIPOK.Size = new System.Drawing.Size(81, 28);
            this.btnIPOK.TabIndex = 3;
            this.btnIPOK.Text = "确定";
            this.btnIPOK.UseVisualStyleBackColor = false;
            this.btnIPOK.Click += new System.EventHandler(this.btnIPOK_Click);
            // 
            // txtSerIP
            // 
            this.txtSerIP.Location = new System.Drawing.Point(117, 54);
            this.txtSerIP.Name = "txtSerIP";
            this.txtSerIP.Size = new System.Drawing.Size(197, 21);
            this.txtSerIP.TabIndex = 2;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.ForeColor = System.Drawing.Color.White;
            this.label3.Location = new System.Drawing.Point(35, 57);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(65, 12);
            this.label3.TabIndex = 1;
            this.label3.Text = "教师机IP：";
            // 
            // lblPCIP
            // 
            this.lblPCIP.AutoSize = true;
            this.lblPCIP.ForeColor = System.Drawing.Color.White;
            this.lblPCIP.Location = new System.Drawing.Point(35, 26);
            this.lblPCIP.Name = "lblPCIP";
            this.lblPCIP.Size = new System.Drawing.Size(53, 12);
            this.lblPCIP.TabIndex = 0;
            this.lblPCIP.Text = "本机IP：";
            // 
            // FrmStart
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(133)))), ((int)(((byte)(208)))));
            this.ClientSize = new System.Drawing.Size(571, 311);
            this.Controls.Add(this.panIP);
            this.Controls.Add(this.lblIP);
            this.Controls.Add(this.lblTime);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.lblSchool);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FrmStart";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "中星睿典考试系统";
            this.panIP.ResumeLayout(false);
            this.panIP.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

    }
}
