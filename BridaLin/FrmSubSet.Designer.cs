namespace BridaLin
{
    partial class FrmSubSet
    {
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 释放所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows 窗体设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要修改
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.txtSelfTime = new System.Windows.Forms.TextBox();
            this.label11 = new System.Windows.Forms.Label();
            this.btnSelfCancel = new System.Windows.Forms.Button();
            this.btnSelfDefault = new System.Windows.Forms.Button();
            this.label10 = new System.Windows.Forms.Label();
            this.checkSelfKaoChang = new System.Windows.Forms.CheckBox();
            this.splitConSelf = new System.Windows.Forms.SplitContainer();
            this.checkUserSub = new System.Windows.Forms.CheckBox();
            this.btnSelfSet = new System.Windows.Forms.Button();
            this.btnSetfSave = new System.Windows.Forms.Button();
            this.label9 = new System.Windows.Forms.Label();
            this.splitConSelf.Panel2.SuspendLayout();
            this.splitConSelf.SuspendLayout();
            this.SuspendLayout();
            // 
            // txtSelfTime
            // 
            this.txtSelfTime.Location = new System.Drawing.Point(76, 198);
            this.txtSelfTime.Name = "txtSelfTime";
            this.txtSelfTime.Size = new System.Drawing.Size(23, 21);
            this.txtSelfTime.TabIndex = 29;
            // 
            // label11
            // 
            this.label11.AutoSize = true;
            this.label11.Location = new System.Drawing.Point(19, 201);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(137, 12);
            this.label11.TabIndex = 28;
            this.label11.Text = "考试时间          分钟";
            // 
            // btnSelfCancel
            // 
            this.btnSelfCancel.BackColor = System.Drawing.Color.White;
            this.btnSelfCancel.FlatAppearance.BorderSize = 0;
            this.btnSelfCancel.Location = new System.Drawing.Point(161, 309);
            this.btnSelfCancel.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.btnSelfCancel.Name = "btnSelfCancel";
            this.btnSelfCancel.Size = new System.Drawing.Size(130, 38);
            this.btnSelfCancel.TabIndex = 27;
            this.btnSelfCancel.Tag = "###test####";
            this.btnSelfCancel.Text = "取消设置";
            this.btnSelfCancel.UseVisualStyleBackColor = true;
            this.btnSelfCancel.Click += new System.EventHandler(this.btnSelfCancel_Click);
            // 
            // btnSelfDefault
            // 
            this.btnSelfDefault.BackColor = System.Drawing.Color.White;
            this.btnSelfDefault.FlatAppearance.BorderSize = 0;
            this.btnSelfDefault.Location = new System.Drawing.Point(161, 264);
            this.btnSelfDefault.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.btnSelfDefault.Name = "btnSelfDefault";
            this.btnSelfDefault.Size = new System.Drawing.Size(130, 38);
            this.btnSelfDefault.TabIndex = 26;
            this.btnSelfDefault.Tag = "###test####";
            this.btnSelfDefault.Text = "默认设置";
            this.btnSelfDefault.UseVisualStyleBackColor = true;
            this.btnSelfDefault.Click += new System.EventHandler(this.btnSelfDefault_Click);
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Location = new System.Drawing.Point(13, 34);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(179, 12);
            this.label10.TabIndex = 25;
            this.label10.Text = "题数为0时，表示不做此类型试题";
            // 
            // checkSelfKaoChang
            // 
            this.checkSelfKaoChang.AutoSize = true;
            this.checkSelfKaoChang.Location = new System.Drawing.Point(21, 167);
            this.checkSelfKaoChang.Name = "checkSelfKaoChang";
            this.checkSelfKaoChang.Size = new System.Drawing.Size(228, 16);
            this.checkSelfKaoChang.TabIndex = 24;
            this.checkSelfKaoChang.Text = "将自定义试题结构同时应用于模拟考场";
            this.checkSelfKaoChang.UseVisualStyleBackColor = true;
            // 
            // splitConSelf
            // 
            this.splitConSelf.BackColor = System.Drawing.Color.White;
            this.splitConSelf.Cursor = System.Windows.Forms.Cursors.Default;
            this.splitConSelf.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitConSelf.FixedPanel = System.Windows.Forms.FixedPanel.Panel2;
            this.splitConSelf.IsSplitterFixed = true;
            this.splitConSelf.Location = new System.Drawing.Point(0, 0);
            this.splitConSelf.Name = "splitConSelf";
            // 
            // splitConSelf.Panel1
            // 
            this.splitConSelf.Panel1.AutoScroll = true;
            this.splitConSelf.Panel1.Paint += new System.Windows.Forms.PaintEventHandler(this.splitConSelf_Panel1_Paint);
            // 
            // splitConSelf.Panel2
            // 
            this.splitConSelf.Panel2.Controls.Add(this.checkUserSub);
            this.splitConSelf.Panel2.Controls.Add(this.txtSelfTime);
            this.splitConSelf.Panel2.Controls.Add(this.label11);
            this.splitConSelf.Panel2.Controls.Add(this.btnSelfCancel);
            this.splitConSelf.Panel2.Controls.Add(this.btnSelfDefault);
            this.splitConSelf.Panel2.Controls.Add(this.label10);
            this.splitConSelf.Panel2.Controls.Add(this.checkSelfKaoChang);
            this.splitConSelf.Panel2.Controls.Add(this.btnSelfSet);
            this.splitConSelf.Panel2.Controls.Add(this.btnSetfSave);
            this.splitConSelf.Panel2.Controls.Add(this.label9);
            this.splitConSelf.Size = new System.Drawing.Size(726, 460);
            this.splitConSelf.SplitterDistance = 409;
            this.splitConSelf.TabIndex = 23;
            // 
            // checkUserSub
            // 
            this.checkUserSub.AutoSize = true;
            this.checkUserSub.Location = new System.Drawing.Point(21, 241);
            this.checkUserSub.Name = "checkUserSub";
            this.checkUserSub.Size = new System.Drawing.Size(96, 16);
            this.checkUserSub.TabIndex = 30;
            this.checkUserSub.Text = "应用于学生端";
            this.checkUserSub.UseVisualStyleBackColor = true;
            // 
            // btnSelfSet
            // 
            this.btnSelfSet.BackColor = System.Drawing.Color.White;
            this.btnSelfSet.FlatAppearance.BorderSize = 0;
            this.btnSelfSet.Location = new System.Drawing.Point(20, 264);
            this.btnSelfSet.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.btnSelfSet.Name = "btnSelfSet";
            this.btnSelfSet.Size = new System.Drawing.Size(130, 38);
            this.btnSelfSet.TabIndex = 23;
            this.btnSelfSet.Tag = "###test####";
            this.btnSelfSet.Text = "设置试题结构";
            this.btnSelfSet.UseVisualStyleBackColor = true;
            this.btnSelfSet.Click += new System.EventHandler(this.btnSelfSet_Click);
            // 
            // btnSetfSave
            // 
            this.btnSetfSave.BackColor = System.Drawing.Color.White;
            this.btnSetfSave.FlatAppearance.BorderSize = 0;
            this.btnSetfSave.Location = new System.Drawing.Point(20, 309);
            this.btnSetfSave.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.btnSetfSave.Name = "btnSetfSave";
            this.btnSetfSave.Size = new System.Drawing.Size(130, 38);
            this.btnSetfSave.TabIndex = 22;
            this.btnSetfSave.Tag = "###test####";
            this.btnSetfSave.Text = "保存试题结构";
            this.btnSetfSave.UseVisualStyleBackColor = true;
            this.btnSetfSave.Click += new System.EventHandler(this.btnSetfSave_Click);
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(13, 12);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(269, 12);
            this.label9.TabIndex = 21;
            this.label9.Text = "点“设置试题结构”可以在左侧选择自测试题结构";
            // 
            // FrmSubSet
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(726, 460);
            this.Controls.Add(this.splitConSelf);
            this.Name = "FrmSubSet";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "考试模块设置";
            this.splitConSelf.Panel2.ResumeLayout(false);
            this.splitConSelf.Panel2.PerformLayout();
            this.splitConSelf.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.TextBox txtSelfTime;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.Button btnSelfCancel;
        private System.Windows.Forms.Button btnSelfDefault;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.CheckBox checkSelfKaoChang;
        private System.Windows.Forms.SplitContainer splitConSelf;
        private System.Windows.Forms.Button btnSelfSet;
        private System.Windows.Forms.Button btnSetfSave;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.CheckBox checkUserSub;
    }
}
