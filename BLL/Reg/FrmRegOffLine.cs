/*
 * Shows a dialog for offline registration and verification. The constructor builds a URL from the
 * current machine's registration fields and shows it as a QR code. It also sets the prompts
 * according to whether the machine is already registered. The user scans the code with a phone and
 * types the letter code shown there; the register button then either re-verifies a registered
 * machine or validates and stores a new registration. A link switches to online registration by
 * writing a flag file and opening the online form.
 */
using BLL.Reg;
using Common;
using Models;
using System;
using System.Windows.Forms;

namespace BLL.Reg
{
    /// <summary>
    /// 字母注册
    /// </summary>
    public partial class FrmRegOffLine : Form
    {
        public FrmRegOffLine()
        {
            InitializeComponent();

            label2.Text = "这是正常情况，不要害怕，不是付款，\r\n\r\n手机扫上面的二维码后输入就行";
            label5.Text = "例如 抖音、浏览器、爱奇艺、微信、QQ等，大部分APP" +
                "\r\n都有扫码功能，扫码并不是付款。"+
                "\r\n\r\n一般在App右上角或左上角的“方框”图标、“相"+
                "\r\n机”图标或者“加号+”图标等就是扫码工具。";


            this.Icon = CommonData.appIcon;

            this.Text = CommonData.curSubject.verQues + "(" + CommonData.kmdm.ToUpper() + ")_" + new StringOper().Time2Str();
            // OffLineReg has to run after InitializeComponent because it sets the text, size and
            // image of designer-created controls.
            OffLineReg();
        }

        /// <summary>
        /// 离线注册
        /// </summary>
        private void OffLineReg()
        {
            string url;

            string urlModel = "http://reg-a.example/";
            // The host is chosen by the parity of the usage count: num=3 selects the second host,
            // while num=4 keeps the first.
            int num = new StartData().getUserTimesNum();
            if (num % 2 == 1) urlModel = "http://reg-b.example/";


            //尚未注册
            if (CommonData.curPC.pcIsReg <= 0)
            {
                // An unregistered machine is one where pcIsReg is zero or negative; the ms value
                // joins the machine code with dashes removed, the numeric code, the memo and the
                // subject.
                url = urlModel + "reg/meg" +
                      "?ms=" + CommonData.curPC.pcJqm.Replace("-", "") +
                      CommonData.curPC.pcNumZcm + CommonData.curPC.pcMemo + CommonData.curSubject.km;

                //修改界面文字
                this.lblZmZcmInfo.Text = "输入29位字母码：";
                this.btnZmReg.Text = "注册";
                this.txtZmZcm.Size = new System.Drawing.Size(340, 23);
            }
            //已经注册
            else
            {
                // Substring(0, 10) requires pcNo to be at least 10 characters long, and the memo
                // is appended only when the numeric code starts with "7".
                url = urlModel + "reg/chck" +
                      "?ms=" + CommonData.curPC.pcNumZcm + CommonData.curPC.pcJqm.Replace("-", "") + CommonData.curPC.pcNo.Substring(0, 10);
                if (CommonData.curPC.pcNumZcm.Substring(0, 1) == "7")
                {
                    url += CommonData.curPC.pcMemo;
                }

                //修改界面文字
                this.lblZmZcmInfo.Text = "输入6位字母(随机)：";
                this.btnZmReg.Text = "验证";
                this.txtZmZcm.Size = new System.Drawing.Size(110, 23);
            }
            // The random parameter is added in both branches, after the ms value.
            url += "&r=" + new StringOper().GetTimeRnd();

            // The finished URL is encoded as a QR image with 150 passed as the size and replaces
            // the picture box image.
            picWeiXin.Image = new FrmUIDesign().intQrCode(url, 150);
            txtZmZcm.Focus();

            //关闭在线注册窗口
            FileSystemOperation.CloseWindow("在线注册_");
        }

