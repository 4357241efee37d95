namespace CydaDex
{
    partial class FrmAreaSel
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows 窗体设计器生成的代码

        private void InitializeComponent()
        {
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle4 = new System.Windows.Forms.DataGridViewCellStyle();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrmAreaSel));
            this.lblProvice = new System.Windows.Forms.Label();
            this.splitPrivce = new System.Windows.Forms.SplitContainer();
            this.label1 = new System.Windows.Forms.Label();
            this.lblKmdm = new System.Windows.Forms.Label();
            this.lblKmmc = new System.Windows.Forms.Label();
            this.lblUrl = new System.Windows.Forms.Label();
            this.dGridSign = new System.Windows.Forms.DataGridView();
            this.splitArea = new System.Windows.Forms.SplitContainer();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.dGridAreaSoft = new System.Windows.Forms.DataGridView();
            this.BtnClose = new System.Windows.Forms.Button();
            this.btnGallaro = new System.Windows.Forms.Button();
            this.btnSelKm = new System.Windows.Forms.Button();
            this.progressBar2 = new System.Windows.Forms.ProgressBar();
            this.lblJiao = new System.Windows.Forms.Label();
            this.splitPrivce.Panel1.SuspendLayout();
            this.splitPrivce.Panel2.SuspendLayout();
            this.splitPrivce.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dGridSign)).BeginInit();
            this.splitArea.Panel1.SuspendLayout();
            this.splitArea.Panel2.SuspendLayout();
            this.splitArea.SuspendLayout();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dGridAreaSoft)).BeginInit();
            this.SuspendLayout();
            // 
            // lblProvice
            // 
            this.lblProvice.AutoSize = true;
            this.lblProvice.ForeColor = System.Drawing.Color.Red;
            this.lblProvice.Location = new System.Drawing.Point(8, 9);
            this.lblProvice.Name = "lblProvice";
            this.lblProvice.Size = new System.Drawing.Size(149, 12);
            this.lblProvice.TabIndex = 0;
            this.lblProvice.Text = "请选择省市(按拼音排序)：";
            // 
            // splitPrivce
            // 
            this.splitPrivce.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitPrivce.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this.splitPrivce.IsSplitterFixed = true;
            this.splitPrivce.Location = new System.Drawing.Point(0, 0);
            this.splitPrivce.Name = "splitPrivce";
            this.splitPrivce.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitPrivce.Panel1
            // 
            this.splitPrivce.Panel1.Controls.Add(this.lblProvice);
            // 
            // splitPrivce.Panel2
            // 
            this.splitPrivce.Panel2.Controls.Add(this.lblJiao);
            this.splitPrivce.Panel2.Controls.Add(this.label1);
            this.splitPrivce.Panel2.Controls.Add(this.lblKmdm);
            this.splitPrivce.Panel2.Controls.Add(this.lblKmmc);
            this.splitPrivce.Panel2.Controls.Add(this.lblUrl);
            this.splitPrivce.Panel2.Controls.Add(this.dGridSign);
            this.splitPrivce.Size = new System.Drawing.Size(180, 403);
            this.splitPrivce.SplitterDistance = 36;
            this.splitPrivce.TabIndex = 10;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.BackColor = System.Drawing.Color.Yellow;
            this.label1.ForeColor = System.Drawing.Color.Red;
            this.label1.Location = new System.Drawing.Point(12, 303);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(65, 12);
            this.label1.TabIndex = 10;
            this.label1.Text = "共几个文件";
            this.label1.Visible = false;
            // 
            // lblKmdm
            // 
            this.lblKmdm.AutoSize = true;
            this.lblKmdm.Location = new System.Drawing.Point(56, 270);
            this.lblKmdm.Name = "lblKmdm";
            this.lblKmdm.Size = new System.Drawing.Size(107, 12);
            this.lblKmdm.TabIndex = 11;
            this.lblKmdm.Text = "";
            this.lblKmdm.Visible = false;
            // 
            // lblKmmc
            // 
            this.lblKmmc.AutoSize = true;
            this.lblKmmc.Location = new System.Drawing.Point(56, 203);
            this.lblKmmc.Name = "lblKmmc";
            this.lblKmmc.Size = new System.Drawing.Size(113, 12);
            this.lblKmmc.TabIndex = 10;
            this.lblKmmc.Text = "科目名称当前选中的";
            this.lblKmmc.Visible = false;
            // 
            // lblUrl
            // 
            this.lblUrl.AutoSize = true;
            this.lblUrl.Location = new System.Drawing.Point(56, 240);
            this.lblUrl.Name = "lblUrl";
            this.lblUrl.Size = new System.Drawing.Size(101, 12);
            this.lblUrl.TabIndex = 9;
            this.lblUrl.Text = "lblUrl当前选中的";
            this.lblUrl.Visible = false;
            // 
            // dGridSign
            // 
            this.dGridSign.AllowUserToAddRows = false;
            this.dGridSign.AllowUserToDeleteRows = false;
            this.dGridSign.AllowUserToResizeColumns = false;
            this.dGridSign.AllowUserToResizeRows = false;
            dataGridViewCellStyle1.Padding = new System.Windows.Forms.Padding(3);
            this.dGridSign.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle1;
            this.dGridSign.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.dGridSign.AutoSizeRowsMode = System.Windows.Forms.DataGridViewAutoSizeRowsMode.AllCellsExceptHeaders;
            this.dGridSign.BackgroundColor = System.Drawing.Color.White;
            this.dGridSign.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.dGridSign.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.None;
            this.dGridSign.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.None;
            this.dGridSign.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dGridSign.ColumnHeadersVisible = false;
            this.dGridSign.Cursor = System.Windows.Forms.Cursors.Hand;
            this.dGridSign.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dGridSign.GridColor = System.Drawing.Color.White;
            this.dGridSign.Location = new System.Drawing.Point(0, 0);
            this.dGridSign.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.dGridSign.MultiSelect = false;
            this.dGridSign.Name = "dGridSign";
            this.dGridSign.ReadOnly = true;
            this.dGridSign.RowHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.None;
            this.dGridSign.RowHeadersVisible = false;
            this.dGridSign.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle2.Padding = new System.Windows.Forms.Padding(3);
            this.dGridSign.RowsDefaultCellStyle = dataGridViewCellStyle2;
            this.dGridSign.RowTemplate.Height = 26;
            this.dGridSign.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.dGridSign.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.CellSelect;
            this.dGridSign.Size = new System.Drawing.Size(180, 363);
            this.dGridSign.TabIndex = 8;
            this.dGridSign.Visible = false;
            this.dGridSign.CellClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dGridSign_CellClick);
            this.dGridSign.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dGridSign_CellContentClick);
            // 
            // splitArea
            // 
            this.splitArea.BackColor = System.Drawing.Color.White;
            this.splitArea.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitArea.Location = new System.Drawing.Point(0, 0);
            this.splitArea.Name = "splitArea";
            // 
            // splitArea.Panel1
            // 
            this.splitArea.Panel1.Controls.Add(this.splitPrivce);
            // 
            // splitArea.Panel2
            // 
            this.splitArea.Panel2.BackColor = System.Drawing.Color.White;
            this.splitArea.Panel2.Controls.Add(this.splitContainer1);
            this.splitArea.Panel2.Padding = new System.Windows.Forms.Padding(10, 0, 5, 0);
            this.splitArea.Size = new System.Drawing.Size(513, 403);
            this.splitArea.SplitterDistance = 180;
            this.splitArea.TabIndex = 11;
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.Location = new System.Drawing.Point(10, 0);
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.dGridAreaSoft);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.BtnClose);
            this.splitContainer1.Panel2.Controls.Add(this.btnGallaro);
            this.splitContainer1.Panel2.Controls.Add(this.btnSelKm);
            this.splitContainer1.Panel2.Controls.Add(this.progressBar2);
            this.splitContainer1.Size = new System.Drawing.Size(314, 403);
            this.splitContainer1.SplitterDistance = 334;
            this.splitContainer1.TabIndex = 10;
            // 
            // dGridAreaSoft
            // 
            this.dGridAreaSoft.AllowUserToAddRows = false;
            this.dGridAreaSoft.AllowUserToDeleteRows = false;
            dataGridViewCellStyle3.Padding = new System.Windows.Forms.Padding(3);
            this.dGridAreaSoft.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle3;
            this.dGridAreaSoft.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.dGridAreaSoft.AutoSizeRowsMode = System.Windows.Forms.DataGridViewAutoSizeRowsMode.AllCellsExceptHeaders;
            this.dGridAreaSoft.BackgroundColor = System.Drawing.Color.White;
            this.dGridAreaSoft.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
            this.dGridAreaSoft.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dGridAreaSoft.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dGridAreaSoft.GridColor = System.Drawing.Color.CornflowerBlue;
            this.dGridAreaSoft.Location = new System.Drawing.Point(0, 0);
            this.dGridAreaSoft.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.dGridAreaSoft.MultiSelect = false;
            this.dGridAreaSoft.Name = "dGridAreaSoft";
            this.dGridAreaSoft.ReadOnly = true;
            this.dGridAreaSoft.RowHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.None;
            this.dGridAreaSoft.RowHeadersVisible = false;
            this.dGridAreaSoft.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            dataGridViewCellStyle4.Padding = new System.Windows.Forms.Padding(3);
            this.dGridAreaSoft.RowsDefaultCellStyle = dataGridViewCellStyle4;
            this.dGridAreaSoft.RowTemplate.Height = 26;
            this.dGridAreaSoft.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.dGridAreaSoft.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dGridAreaSoft.Size = new System.Drawing.Size(314, 334);
            this.dGridAreaSoft.TabIndex = 9;
            this.dGridAreaSoft.Visible = false;
            this.dGridAreaSoft.CellClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dGridAreaSoft_CellClick);
            // 
            // BtnClose
            // 
            this.BtnClose.Location = new System.Drawing.Point(212, 29);
            this.BtnClose.Margin = new System.Windows.Forms.Padding(0);
            this.BtnClose.Name = "BtnClose";
            this.BtnClose.Size = new System.Drawing.Size(93, 25);
            this.BtnClose.TabIndex = 29;
            this.BtnClose.Text = "重启考试软件";
            this.BtnClose.UseVisualStyleBackColor = true;
            this.BtnClose.Click += new System.EventHandler(this.BtnClose_Click);
            // 
            // btnGallaro
            // 
            this.btnGallaro.Location = new System.Drawing.Point(8, 29);
            this.btnGallaro.Margin = new System.Windows.Forms.Padding(0);
            this.btnGallaro.Name = "btnGallaro";
            this.btnGallaro.Size = new System.Drawing.Size(93, 25);
            this.btnGallaro.TabIndex = 28;
            this.btnGallaro.Text = "中星睿典官网";
            this.btnGallaro.UseVisualStyleBackColor = true;
            this.btnGallaro.Click += new System.EventHandler(this.btnGallaro_Click);
            // 
            // btnSelKm
            // 
            this.btnSelKm.Location = new System.Drawing.Point(110, 29);
            this.btnSelKm.Margin = new System.Windows.Forms.Padding(0);
            this.btnSelKm.Name = "btnSelKm";
            this.btnSelKm.Size = new System.Drawing.Size(93, 25);
            this.btnSelKm.TabIndex = 27;
            this.btnSelKm.Text = "下载选中科目";
            this.btnSelKm.UseVisualStyleBackColor = true;
            this.btnSelKm.Visible = false;
            this.btnSelKm.Click += new System.EventHandler(this.btnSelKm_Click);
            // 
            // progressBar2
            // 
            this.progressBar2.Location = new System.Drawing.Point(8, 5);
            this.progressBar2.Name = "progressBar2";
            this.progressBar2.Size = new System.Drawing.Size(298, 19);
            this.progressBar2.TabIndex = 9;
            this.progressBar2.Visible = false;
            // 
            // lblJiao
            // 
            this.lblJiao.AutoSize = true;
            this.lblJiao.ForeColor = System.Drawing.SystemColors.ButtonShadow;
            this.lblJiao.Location = new System.Drawing.Point(12, 342);
            this.lblJiao.Name = "lblJiao";
            this.lblJiao.Size = new System.Drawing.Size(65, 12);
            this.lblJiao.TabIndex = 30;
            this.lblJiao.Text = "连接教师机";
            this.lblJiao.Click += new System.EventHandler(this.lblJiao_Click);
            // 
            // FrmAreaSel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(513, 403);
            this.Controls.Add(this.splitArea);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "FrmAreaSel";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "中星睿典科目选择";
            this.TopMost = true;
            this.Load += new System.EventHandler(this.FrmAreaSel_Load);
            this.splitPrivce.Panel1.ResumeLayout(false);
            this.splitPrivce.Panel1.PerformLayout();
            this.splitPrivce.Panel2.ResumeLayout(false);
            this.splitPrivce.Panel2.PerformLayout();
            this.splitPrivce.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dGridSign)).EndInit();
            this.splitArea.Panel1.ResumeLayout(false);
            this.splitArea.Panel2.ResumeLayout(false);
            this.splitArea.ResumeLayout(false);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dGridAreaSoft)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Label lblProvice;
        private System.Windows.Forms.SplitContainer splitPrivce;
        private System.Windows.Forms.DataGridView dGridSign;
        private System.Windows.Forms.SplitContainer splitArea;
        private System.Windows.Forms.SplitContainer splitContainer1;
        private System.Windows.Forms.DataGridView dGridAreaSoft;
        private System.Windows.Forms.Button BtnClose;
        private System.Windows.Forms.Button btnGallaro;
        private System.Windows.Forms.Button btnSelKm;
        private System.Windows.Forms.ProgressBar progressBar2;
        private System.Windows.Forms.Label lblUrl;
        private System.Windows.Forms.Label lblKmmc;
        private System.Windows.Forms.Label lblKmdm;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label lblJiao;
    }
}
