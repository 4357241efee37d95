/*
 * Form that, while it is being built, asks SysCurPCService for the registration answer for
 * CommonData.curPC.pcIsReg and shows it in a label.
 */
using Common;
using Models;
using System;
using System.Windows.Forms;

namespace BLL.Reg
{
    /// <summary>
    /// 在线注册：向注册服务器查询本机的注册结果并显示
    /// </summary>
    public partial class FrmRegOnLine : Form
    {
        public FrmRegOnLine()
        {
            InitializeComponent();
            this.Icon = CommonData.appIcon;
            this.Text = "在线注册_" + CommonData.kmdm.ToUpper() + "_" + new StringOper().Time2Str();
            // The lookup runs synchronously in the constructor, so the form appears only after the
            // answer arrives.
            string rInfo = new BLL.TDAL.SysCurPCService().getRInfoByZcm(CommonData.curPC.pcIsReg);
            lblRegInfo.Text = "注册服务器的回答：" + rInfo;
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            Close();
        }
    }
}