        /// <summary>
        /// 离线注册
        /// </summary>
        private void btnZmReg_Click(object sender, EventArgs e)
        {
            string msg = "";
            string title = "字母注册码注册";

            // The typed text is normalised by GetSimpleString and then FullToHalf before either
            // branch checks it.
            string oneZCM = StringOper.GetSimpleString(txtZmZcm.Text);
            oneZCM = StringOper.FullToHalf(oneZCM);

            //已经注册
            if (CommonData.curPC.pcIsReg > 0)
            {
                // A result of 0 ends the process; any other result sets pcIsReg to 2, persists the
                // code and closes only this form.
                int i = new RegFromCom().reCheckout(oneZCM, "");
                if (i == 0)
                {
                    msg = "没有手动验证通过！请重新注册！";
                    MessageBox.Show(msg, title, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    Environment.Exit(0);
                }
                else
                {
                    msg = "zmzcm已验证成功！";
                    MessageBox.Show(msg, title, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    CommonData.curPC.pcIsReg = 2;

                    new SysRegInfo().WriteCheckStr(oneZCM);
                    this.Close();
                }
            }
            //尚未注册
            else
            {
                SysRegInfo reginfo = new SysRegInfo();
                // There are two checks: failing isRightLetter shows ERR13, and failing isRightYN
                // against the machine code shows ERR12; the form stays open after either error.
                bool isLetter = reginfo.isRightLetter(oneZCM);

                if (isLetter)
                {
                    isLetter = reginfo.isRightYN(CommonData.curPC.pcJqm, oneZCM);
                    if (isLetter)
                    {
                        string s = StringOper.GetSimpleString(oneZCM);
                        // The simplified code is written as both arguments, alongside the numeric
                        // code and a log file, and the process then exits because the message says
                        // the registration takes effect after a restart.
                        reginfo.WriteRegCC(s, s);
                        reginfo.WriteRegNN(CommonData.curPC.pcNumZcm);

                        string temp = @"d:\字母注册码.txt";
                        FileSystemOperation.WriteLog(temp, "", s, "", "");

                        msg = "字母注册码成功写入，请重启本软件后生效。";
                        MessageBox.Show(msg, title, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        Environment.Exit(0);
                    }
                    else
                    {
                        msg = "ERR12,字母注册码不正确，请仔细输入本次扫码生成的注册码。或者看一下灰字部分";
                        MessageBox.Show(msg, title, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    }
                }
                else
                {
                    msg = "ERR13,字母注册码不正确，请仔细认真、仔细认真、仔细认真检查后重新输入。";
                    MessageBox.Show(msg, title, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }
            }
        }

        /// <summary>
        /// Every key other than space, backspace or a letter is swallowed; a lowercase ASCII letter
        /// is shifted to uppercase, for example 'c' (99) - 'a' (97) + 'A' (65) = 67, which is 'C'.
        /// </summary>
        private void txtZmZcm_KeyPress(object sender, KeyPressEventArgs e)
        {
            //只允许输入字母和空格
            if (e.KeyChar != (char)' ' && e.KeyChar != '\b' && !char.IsLetter(e.KeyChar))
            {
                e.Handled = true;
            }
            //将小写字母转换为大写字母
            if (e.KeyChar >= 'a' && e.KeyChar <= 'z')
            {
                e.KeyChar = (char)(e.KeyChar - 'a' + 'A');
            }
        }

        /// <summary>
        /// 关闭
        /// </summary>
        private void btnClose_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// 联网模式下的注册
        /// </summary>
        private void lblOnlineReg_Click(object sender, EventArgs e)
        {
            //写入在线注册的标识
            FileSystemOperation.WriteFile(new StartData().getOnOffRegFile(), "1", "GB2312");

            // The online form is shown modally after the flag file is written, and this form
            // closes only after that dialog returns.
            FrmRegOnLine frm = new FrmRegOnLine();
            frm.ShowDialog();

            this.Close();
        }
    }
}
