/*
 * Builds an exam paper on the teacher form. The teacher picks a question type, ticks questions
 * from that type's bank and adds them to the working paper in prePaperList, where they can be
 * reordered or removed. The paper is saved as an Examination whose question numbers, classes and
 * scores are stored as comma-joined strings. Saved papers are listed in dGridPaperList; clicking
 * one rebuilds prePaperList from those strings for editing, and sending it makes it a current exam
 * shown in dGridPaperCur. The isEditExam flag is set by the edit actions and cleared by a
 * successful save or a discard, so switching papers asks first. lblSelfEno holds the loaded
 * paper's number, and a value of zero or less means a new paper.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;
using System.IO;
using System.Text;

using Common;
using BLL;
using Models;
using BLL.TDAL;


namespace BridaLin
{
    public partial class FrmTeacher : Form
    {
        /// <summary>
        /// 用于组卷
        /// </summary>
        private void SetExamList()
        {
            //设置当前考试
            SetExamCur();
            // The current-exam grid is refreshed first, so one call keeps both paper grids in step
            // after a save, send or delete.
            List<Examination> tList = new BLL.ExaminationManager().GetJiaoExamList();
            if (tList == null || tList.Count == 0)
            {
                // With no saved papers the grid is unbound and shows one empty column whose header
                // tells the teacher nothing has been composed yet.
                dGridPaperList.DataSource = null;
                DataGridViewColumn mSelect = new DataGridViewColumn();
                mSelect.HeaderText = "历次试卷库(未组卷)";
                dGridPaperList.Columns.Clear();
                dGridPaperList.Columns.Add(mSelect);
            }
            else
            {
                // Columns are cleared before binding so that the placeholder column from the empty
                // case does not stay next to the generated ones.
                dGridPaperList.Columns.Clear();
                dGridPaperList.DataSource = tList;
                // Every generated column is hidden first, so only the columns re-enabled below
                // show, whatever properties Examination has.
                for (int i = 0; i < dGridPaperList.ColumnCount; i++)
                {
                    dGridPaperList.Columns[i].Visible = false;
                }
                dGridPaperList.Columns["eNo"].Visible = false;
                dGridPaperList.Columns["eNo"].FillWeight = 10;
                dGridPaperList.Columns["eNo"].HeaderText = "No";

                // Only the paper name is shown, but eNo stays in the row, because
                // dGridListCellClick and btnSelfDelHis_Click read it to find the record.
                dGridPaperList.Columns["eName"].Visible = true;
                dGridPaperList.Columns["eName"].FillWeight = 50;
                dGridPaperList.Columns["eName"].HeaderText = "历次试卷库";
            
                txtCurQues.Text += this.dGridPaperList.RowTemplate.Height + "-";

                dGridPaperList.AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.None;
                dGridPaperList.RowTemplate.Height = 25;

                txtCurQues.Text += this.dGridPaperList.RowTemplate.Height;

                // Rows are fixed at 25 pixels in the template, then set back to size by their
                // content, leaving headers out of the auto-sizing.
                dGridPaperList.AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.AllCellsExceptHeaders;

                // When no paper is loaded (the label is zero, negative or not a number), the
                // default first-row selection is removed so no paper looks loaded.
                int eNo = StringOper.ObjectToInt(this.lblSelfEno.Text);
                if (eNo <= 0) dGridPaperList.ClearSelection();
            }
        }
        /// <summary>
        /// 作答试卷
        /// 当前考试
        /// </summary>
        private void SetExamCur()
        {
            // Fills the grid of papers currently sent to examinees. When there are none, it also
            // resets the answer setting.
            List<Examination> tList = new BLL.ExaminationManager().GetJCurExamList();
            if (tList == null || tList.Count == 0)
            {
                this.dGridPaperCur.DataSource = null;
                // With no current exam, the "examansjiao" system value is stored as "NO_Exam" and
                // the checkbox is unticked, so no answer setting is left from an exam that no
                // longer exists.
                string jansjiao = "NO_Exam";
                checkAnsJiao.Checked = false;
                new SysParaManager().SetJiaoSysValue("examansjiao", jansjiao);
                DataGridViewColumn mSelect = new DataGridViewColumn();
                mSelect.HeaderText = "当前考试试卷(未发送)";
                dGridPaperCur.Columns.Clear();
                dGridPaperCur.Columns.Add(mSelect);
            }
            else
            {
                // Same rebinding as SetExamList: clear columns, unbind, then bind, so old
                // placeholder or generated columns are not kept.
                dGridPaperCur.Columns.Clear();

                dGridPaperCur.DataSource = null;
                dGridPaperCur.DataSource = tList;
                for (int i = 0; i < dGridPaperCur.ColumnCount; i++)
                {
                    dGridPaperCur.Columns[i].Visible = false;
                }
                dGridPaperCur.Columns["eNo"].Visible = false;
                dGridPaperCur.Columns["eNo"].FillWeight = 10;
                dGridPaperCur.Columns["eNo"].HeaderText = "No";

                dGridPaperCur.Columns["eName"].Visible = true;
                dGridPaperCur.Columns["eName"].FillWeight = 50;
                dGridPaperCur.Columns["eName"].HeaderText = "当前考试试卷";
            }
        }
        /// <summary>
        /// 设置题目类型
        /// </summary>
        private void SetUnitList()
        {

            //返回当前可选的题目类型

            List<UnitInfo> unitList = new List<UnitInfo>();
            // The first entry is a placeholder with class "R". btnSelfQuesAdd_Click rejects index
            // 0, so this entry can never be added to a paper.
            UnitInfo u0 = new UnitInfo();
            u0.uName = "请选择试题类型"; u0.uClass = "R";
            unitList.Add(u0);



            // The real question types follow the placeholder, so their combo index is one more
            // than their index in CommonData.AllUnitList.
            unitList.AddRange(CommonData.AllUnitList);

            //为下拉列表绑定数据
            this.icomClass.DataSource = unitList;
            this.icomClass.DisplayMember = "uName";
            this.icomClass.ValueMember = "uClass";

            // The score starts at 0 until a real type is picked, which makes adding a question
            // fail the score check at first.
            this.txtSelfValue.Text = "0";
        }
        /// <summary>
        /// 根据类型显示题目
        /// </summary>
        /// <param name="qClass"></param>
        private void SetQuesDataByClass(string qClass)
        {
            // Binding a new list regenerates the columns, so the layout, including the checkbox
            // column, has to be applied again right after.
            List<Question> queList = QuestionManager.GetQuestionLightList(qClass);
            dGridQuesClassData.DataSource = queList;

            setdGridQuesClassDataSize();
        }
        /// <summary>
        /// Hides all columns but the bank number and description, then inserts an "IsChecked"
        /// checkbox column at index 0. The click handler reads selection state from cell 0, so the
        /// checkbox must stay first.
        /// </summary>
        private void setdGridQuesClassDataSize()
        {
            for (int i = 0; i < dGridQuesClassData.ColumnCount; i++)
            {
                dGridQuesClassData.Columns[i].Visible = false;
            }
            dGridQuesClassData.Columns["qNo"].Visible = true;
            dGridQuesClassData.Columns["qNo"].FillWeight = 5f;
            dGridQuesClassData.Columns["qNo"].HeaderText = "No";

            dGridQuesClassData.Columns["qDescription"].Visible = true;
            dGridQuesClassData.Columns["qDescription"].FillWeight = 40f;
            dGridQuesClassData.Columns["qDescription"].HeaderText = "待选试题（题库列表）";

            DataGridViewCheckBoxColumn checkColumn = new DataGridViewCheckBoxColumn();
            checkColumn.HeaderText = "选";
            checkColumn.Name = "IsChecked";
            checkColumn.TrueValue = true;
            checkColumn.FalseValue = false;
            // The column is bound to the IsChecked property, so the tick is stored on the bound
            // Question object, not only in the grid cell.
            checkColumn.DataPropertyName = "IsChecked";

            dGridQuesClassData.Columns.Insert(0, checkColumn); 
            dGridQuesClassData.Columns[0].FillWeight = 4f;
        }
        /// <summary>
        /// 预览选择
        /// 单选
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dGridQuesClassData_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            //通过sender还原成原始的DataGridView类型，以供接下来使用  
            DataGridView currentdv = (DataGridView)sender;

            // Header clicks (negative row) and row-header clicks (column -1) do not toggle. They
            // fall through to the rebuild below, which only re-reads the current ticks.
            if (e.RowIndex >= 0 && e.ColumnIndex != -1)
            {
                //选择行
                this.lblCurClass.Text = lblAddClass.Text;

                // The preview uses the class last picked in the combo, because this grid only
                // lists questions of that class.
                object obj = currentdv.Rows[e.RowIndex].Cells["qNo"].Value;
                int qNo = StringOper.ObjectToInt(obj);
                ShowCurQues(this.lblCurClass.Text, qNo);

                // EditedFormattedValue gives the shown state even while the cell is still being
                // edited. Clicking anywhere in a row flips that row's tick.
                if ((Boolean)dGridQuesClassData.Rows[e.RowIndex].Cells[0].EditedFormattedValue)
                {
                    dGridQuesClassData.Rows[e.RowIndex].Cells[0].Value = false;
                }
                else
                {
                    dGridQuesClassData.Rows[e.RowIndex].Cells[0].Value = true;
                }
                
                // Ticking or unticking counts as editing, so leaving the paper unsaved prompts the
                // teacher.
                isEditExam = true;
            }

            //初始化
            StringBuilder strQNo = new StringBuilder();
            // Rebuilds the selection from all ticked rows, not only the clicked one. For example,
            // with rows for bank numbers 3 and 7 ticked, the text becomes "3,7" once the trailing
            // comma is removed.
            for (int i = 0; i < this.dGridQuesClassData.RowCount; i++)
            {
                if ((Boolean)dGridQuesClassData.Rows[i].Cells[0].EditedFormattedValue)
                {
                    strQNo.Append(dGridQuesClassData.Rows[i].Cells["qNo"].Value + ",");
                }
            }
            //选中的题目No
            txtSelfTno.Text = StringOper.DelRightChar(strQNo.ToString(), ',');
        }

        /// <summary>
        /// Lays out the paper-structure grid bound to prePaperList. The named columns must exist as
        /// prePaper properties, so it can only be called after binding.
        /// </summary>
        private void setdGridUnitListSize()
        {
            this.dGridPaperStructure.Columns["tNo"].FillWeight = 5f;
            this.dGridPaperStructure.Columns["tNo"].HeaderText = "题号";


            // The class code is kept but hidden; dGridPaperStructure_CellClick reads it from the
            // hidden cell to look up the question.
            this.dGridPaperStructure.Columns["tClass"].HeaderText = "C";
            this.dGridPaperStructure.Columns["tClass"].Visible = false;

            this.dGridPaperStructure.Columns["tCName"].FillWeight = 8f;
            this.dGridPaperStructure.Columns["tCName"].HeaderText = "试题类型";

            this.dGridPaperStructure.Columns["tQNo"].FillWeight = 10f;
            this.dGridPaperStructure.Columns["tQNo"].HeaderText = "题库No(可多选)";
            // tQNo can hold several alternative bank numbers when advanced editing is on (see
            // btnSelfQuesGJ_Click), so it is wider than the sequence column.
            this.dGridPaperStructure.Columns["tQNo"].ToolTipText = "此列可添加多组试题，需要请点“高级”按钮";

            this.dGridPaperStructure.Columns["qDescription"].FillWeight = 15f;
            this.dGridPaperStructure.Columns["qDescription"].HeaderText = "题目描述(已选试题)";


            this.dGridPaperStructure.Columns["tScore"].FillWeight = 5f;
            this.dGridPaperStructure.Columns["tScore"].HeaderText = "分值";
        }

        /// <summary>
        /// 题目预览
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dGridPaperStructure_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            
            //通过sender还原成原始的DataGridView类型，以供接下来使用  
            DataGridView currentdv = (DataGridView)sender;
            // A header row click has a negative row index and nothing to preview. A row header
            // click has column index -1 and still previews its row.
            if(e.RowIndex < 0) return;
            // lblCurTno keeps the 1-based paper position of the clicked row. The move and delete
            // buttons turn it back into a list index.
            this.lblCurTno.Text = StringOper.ObjectToString(currentdv.Rows[e.RowIndex].Cells["tNo"].Value);
            string tClass = StringOper.ObjectToString(currentdv.Rows[e.RowIndex].Cells["tClass"].Value);
            this.lblCurClass.Text = tClass;

            // When the tQNo text does not convert to a positive number, ShowCurQues shows its "not
            // chosen" message and does no lookup.
            int qNo = StringOper.ObjectToInt(currentdv.Rows[e.RowIndex].Cells["tQNo"].Value);
            ShowCurQues(tClass, qNo);
        }
        /// <summary>
        /// 题目预览
        /// </summary>
        /// <param name="tClass"></param>
        /// <param name="qNo"></param>
        private void ShowCurQues(string tClass, int qNo)
        {
            // Looks up the question by class and bank number and shows it in the preview box.
            // Non-choice questions also get their title on a new line, and every "◎" in the text
            // becomes a line break.
            if (qNo > 0)
            {
                Question objQues = QuestionManager.GetQuestionByqClassqNo(tClass, qNo);
                string strQDespt = objQues.qDescription;
                if (!QuesClassManager.IsChoiceQues(tClass))
                {
                    strQDespt += "\r\n" + objQues.qTitle;
                }
                this.txtCurQues.Text = strQDespt.Replace("◎", "\r\n");
            }
            else
            {
                this.txtCurQues.Text = "还未选择试题，或者选题不止一个（请自行在右边点击预览）";
            }
        }
        /// <summary>
        /// 试题左移
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnSelfQuesUp_Click(object sender, EventArgs e)
        {
            // The label is 1-based, so the result is the list index. For example, label "3" gives
            // index 2: items 2 and 1 swap, their tNo become 2 and 3, the label becomes "2" and
            // grid row 1 is selected. Index 0 cannot move up.
            int tNo = StringOper.ObjectToInt(this.lblCurTno.Text) - 1;
            if (tNo >= 1 && prePaperList.Count > 0 && tNo < prePaperList.Count)
            {
                prePaper tPaper = prePaperList[tNo];

                prePaperList[tNo] = prePaperList[tNo - 1];
                prePaperList[tNo - 1] = tPaper;

                // The tNo values are rewritten after the swap so that the numbers stay 1-based and
                // in list order.
                prePaperList[tNo - 1].tNo = tNo;
                prePaperList[tNo].tNo = tNo + 1;

                // Setting the same list object again does not regenerate columns, so the column
                // layout is kept and Refresh redraws the swapped values.
                this.dGridPaperStructure.DataSource = prePaperList;
                this.dGridPaperStructure.Refresh();
                this.lblCurTno.Text = tNo.ToString();
                dGridPaperStructure.Rows[tNo - 1].Selected = true;
            }
            isEditExam = true;
        }
        /// <summary>
        /// 试题右移
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnSelfQuesDown_Click(object sender, EventArgs e)
        {
            // Mirror of moving up. Label "3" gives index 2, which needs at least four items. Items
            // 2 and 3 swap and are renumbered 3 and 4, the label becomes "4" and grid row 3 is
            // selected. The last item cannot move down.
            int tNo = StringOper.ObjectToInt(this.lblCurTno.Text) - 1;
            if (tNo >= 0 && prePaperList.Count > 0 && tNo < prePaperList.Count - 1)
            {
                prePaper tPaper = prePaperList[tNo];

                prePaperList[tNo] = prePaperList[tNo + 1];
                prePaperList[tNo + 1] = tPaper;

                prePaperList[tNo + 1].tNo = tNo + 2;
                prePaperList[tNo].tNo = tNo + 1;

                this.dGridPaperStructure.DataSource = prePaperList;
                this.dGridPaperStructure.Refresh(); 
                this.lblCurTno.Text = (tNo + 2).ToString();
                dGridPaperStructure.Rows[tNo + 1].Selected = true;
            }
            isEditExam = true;
        }
        /// <summary>
        /// 删除试题
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnSelfQuesDel_Click(object sender, EventArgs e)
        {
            // Turns the 1-based label into an index and asks before removing, showing that
            // question's description in the prompt.
            int tNo = StringOper.ObjectToInt(this.lblCurTno.Text) - 1;
            if (tNo >= 0 && prePaperList.Count > 0 && tNo < prePaperList.Count)
            {
                {
                    string strSesc = "确实要删除" + prePaperList[tNo].qDescription + "吗？";
                    string strTitle = "删除题目";
                    DialogResult dr = MessageBox.Show(strSesc, strTitle, MessageBoxButtons.YesNo,
                        MessageBoxIcon.Question);
                    if (dr == DialogResult.Yes)
                    {
                        // Items after the removed one are numbered before removal: the item at
                        // index i gets tNo i, its 1-based position once the list shifts left. For
                        // example, removing label 2 from four items renumbers the old third and
                        // fourth items to 2 and 3.
                        for (int i = tNo + 1; i < prePaperList.Count; i++)
                        {
                            prePaperList[i].tNo = i;
                        }
                        // A new list object, so the grid's rebinding does not keep the old
                        // position, which is past the end once the last question is removed.
                        prePaperList = new List<prePaper>(prePaperList);
                        prePaperList.RemoveAt(tNo);
                        // Unbinding then binding regenerates the grid's columns, so the layout has
                        // to be applied again.
                        dGridPaperStructure.DataSource = null;
                        dGridPaperStructure.DataSource = prePaperList;
                        setdGridUnitListSize();
                    }
                }
            }
            isEditExam = true;
        }
        /// <summary>
        /// 清空试题
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void button1_Click(object sender, EventArgs e)
        {
            // Asks only when the paper has rows. An empty paper is cleared without a prompt.
            if (dGridPaperStructure.RowCount > 0)
            {
                string strSesc = "确实要清空所有吗？";
                string strTitle = "清空题目";
                DialogResult dr = MessageBox.Show(strSesc, strTitle, MessageBoxButtons.YesNo,
                    MessageBoxIcon.Question);
                if (dr != DialogResult.Yes) return;
            }

            // Resets the working paper, the bank grid, the ticked numbers and the paper name. It
            // also sets lblSelfEno to -300, a number below zero, so the next save adds a new paper
            // instead of changing the one loaded.
            prePaperList = new List<prePaper>();
            dGridPaperStructure.DataSource = null;
            dGridPaperStructure.DataSource = prePaperList;
            setdGridUnitListSize();

            List<Question> queList = new List<Question>();
            dGridQuesClassData.DataSource = null;
            dGridQuesClassData.DataSource = queList;
            setdGridQuesClassDataSize();

            this.txtSelfTno.Text = "";
            this.txtSelfExamName.Text = "";
            this.lblSelfEno.Text = "-300";
            dGridPaperList.ClearSelection();
        }
        /// <summary>
        /// 添加试题
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnSelfQuesAdd_Click(object sender, EventArgs e)
        {
            // Three checks come first, in order: the score must be positive, a real type must be
            // chosen (index 0 is the placeholder), and the ticked-number text must give at least
            // one entry.
            double value = StringOper.ObjectToNum(txtSelfValue.Text);
            if (value <= 0)
            {
                string strErrMsg = "请重新选择试题类型或者修改分值。";
                string strCap = "分数不能为0";
                MessageBox.Show(strErrMsg, strCap, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
            else if (icomClass.SelectedIndex == 0)
            {
                string strErrMsg = "请重新选择一个具体的题目类型。";
                string strCap = "请选择类型";
                MessageBox.Show(strErrMsg, strCap, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
            else if (txtSelfTno.Text.Trim() == "" || 
                StringOper.StrToList(txtSelfTno.Text,0,',') == null ||
                StringOper.StrToList(txtSelfTno.Text, 0, ',').Count < 1)
            {
                string strErrMsg = "请至少选择一个题目。";
                string strCap = "请选择题目";
                MessageBox.Show(strErrMsg, strCap, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
            else
            {
                // A null list and an empty list are both replaced with a fresh list before adding.
                if (prePaperList == null || prePaperList.Count == 0) prePaperList = new List<prePaper>();
                List<string> qNoList = StringOper.StrToList(this.txtSelfTno.Text, 0, ',');
                foreach (string str in qNoList)
                {
                    // Entries that convert to 0 are skipped. Any other value below 1 is raised to
                    // 1 before the lookup.
                    int qNo = StringOper.ObjectToInt(str);
                    string desp = "【还未选择】";
                    if (qNo != 0)
                    {
                        desp = "已经选择";
                        if (qNo < 1) qNo = 1;
                        Question queTemp = QuestionManager.GetQuestionByqClassqNo(lblAddClass.Text, qNo);
                        desp = queTemp.qDescription;
                        // A question with the same class and bank number as one already on the
                        // paper is not added again, so ticking it twice gives one entry.
                        if (!isInPaperList(lblAddClass.Text, qNo.ToString()))
                        {
                            // New entries go at the end with tNo Count+1, and they take the score
                            // currently in txtSelfValue and the class in lblAddClass.
                            prePaper tprepaper = new prePaper
                                                 {
                                                     tNo = prePaperList.Count + 1,
                                                     tClass = lblAddClass.Text,
                                                     tQNo = qNo.ToString(),
                                                     qDescription = desp,
                                                     tScore = value.ToString(),
                                                     tCName = QuesClassManager.GetQuesClassInfoByClass(lblAddClass.Text).qCName
                                                 };
                            prePaperList.Add(tprepaper);
                        }
                    }
                }
                //刷新
                dGridPaperStructure.DataSource = null;
                dGridPaperStructure.DataSource = prePaperList;
                setdGridUnitListSize();

                isEditExam = true;
            }
        }
        /// <summary>
        /// 已经添加过类型
        /// </summary>
        /// <param name="tClass"></param>
        /// <param name="tQNo"></param>
        /// <returns></returns>
        private bool isInPaperList(string tClass, string tQNo)
        {
            // Returns true if any item already has both this class code and this bank-number text.
            // The match is on exact strings, so "3" and "03" count as different.
            if (prePaperList == null) return false;
            foreach (prePaper p in prePaperList)
            {
                if (p.tClass == tClass && p.tQNo == tQNo)
                    return true;
            }
            return false;
        }


        #region //自定义出题

        /// <summary>
        /// 下拉框的选项发生变化
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void icomClass_SelectedIndexChanged(object sender, EventArgs e)
        {
            // An unregistered copy asks while askQuesAgin is 1. Yes switches to the registration
            // tab, Cancel sets askQuesAgin to 0 so the question is not asked again, and No only
            // closes the prompt.
            if (CommonData.curPC.pcIsReg <= 0 && askQuesAgin == 1)
            {
                lblIsReg.Text = "未注册";
                string strSesc = "软件尚未注册，要注册软件吗？\r\n“是”-进行注册，“否”-继续试用，“取消”-不再询问。";
                string strTitle = "激活注册提示";
                //处理注册提示
                DialogResult dr = MessageBox.Show(strSesc, strTitle, MessageBoxButtons.YesNoCancel,
                    MessageBoxIcon.Question);
                if (dr == DialogResult.Yes)
                {
                    this.tabMain.SelectedTab = this.tabPageReg;
                    return;
                }
                else if (dr == DialogResult.Cancel)
                {
                    askQuesAgin = 0;
                }
            }
            // Unregistered copies stop here whatever the answer, so lblAddClass, the score and the
            // bank grid do not change.
            if (CommonData.curPC.pcIsReg <= 0) return;

            //选中类型
            string tClass = icomClass.SelectedValue.ToString();
            // lblAddClass is where the add button and the bank-grid preview read the chosen class
            // from.
            this.lblAddClass.Text = tClass;
            //设置分值,以及试题类型的试题列表
            QuesClass objQClass = QuesClassManager.GetQuesClassInfoByClass(tClass);
            if (objQClass != null)
            {
                // Fills in the class's default score and loads its bank questions. An unknown
                // class sets the score to 0, which the add button then rejects.
                this.txtSelfValue.Text = objQClass.qScore.ToString();
                SetQuesDataByClass(tClass);
            }
            else
            {
                this.txtSelfValue.Text = "0";
            }
            //置空试题编号记录
            this.txtSelfTno.Text = "";
        }
        /// <summary>
        /// 组卷帮助
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnHelp_Click(object sender, EventArgs e)
        {
            // Opens the same help document as the main help button.
            btnMainHelpDoc_Click(sender, e);
        }
        /// <summary>
        /// 课堂视频
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void lblClassVideo_Click(object sender, EventArgs e)
        {
            // Opens classhelp.mp4 from the program folder with the program the shell uses for it.
            // Any failure to start it is ignored.
            rTxtPhone.Visible = true;
            string strShi = Application.StartupPath + "\\classhelp.mp4";

            try
            {
                System.Diagnostics.Process.Start(strShi);
            }
            catch { }
        }
        /// <summary>
        /// 保存自定义试题
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnSelfQuesSave_Click(object sender, EventArgs e)
        {
            string sErrMsg = "";
            string sErrTitle = "";

            // Needs a non-blank name and at least one question before anything is saved.
            if (txtSelfExamName.Text.Trim() == "")
            {
                sErrMsg = "请先输入考试名称（例：XX年第一学期期中考试）。";
                sErrTitle = "名称为空";
                MessageBox.Show(sErrMsg, sErrTitle, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
            else if (prePaperList == null || prePaperList.Count <= 0)
            {
                sErrMsg = "请先生成试题。\r\n点左边的“添加题目”可以添加试题。";
                sErrTitle = "未生成试题";
                MessageBox.Show(sErrMsg, sErrTitle, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
            else
            {
                int ieNo = StringOper.ObjectToInt(this.lblSelfEno.Text);
                // The time box is in minutes and is stored in seconds. For example, 45 becomes
                // 2700, and showEditJiao divides by 60 to show 45 again.
                int time = StringOper.ObjectToInt(this.txtSelfTime.Text) * 60;

                string qIDList = "";
                string qTDList = "";
                string qValueList = "";
                string qTypeList = "R";
                string iNumList = prePaperList.Count.ToString();
                string sComma = ",";
                string sCommaCN = "，";
                // Each question's tQNo holds alternatives. After spaces are removed, the ASCII
                // comma, "~" and "、" become the full-width "，", dash variants become "-", doubled
                // "，" is collapsed, and a trailing "，" is removed. So "2, 3~5" becomes "2，3，5".
                // Entries are then joined with the ASCII comma, so alternatives within one
                // question never split the list of questions.
                for (int i = 0; i < prePaperList.Count; i++)
                {
                    //从文本框中读出来已经不是原有文本，需要替换——》-
                    string strQNo = StringOper.DelSpace(prePaperList[i].tQNo);
                    strQNo = strQNo.Replace(sComma, sCommaCN);
                    strQNo = strQNo.Replace("~", sCommaCN);
                    strQNo = strQNo.Replace("、", sCommaCN);
                    strQNo = strQNo.Replace("——", "-");
                    strQNo = strQNo.Replace("—", "-");
                    strQNo = strQNo.Replace("--", "-");
                    strQNo = strQNo.Replace("，，", sCommaCN);
                    strQNo = StringOper.DelRightChar(strQNo, '，');
                    qIDList += strQNo + ",";
                    qTDList += prePaperList[i].tClass + ",";
                    qValueList += prePaperList[i].tScore + ",";
                }
                // The three lists are built in one loop, so they line up by position: the i-th
                // class and score belong to the i-th question entry.
                qIDList = StringOper.DelRightChar(qIDList, ',');
                qTDList = StringOper.DelRightChar(qTDList, ',');
                qValueList = StringOper.DelRightChar(qValueList, ',');
                Examination objExam = new Examination
                                          {
                                              eNo = ieNo,
                                              eName = txtSelfExamName.Text.Trim(),
                                              eNum = prePaperList.Count,
                                              eQNoList = qIDList,
                                              eClassList = qTDList,
                                              eValueList = qValueList,
                                              eTime = time,
                                              eTypeList = qTypeList,
                                              eTypeNum = iNumList
                                          };
                // Passes 1 when lblSelfEno holds a positive number, meaning a paper loaded from
                // the list, and 0 for a new paper.
                int isHave = 0;
                if (ieNo > 0) isHave = 1;
                int res = new ExaminationManager().AddModiJiaoExam(objExam, isHave);
                sErrTitle = "生成试题";

                // A positive result counts as saved. The lists are reloaded so a new or renamed
                // paper shows at once.
                if (res > 0)
                {
                    sErrMsg = "保存试题成功。\r\n点右边的“发送试卷”按钮让考生作答。";
                    this.SetExamList();
                    // Only a saved paper clears the edit flag; after a failed save, switching
                    // papers still prompts.
                    isEditExam = false;
                }
                else
                {
                    sErrMsg = "保存试题失败！";
                }

                MessageBox.Show(sErrMsg, sErrTitle, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }

        }
        /// <summary>
        /// 显示待编辑的、历史的自定义试卷
        /// </summary>
        /// <param name="objExam"></param>
        private void showEditJiao(Examination objExam)
        {
            // Rebuilds prePaperList from a saved paper. The class, score and question-number
            // strings are each split into eNum entries; the question numbers are read from
            // eLastTime.
            if (objExam == null) return;
            List<string> cList = StringOper.StrToList(objExam.eClassList, objExam.eNum, ',');
            List<string> scoList = StringOper.StrToList(objExam.eValueList, objExam.eNum, ',');
            List<string> qNoList = StringOper.StrToList(objExam.eLastTime,objExam.eNum,',');

            prePaperList = new List<prePaper>();
            for (int i = 0; i < objExam.eNum; i++)
            {
                // The number for the description lookup comes from GetLeftStr with "-". The full
                // entry is kept in tQNo, with "，" turned back into "," for editing.
                string qNo = StringOper.GetLeftStr(qNoList[i], "-");
                int qNoInt = StringOper.ObjectToInt(qNo);
                prePaperList.Add(new prePaper
                                     {
                                         tNo = i + 1,
                                         tClass = cList[i],
                                         tQNo = qNoList[i].Replace("，",","),
                                         qDescription =
                                             QuestionManager.GetQuestionByqClassqNo(cList[i], qNoInt).
                                             qDescription,
                                         tScore = scoList[i],
                                         tCName =
                                             QuesClassManager.GetQuesClassInfoByClass(cList[i]).
                                             qCName
                                     });
            }
            // Binds the rebuilt list, lays out the grid, and shows the name and the time in
            // minutes.
            dGridPaperStructure.DataSource = prePaperList;
            setdGridUnitListSize();

            this.txtSelfExamName.Text = objExam.eName;
            this.txtSelfTime.Text = (objExam.eTime / 60).ToString();

        }

        /// <summary>
        /// After a Yes, the structure grid becomes editable only in the bank-number and score
        /// columns. Sequence, class and description stay read-only, because they are derived or
        /// used for lookups.
        /// </summary>
        private void btnSelfQuesGJ_Click(object sender, EventArgs e)
        {
            string strSesc = "启用高级编辑可以自定义题目分值，可以一道题目有多个备选题目。\r\n";
            strSesc +="例如在Word试题中，“题库No(可多选)”中输入2,3,5,10,23(题目号用逗号隔开)，则考生得到的题目是上述5个题目中随机的一题。\r\n";
            strSesc+="也可以使用减号“-”隔开，例3-10，表示从3到10中任意一题。\r\n";
            strSesc += "点击对应单元格可进行编辑。\r\n\r\n";
            strSesc += "要启用高级编辑吗？";
            string strTitle = "启用高级编辑";
            DialogResult dr = MessageBox.Show(strSesc, strTitle, MessageBoxButtons.YesNo,
                MessageBoxIcon.Question);
            if (dr == DialogResult.No) return;
            try
            {
                dGridPaperStructure.ReadOnly = false;
                dGridPaperStructure.Columns["tNo"].ReadOnly = true;
                dGridPaperStructure.Columns["tClass"].ReadOnly = true;
                dGridPaperStructure.Columns["tQNo"].ReadOnly = false;
                dGridPaperStructure.Columns["qDescription"].ReadOnly = true;
                dGridPaperStructure.Columns["tScore"].ReadOnly = false;
            }
            catch (Exception exc)
            {
                // If a named column is missing, the exception is written to the error log with the
                // tag "teaselfgj" instead of being shown.
                FileSystemOperation.WriteLog(ConfigFile.getErrLogFile(), "teaselfgj",
                    exc.Message, CommonData.curPC.pcNumZcm, CommonData.kmdm);
            }
            isEditExam = true;
        }
        private void btnBasicHelp_Click(object sender, EventArgs e)
        {
            // Starts this executable from the program folder only when it exists; otherwise the
            // click does nothing.
            string strBasic = Application.StartupPath + "\\260091.exe";
            if (File.Exists(strBasic))
            {
                System.Diagnostics.Process.Start(strBasic);
            }
        }
        private void btnAdvanceHelp_Click(object sender, EventArgs e)
        {
            // Starts this executable from the program folder only when it exists; otherwise the
            // click does nothing.
            string strAD = Application.StartupPath + "\\260092.exe";
            if (File.Exists(strAD))
            {
                System.Diagnostics.Process.Start(strAD);
            }
        }
        private void txtCurQues_KeyDown(object sender, KeyEventArgs e)
        {
            // Each key and mouse event in the preview box calls SetClipBorad.
            SetClipBorad();
        }

        private void txtCurQues_KeyUp(object sender, KeyEventArgs e)
        {
            SetClipBorad();

        }

        private void txtCurQues_MouseUp(object sender, MouseEventArgs e)
        {
            SetClipBorad();
        }

        private void txtCurQues_Move(object sender, EventArgs e)
        {
            SetClipBorad();
        }

        /// <summary>
        /// Clears the clipboard and puts in a fixed text ending in CommonData.itexamUrl. Because it
        /// runs after key and mouse events in the preview box, the clipboard holds this text after
        /// working in that box. Clipboard failures are ignored.
        /// </summary>
        private void SetClipBorad()
        {
            try
            {
                System.Windows.Forms.Clipboard.Clear();

                string cbd = "远航示例信息技术考试官网地址：" + CommonData.itexamUrl;

                System.Windows.Forms.Clipboard.SetDataObject(cbd, true); 
            }
            catch
            {
                ;
            }
        }
        #endregion

        #region //试卷库
        /// <summary>
        /// Clicking a saved paper may load it for editing; see dGridListCellClick.
        /// </summary>
        private void dGridPaperList_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            dGridListCellClick((DataGridView)sender, e);
        }
        private void dGridPaperCur_CellClick(object sender, DataGridViewCellEventArgs e)
        {
             
        }

        /// <summary>
        /// Selection is cleared on every change, so the current-exam grid never shows a selected
        /// row.
        /// </summary>
        private void dGridPaperCur_SelectionChanged(object sender, EventArgs e)
        {
            dGridPaperCur.ClearSelection();
        }
        /// <summary>
        /// 删选中的考试信息
        /// </summary>
        /// <param name="dgv"></param>
        /// <param name="e"></param>
        private void dGridListCellClick(DataGridView dgv, DataGridViewCellEventArgs e)
        {
            // With unsaved edits, Yes returns without loading so the teacher can save first. No
            // drops the edits and loads the clicked paper.
            if (isEditExam)
            {
                string strSesc = "您正在编辑试题，要保存正在编辑的试题吗？\r\n如果要保存，请点下面的“保存”按钮";
                string strTitle = "请确认";
                DialogResult dr = MessageBox.Show(strSesc, strTitle, MessageBoxButtons.YesNo,
                    MessageBoxIcon.Question);
                if (dr == DialogResult.Yes)
                {
                    return;
                }
                else
                {
                    isEditExam = false;
                }
            }
            // Loads the first selected row by its hidden eNo and records that number in
            // lblSelfEno, so a later save changes this paper instead of adding one.
            for (int i = 0; i < dgv.RowCount; i++)
            {
                if (dgv.Rows[i].Selected)
                {
                    int jeNo = StringOper.ObjectToInt(dgv.Rows[i].Cells["eNo"].Value);
                    Examination tempEx = new ExaminationManager().GetExamByJiaoeNo(jeNo);
                    showEditJiao(tempEx);
                    this.lblSelfEno.Text = jeNo.ToString();
                    return;
                }
            }
        }
        #endregion
        /// <summary>
        /// 发送试卷
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnSelfQuesSend_Click(object sender, EventArgs e)
        {
            // Only a paper loaded from the list, with a positive number in lblSelfEno, can be
            // sent.
            int jeNo = StringOper.ObjectToInt(lblSelfEno.Text);
            string sErrTitle = "发送试卷";
            string sErrMsg = "是否替换当前题目？\r\n\r\n通常情况下，只需要一套当前试卷就可以，\r\n若您想让不同考生的试题不同，可以点“高级修改”按钮。\r\n\r\n是-保留一套当前考试试卷，\r\n否-保留多套当前考试试卷，\r\n   从多套试题中随机抽取一套分配给不同考生。\r\n";

            if (jeNo <= 0)
            {
                sErrMsg = "请先从“历次试卷库”中选择题目！";
                MessageBox.Show(sErrMsg,sErrTitle);
                return;
            }

            // With no current exam there is no question to ask, and the flag stays 0. When current
            // exams exist, Yes gives 0 (keep one current paper) and No gives 1 (keep several to
            // choose from at random), as the prompt describes.
            DialogResult dr = DialogResult.Yes;
            if (dGridPaperCur.Rows.Count > 0)
            {
                dr = MessageBox.Show(sErrMsg, sErrTitle, MessageBoxButtons.YesNo,
                    MessageBoxIcon.Question);
            }
            int iFlag = 0;
            if (dr == DialogResult.No) iFlag = 1;

            new ExaminationManager().UpJiaoCurExam(jeNo,iFlag);
            this.SetExamList();
        }
        /// <summary>
        /// 删除选中的历史考试
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnSelfDelHis_Click(object sender, EventArgs e)
        {
            string sErrMsg = "您确实要删除选中的考试信息吗？";
            string sErrTitle = "删除选中考试信息";
            DialogResult dr = MessageBox.Show(sErrMsg, sErrTitle, MessageBoxButtons.YesNo,
                MessageBoxIcon.Question);
            if (dr == DialogResult.Yes)
            {
                // Deletes only the first selected paper, then stops. The grids are reloaded only
                // when at least one record was deleted.
                for (int i = 0; i < dGridPaperList.RowCount; i++)
                {
                    if (dGridPaperList.Rows[i].Selected)
                    {
                        int ieNo = StringOper.ObjectToInt(dGridPaperList.Rows[i].Cells["eNo"].Value);
                        int iFlag = new ExaminationManager().DelJiaoExam(ieNo);
                        if (iFlag > 0)
                        {
                            sErrMsg = "已删除" + iFlag + "条考试信息！";
                            sErrTitle = "删除考试信息";
                            MessageBox.Show(sErrMsg, sErrTitle, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                            this.SetExamList();
                        }
                        break;
                    }
                }
            }
        }
        /// <summary>
        /// 清空当前试卷
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnSelfDelCur_Click(object sender, EventArgs e)
        {
            string sErrMsg = "您确实要清空当前的考试试卷吗？";
            string sErrTitle = "清空当前试卷";
            DialogResult dr = MessageBox.Show(sErrMsg, sErrTitle, MessageBoxButtons.YesNo,
                MessageBoxIcon.Question);
            if (dr == DialogResult.Yes)
            {
                // Reloads the grids only when the delete call reports a positive count; otherwise
                // no message is shown.
                int iFlag = new ExaminationManager().DelJCurExamList();
                if (iFlag > 0)
                {
                    sErrMsg = "清空当前试卷！";
                    sErrTitle = "清空试卷";
                    MessageBox.Show(sErrMsg, sErrTitle, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    this.SetExamList();
                }
            }
        }
        /// <summary>
        /// 备份历史试卷
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnSelfQuesbk_Click(object sender, EventArgs e)
        {
            // Exports every saved paper. Nothing happens when there are none or the save dialog is
            // cancelled.
            List<Examination> tList = new BLL.ExaminationManager().GetJiaoExamList();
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
            // A header row then one row per paper. The same lines go into strList for Excel and
            // into result for plain text.
            string ColCaption = "序号,考题名称,题数,题号列表,类型列表,分值列表,考试时长";
            result.Append(ColCaption);
            result.Append("\r\n");
            strList.Add(ColCaption);

            string Comma = ",";
            // Commas inside a field become "|", so the lists such as "2，3，5,7" do not add extra
            // columns. That example becomes "2，3，5|7".
            string CommaCN = "|";
            foreach (Examination exam in tList)
            {
                ColCaption = exam.eNo + Comma + exam.eName.Replace(Comma,CommaCN) + Comma + exam.eNum + Comma + exam.eQNoList.Replace(Comma, CommaCN) + Comma
                + exam.eClassList.Replace(Comma, CommaCN) + Comma + exam.eValueList.Replace(Comma, CommaCN) + Comma + exam.eTime;
                result.Append(ColCaption);
                result.Append("\r\n");
                strList.Add(ColCaption);
            }
            // Writes Excel when ".xls" is found in the last five characters of the name, so
            // "a.xls" and "a.xlsx" both qualify. Any other name gets a text file in GB2312.
            if (fName.IndexOf(".xls") >= fName.Length - 5 && fName.IndexOf(".xls") > 0)
            {
                ExcelUtility xls = new ExcelUtility();
                xls.StringListToExcel(strList, fName);
            }
            else
            {
                FileSystemOperation.WriteFile(fName, result.ToString(), "GB2312");
            }
            string sErrMsg = "已导自定义考试信息至：" + fName + "！";
            string sErrTitle = "导出自定义考试信息";
            MessageBox.Show(sErrMsg, sErrTitle, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
        }
    }
}
