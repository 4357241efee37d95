/*
 * Starts the Windows Forms application on an STA thread, enabling visual styles and then running
 * FrmStart as the main form.
 */
using System;
using System.Windows.Forms;

namespace DalneTo
{
    static class Program
    {
        /// <summary>
        /// 应用程序的主入口点。
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new FrmStart());
        }
    }
}
