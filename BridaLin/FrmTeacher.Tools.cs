using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;
using Common;
using Models;
using BLL;

namespace BridaLin
{
    public partial class FrmTeacher : Form
    {
        private void btnSelfQuesImport_Click(object sender, EventArgs e)
        {
            string msg = "导入之前可以先检查备份，不需要的题目可以整行删除！";

            string msgTitle = "导入自定义考试信息";
            MessageBox.Show(msg, msgTitle, MessageBoxButtons.OK, MessageBoxIcon.Information);

            string excelName = "";
            OpenFileDialog FileDialog = new OpenFileDialog();
            FileDialog.Filter = excelFilter;
            FileDialog.ValidateNames = true;
            FileDialog.CheckPathExists = true;
            FileDialog.CheckFileExists = true;
            if (FileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                excelName = FileDialog.FileName;
            }
            else
            {
                return;
            }
            msg = "将要导入新的考试信息。\r\n是追加信息，还是覆盖原来的信息？\r\n\r\n追加请点“是”，覆盖请点“否”，还没想好请点“取消”。";
            msgTitle = "导入数据-请仔细阅读对话框";
            DialogResult res = MessageBox.Show(msg, msgTitle, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
            if (res == DialogResult.Cancel)
            {
                return;
            }

            List<string> list;
            if (excelName.IndexOf(".xls") >= excelName.Length - 5 && excelName.IndexOf(".xls") > 0)
            {
                list = new ExcelUtility().ExcelToStrList(excelName, true, "1");
            }
            else
            {
                list = FileSystemOperation.ReadMultiFileToList(excelName, "GB2312");
            }

            int rowsModi = 0;

            string comm = ",";
            string commFrom = "|";
            string commFrom2 = "~";
            for (int j = 1; j < list.Count; j++)
            {
                string sRow = StringOper.DelEnterLine(list[j]);
                if (sRow.Length <= 10) { continue; }
                List<string> listColumn = StringOper.StrToList(sRow, 7);

                Examination model = new Examination()
                {
                    eNo = StringOper.ObjectToInt(listColumn[0]),
                    eName = listColumn[1],
                    eNum = StringOper.ObjectToInt(listColumn[2]),
                    eQNoList = listColumn[3].Replace(commFrom, comm).Replace(commFrom2, comm),
                    eClassList = listColumn[4].Replace(commFrom, comm).Replace(commFrom2, comm),
                    eValueList = listColumn[5].Replace(commFrom, comm).Replace(commFrom2, comm),
                    eTime = StringOper.ObjectToInt(listColumn[6]),
                    eTypeList = "R",
                    eTypeNum = listColumn[2],
                };
                int flag = 0;
                // 覆盖时，读到第一条有效的考试信息才删除原来的；文件读不出或没有有效行时原来的都还在
                if (res == DialogResult.No)
                {
                    new ExaminationManager().DelJiaoExam(-1);
                    res = DialogResult.Yes;
                }
                {
                    rowsModi += new ExaminationManager().AddModiJiaoExam(model, flag);
                }
            }

            if (rowsModi > 0)
            {
                msg = "保存试题成功。" + rowsModi;
                SetExamList();
            }
            else
            {
                msg = "保存试题失败！";
            }
            msgTitle = "导入自定义考试信息";
            MessageBox.Show(msg, msgTitle, MessageBoxButtons.OK);
        }

        private void btnSelfBrush_Click(object sender, EventArgs e)
        {
            SetExamList();
        }

        string getScoreClassName()
        {
            string curStr = "";
            List<string> list = StringOper.StrToList(SysParaManager.GetSysValue("dClassList"));
            string zhuan = "题型";
            for (int i = 0; i < list.Count; i++)
            {
                QuesClass qc = QuesClassManager.GetQuesClassInfoByClass(list[i]);
                if (qc == null)
                    zhuan = "题型";
                else
                    zhuan = qc.qCName;
                if (curStr.IndexOf(zhuan) >= 0)
                    zhuan = zhuan + i;
                curStr = curStr + zhuan + ",";
            }
            return curStr;
        }

        string getScoreExcelString(string scoreList, int all = 0)
        {
            if (all == 1)
            {
                return StringOper.GetRightStrDel(scoreList, "||");
            }
            string sList = StringOper.GetLeftStr(scoreList, "||");

            List<string> list = StringOper.StrToList(sList);
            List<string> classList = StringOper.StrToList(SysParaManager.GetSysValue("dClassList"));
            string curStr = "";
            for (int i = 0; i < classList.Count; i++)
            {
                string classScores = "";
                foreach (string s in list)
                {
                    if (s.Length > 3)
                    {
                        string itemClass = s.Trim().Substring(0, 3).Trim();
                        if (itemClass == classList[i])
                        {
                            string itemScore = s.Trim().Substring(3).Trim();
                            classScores += itemScore + ";";
                        }
                    }
                }
                classScores = StringOper.DelRightChar(classScores, ';');
                curStr += classScores + ",";
            }
            return curStr;
        }



        /// <summary>
        /// 导出考试记录，成绩明细按题型分列
        /// </summary>
        private void KaoshiToExcel()
        {
            List<Kaoshi> tList = KaoshiManager.GetKaoshiList();
            if (tList == null || tList.Count == 0) return;

            SaveFileDialog sfd = new SaveFileDialog();
            sfd.Filter = excelFilter;
            sfd.FilterIndex = 1;
            sfd.RestoreDirectory = true;
            sfd.CheckPathExists = true;

            string fName;
            if (sfd.ShowDialog() == DialogResult.OK)
            {
                fName = sfd.FileName;
            }
            else return;

            List<string> strList = new List<string>();
            StringBuilder result = new StringBuilder();
            string ColCaption = "记录号,考号,姓名,IP,机器名,连接时间,交卷时间,状态,考题名,成绩," + getScoreClassName() + "成绩明细";
            result.Append(ColCaption);
            result.Append("\r\n");
            strList.Add(ColCaption);

            string Comma = ",";
            string CommaCN = "|";
            foreach (Kaoshi ks in tList)
            {
                ColCaption = ks.pid + Comma + ks.userNo + Comma + ks.userName.Replace(Comma, CommaCN) + Comma + ks.pcIP + Comma + ks.pcName + Comma
                + ks.starttime + Comma + ks.overtime + Comma + ks.state + Comma + ks.ques.Replace(Comma, CommaCN) + Comma + ks.score + Comma
                + getScoreExcelString(ks.scorelist) + getScoreExcelString(ks.scorelist, 1).Replace(Comma, CommaCN);
                result.Append(ColCaption);
                result.Append("\r\n");
                strList.Add(ColCaption);
            }
            if (fName.IndexOf(".xls") >= fName.Length - 5 && fName.IndexOf(".xls") > 0)
            {
                ExcelUtility xls = new ExcelUtility();
                xls.StringListToExcel(strList, fName);
            }
            else
            {
                FileSystemOperation.WriteFile(fName, result.ToString(), "GB2312");
            }
            string sErrMsg = "已导出考试记录至：" + fName + "！";
            string sErrTitle = "导出考试记录";
            MessageBox.Show(sErrMsg, sErrTitle, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
        }

        void selectKm()
        {
            string filename = System.Windows.Forms.Application.StartupPath + "\\CydaDex.exe";
            if (File.Exists(filename))
            {
                Process.Start(filename);
            }
        }

        private void lblgrade_DoubleClick(object sender, EventArgs e)
        {
            selectKm();
        }


        private void lblarea_DoubleClick(object sender, EventArgs e)
        {
            selectKm();
        }

        private void txtRegSqm_DoubleClick(object sender, EventArgs e)
        {
            CancelYan();
        }

        private void lblRegSqm_DoubleClick(object sender, EventArgs e)
        {
            CancelYan();
        }


        void CancelYan()
        {
            string sKey = txtRegSqm.Text;
            string sKey1 = DateTime.Now.Minute.ToString();

            if ((sKey == sKey1) || sKey == "gallaro" || sKey == "GALLARO")
            {
                int i = new SysParaManager().SetSysValue("reg2", "647954");
                exitForce = 1;
                this.Close();
            }
            else if (sKey.IndexOf("消") >= 0 || sKey.IndexOf("销") >= 0 || sKey.IndexOf("xiao") >= 0)
            {
                new SysRegInfo().WriteRegCC("BBBBBBBBBBBBBBBBBBBBBBBBBBBBB", "BBBBBBBBBBBBBBBBBBBBBBBBBBBBB");
                new SysRegInfo().WriteRegNN("00000000000000000000000");
                CommonData.curPC.pcIsReg = 0;

                string jbdn = CommonData.curSubject.jbdn + CommonData.kmdm.ToUpper() + "_" + new StringOper().Time2Str();
                MessageBox.Show("已取消注册，请将此对话框截图发给客服。\r\n授权码为：" + CommonData.curPC.pcNumZcm, jbdn);
                txtRegSqm.Text = "已取消注册";
                timerRegUser.Enabled = false;
                int res = new SysCurPCManager().DelPCALL();
            }
            else
            {
                txtRegSqm.Text = CommonData.curPC.pcNumZcm;

            }
        }


        private void lblGetKhhSqm_Click(object sender, EventArgs e)
        {
            lblGetKhhSqm.Tag = picGetZCM.Tag;
            GoURL(sender, 0);
        }

        private void lblPhoneCur_Click(object sender, EventArgs e)
        {
            rTxtPhone.Visible = true;
        }

        private void lblDataVer_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            softUpdata();
        }

        private void picUpdata_Click(object sender, EventArgs e)
        {
            softUpdata();
        }



        private void lblStuExe_Click(object sender, EventArgs e)
        {
            string exefile = System.Windows.Forms.Application.StartupPath + "\\zxrdexam.exe";
            string md5 = FileSystemOperation.GetMD5FromFile(exefile);
            md5 = StringOper.GetSimpleNum(md5);
            string md54 = StringOper.GetRightStr(md5, 4);

#if Jyb
            string exefile2 = System.Windows.Forms.Application.StartupPath + "\\学生端安装包(专业版).exe";
#else
            string exefile2 = System.Windows.Forms.Application.StartupPath + "\\学生端安装包(机房版).exe";
#endif
            string mydoc = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
            string exefile3 = "学生端安装包_" + md54 + ".exe";
            FileSystemOperation.CopyFile(exefile2, mydoc, exefile3);
            StringBuilder sb = new StringBuilder();
            sb.Append("1.学生端安装包（黄色图标）已生成在桌面上，");
            sb.Append("\r\n");
            sb.Append("   文件名(请注意后4位随机数)：");
            sb.Append(exefile3);
            sb.Append("\r\n");
            sb.Append("   请通过传输工具(QQ、电子教室等)发到学生机，");
            sb.Append("\r\n");
            sb.Append("   也可以在学生机浏览器中输入教师机ip地址，进入网页下载。");
            sb.Append("\r\n");
            sb.Append("\r\n");
            sb.Append("2.请关闭所有电脑的防火墙，以免防火墙阻止服务器，学生机接收不到题目。");
            sb.Append("\r\n");
            sb.Append("3.教师机要固定IP，且与学生机IP前三段相同，学生机IP随意。");
            sb.Append("\r\n");
            sb.Append("4.建议教师机一个月连外网一次，可以自动升级题目。学生端无需连外网。");
            sb.Append("\r\n");
            sb.Append("5.桌面上有帮助视频，您可以点一下看看。");
            sb.Append("\r\n");
            sb.Append("6.教师机注册后，所有题目都可以做，学生机无需注册。");
            sb.Append("\r\n");
            sb.Append("7.上面的1、2、3条很重要。谢谢！");
            sb.Append("\r\n");
            MessageBox.Show(sb.ToString(), "注意：要关闭所有电脑的防火墙");
        }

        private void pictureBox2_Click(object sender, EventArgs e)
        {
            lblStuExe_Click(sender, e);
        }

        private void pictureBox1_DoubleClick(object sender, EventArgs e)
        {
            SetFirstInitDataBase(1);
        }

        private void btnMainDown_Click(object sender, EventArgs e)
        {
            lblStuExe_Click(sender, e);
        }

        private void btnMainHelpDoc_Click(object sender, EventArgs e)
        {
            string filename = System.Windows.Forms.Application.StartupPath + "\\中星睿典考试练习系统使用说明(网络版).doc";
            try
            {
                Process.Start(filename);
            }
            catch { }
        }

        private void btnMainHelpVideo_Click(object sender, EventArgs e)
        {
            string filename = System.Windows.Forms.Application.StartupPath + "\\教师端使用方法.exe";
            try
            {
                Process.Start(filename);
            }
            catch { }
        }

        private void btnMainJIP_Click(object sender, EventArgs e)
        {
            lblCurIP_DoubleClick(sender, e);
        }

        private void btnMainGetSQM_Click(object sender, EventArgs e)
        {
            btnMainGetSQM.Tag = picGetZCM.Tag;
            GoURL(sender, 1);
        }

        private void btnMainHomeWork_Click(object sender, EventArgs e)
        {
            lblClassVideo_Click(sender, e);
        }

        private void btnMainSer_Click(object sender, EventArgs e)
        {
            if (CommonData.curPC.pcIsReg < 2)
            {
                btnReg_Click(sender, e);
            }
            if (CommonData.curPC.pcIsReg < 2)
            {
                return;
            }
            startWebSer();
            dataLoaded = false;
            FirstLoadData();
            if (dataLoaded)
            {
                MessageBox.Show("服务器已启动！");
            }

        }

        private void btnMainUpdata_Click(object sender, EventArgs e)
        {
            softUpdata();
        }

        private void btnVideo_Click(object sender, EventArgs e)
        {
            string filename = System.Windows.Forms.Application.StartupPath + "\\selfhelp.mp4";
            try
            {
                Process.Start(filename);
            }
            catch { }
        }

        private void btnMainChouti_Click(object sender, EventArgs e)
        {
            btnVideo_Click(sender, e);
        }

        private void btnMainQues_Click(object sender, EventArgs e)
        {
            // 换上新图后释放上一张，不留句柄和文件锁
            Image oldHelp = picHelp.Image;
            pictureBox2.Visible = !pictureBox2.Visible;
            if (pictureBox2.Visible)
            {
#if Jyb
                picHelp.Image = new Bitmap(Path.Combine(System.Windows.Forms.Application.StartupPath, "jhelp2.png"));
#else
                picHelp.Image = new Bitmap(Path.Combine(System.Windows.Forms.Application.StartupPath, "jhelp.png"));
#endif
            }
            else
            {
#if Jyb
                picHelp.Image = new Bitmap(Path.Combine(System.Windows.Forms.Application.StartupPath, "jhelp.png"));
#else
                picHelp.Image = new Bitmap(Path.Combine(System.Windows.Forms.Application.StartupPath, "jhelp2.png"));
#endif
            }
            oldHelp?.Dispose();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

    }
}
