/*
 * A settings form that lays out one editable row per question type of an exam structure and writes
 * the edited structure back as comma-separated system values. On construction it loads the stored
 * "u" values with the editing controls disabled; the default button loads the "d" values and
 * enables them, and the set button enables them without reloading. SetExamStructure rebuilds the
 * rows and keeps the loaded type list in shownClassList, which the save handler reuses when it
 * reads each row back by matching control Tags to row indexes.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using BLL;
using Models;

namespace BridaLin
{
    public partial class FrmSubSet : Form
    {
        // 屏幕上各行的题型表，SetExamStructure 载入的那一个
        private string shownClassList = "";

        public FrmSubSet()
        {
            InitializeComponent();
            // Opening with 0 shows the saved structure but leaves the row panel, time box and
            // mock-exam checkbox disabled until the user presses set or default.
            SetExamStructure(0);
        }

        #region 处理函数，独立函数体

        /// <summary>
        /// Any value other than 1 takes the "u" branch, so only 1 enables editing. typeNum and
        /// valueList are indexed by row, so each must hold at least as many entries as classList.
        /// </summary>
        private void SetExamStructure(int isDefault = 0)
        {
            checkSelfKaoChang.Enabled = false;
            splitConSelf.Panel1.Enabled = false;
            txtSelfTime.Enabled = false;

            List<string> classList = new List<string>();
            List<string> typeNum = new List<string>();
            List<string> valueList = new List<string>();
            if (isDefault == 1)
            {
                checkSelfKaoChang.Enabled = true;
                splitConSelf.Panel1.Enabled = true;
                txtSelfTime.Enabled = true;
                classList = Common.StringOper.StrToList(SysParaManager.GetSysValue("dClassList"), 0, ',');
                typeNum = Common.StringOper.StrToList(SysParaManager.GetSysValue("dTypeNum"), 0, ',');
                valueList = Common.StringOper.StrToList(SysParaManager.GetSysValue("dValueList"), 0, ',');
                txtSelfTime.Text = SysParaManager.GetSysValue("dTime");
            }
            else
            {
                classList = Common.StringOper.StrToList(SysParaManager.GetSysValue("uClassList"), 0, ',');
                typeNum = Common.StringOper.StrToList(SysParaManager.GetSysValue("uTypeNum"), 0, ',');
                valueList = Common.StringOper.StrToList(SysParaManager.GetSysValue("uValueList"), 0, ',');
                txtSelfTime.Text = SysParaManager.GetSysValue("uTime");
            }
            // Rejoined without a trailing comma, so a stored list such as "a,b," would come back
            // as "a,b".
            shownClassList = string.Join(",", classList);

            // uSelf is read here whichever branch was taken, so loading defaults keeps the saved
            // mock-exam choice.
            string checkSefRes = SysParaManager.GetSysValue("uSelf");
            if (checkSefRes == "1")
            {
                checkSelfKaoChang.Checked = true;
            }
            else
            {
                checkSelfKaoChang.Checked = false;
            }


            // Clearing first makes a reload replace the rows instead of stacking new ones under
            // the old. Disposing a control also takes it off the panel and frees its handle.
            for (int i = splitConSelf.Panel1.Controls.Count - 1; i >= 0; i--) splitConSelf.Panel1.Controls[i].Dispose();
            int _height = 38;
            int _plush = 8;
            // Row i sits at y = 38*i + 8, and its labels sit 3 pixels lower to line up with the
            // input text. For example, row 2 puts its inputs at y = 84 and its labels at y = 87.
            for (int i = 0; i < classList.Count; i++)
            {
                QuesClass qcinfo = QuesClassManager.GetQuesClassInfoByClass(classList[i]);

                Label lableInfo = new Label();
                lableInfo.Location = new Point(10, _height * i + 3 + _plush);
                lableInfo.Text = qcinfo.qCName;
                // Every control in a row carries the row index as its Tag. The save handler relies
                // on this to pair each number box and text box with its row.
                lableInfo.Tag = i;
                splitConSelf.Panel1.Controls.Add(lableInfo);


                NumericUpDown numericTypeNum = new NumericUpDown();
                numericTypeNum.Location = new Point(110, _height * i + _plush);
                numericTypeNum.Size = new Size(44, 21);
                numericTypeNum.Minimum = 0;
                // Choice-type questions allow up to 100 items and other types up to 5.
                if (QuesClassManager.IsChoiceQues(classList[i]))
                {
                    numericTypeNum.Maximum = 100;
                }
                else
                {
                    numericTypeNum.Maximum = 5;
                }
                // The stored count must fall in 0..Maximum, because NumericUpDown rejects an
                // out-of-range Value with an exception.
                numericTypeNum.Value = Common.StringOper.ObjectToInt(typeNum[i]);
                numericTypeNum.Tag = i;
                splitConSelf.Panel1.Controls.Add(numericTypeNum);


                Label lableInfo2 = new Label();
                lableInfo2.Location = new Point(155, _height * i + 3 + _plush);
                lableInfo2.Text = "小题  每题";
                lableInfo2.AutoSize = true;
                lableInfo2.Tag = i;
                splitConSelf.Panel1.Controls.Add(lableInfo2);


                TextBox txtQues = new TextBox();
                txtQues.Location = new Point(220, _height * i + _plush);
                txtQues.Size = new Size(34, 21);
                txtQues.Text = valueList[i];
                txtQues.Tag = i;
                splitConSelf.Panel1.Controls.Add(txtQues);


                Label lableInfo3 = new Label();
                lableInfo3.Location = new Point(255, _height * i + 3 + _plush);
                lableInfo3.Text = "分";
                lableInfo3.Tag = i;
                splitConSelf.Panel1.Controls.Add(lableInfo3);
            }



            // This box is ticked whenever a non-empty uClassList is found through GetJiaoSysValue,
            // the same store that save writes to.
            string subClassList = SysParaManager.GetJiaoSysValue("uClassList");
            if (subClassList != "")
            {
                checkUserSub.Checked = true;
            }
            else
            {
                checkUserSub.Checked = false;
            }
        }
        #endregion



        #region 事件

        private void splitConSelf_Panel1_Paint(object sender, PaintEventArgs e)
        {
            Common.FrmUIDesign frmUI = new Common.FrmUIDesign();
            // Draws a solid border on the row panel in RGB 202, 206, 219 each time the panel
            // paints.
            frmUI.SetPanelBorder((Panel)sender, e, 202, 206, 219, "A", System.Windows.Forms.ButtonBorderStyle.Solid);
        }

        private void btnSelfDefault_Click(object sender, EventArgs e)
        {
            SetExamStructure(1);
        }

        private void btnSelfCancel_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Enables editing of the rows already shown without reloading them, so any changes made so
        /// far stay in place.
        /// </summary>
        private void btnSelfSet_Click(object sender, EventArgs e)
        {
            checkSelfKaoChang.Enabled = true;
            splitConSelf.Panel1.Enabled = true;
            txtSelfTime.Enabled = true;
        }

        /// <summary>
        /// When checkUserSub is unticked, all five keys are written as empty strings, so the next
        /// load shows the box unticked.
        /// </summary>
        private void btnSetfSave_Click(object sender, EventArgs e)
        {
            string classList = "";
            string typeNum = "";
            string valueList = "";
            string testTime = "";
            string checkSef = "";
            if (checkUserSub.Checked)
            {
                classList = shownClassList;
                // One entry per row on screen. Each row's values are found by matching the
                // control's Tag to the row index.
                int count = Common.StringOper.StrToList(classList, 0, ',').Count;
                // Each value gets a trailing comma. For example, two rows with counts 3 and 5 and
                // scores 2 and 10 give "3,5," and "2,10,". Label controls also carry Tags, but the
                // type checks skip them.
                for (int i = 0; i < count; i++)
                {
                    foreach (Control control in splitConSelf.Panel1.Controls)
                    {
                        if (control is NumericUpDown && control.Tag.ToString() == i.ToString())
                        {
                            typeNum = typeNum + ((NumericUpDown)control).Value + ",";
                        }

                        if (control is TextBox && control.Tag.ToString() == i.ToString())
                        {
                            valueList = valueList + ((TextBox)control).Text + ",";
                        }
                    }
                }

                testTime = txtSelfTime.Text;
                // Stored as "1" or "0", and "1" is the only value that ticks the box on the next
                // load.
                if (checkSelfKaoChang.Checked)
                {
                    checkSef = "1";
                }
                else
                {
                    checkSef = "0";
                }
            }

            // The five keys are written one after another and the form then closes. Nothing
            // written here is checked first: the score and time texts are saved as typed.
            SysParaManager spm = new SysParaManager();
            spm.SetJiaoSysValue("uClassList", classList);
            spm.SetJiaoSysValue("uTypeNum", typeNum);
            spm.SetJiaoSysValue("uValueList", valueList);
            spm.SetJiaoSysValue("uTime", testTime);
            spm.SetJiaoSysValue("uSelf", checkSef);
            MessageBox.Show("已保存!", "自定义设置");
            Close();
        }
        #endregion
    }
}
