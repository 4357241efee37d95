/*
 * Sends the user to a download page on the exam website: downSoft shows a confirmation box, then
 * opens the address chosen by getDownSoftUrl with the system's default handler.
 */
using System;
using System.Windows.Forms;
using Common;
using Models;

namespace BLL.TDAL
{
    public class WebDownService
    {

        public void downSoft(string title, int soft = DownSoft.pk)
        {
            string url = getDownSoftUrl(soft);
            string msg = "请点击“确定”按钮到蓝海信息技术考试网站\r\n下载【" + title + "】。"
+ "\r\n\r\n点确定后，将进入下载页面。";
            string caption = "下载" + title;
            MessageBox.Show(msg, caption, MessageBoxButtons.OK);
            // The page opens only after the box is closed, because MessageBox.Show blocks until
            // then.
            System.Diagnostics.Process.Start(url);
        }
        public string getDownSoftUrl(int soft = DownSoft.pk)
        {
            string url;
            if (soft == DownSoft.pk)
                url = CommonData.itexamUrl + "resource/else/" + CommonData.kmdm;
            else if (soft == DownSoft.video)
            {
                // Picking the video resource also saves the current working directory in the
                // registry value gallaroInstallPath under HKEY_CURRENT_USER\Software\Microsoft and
                // in a path.txt file in that directory.
                url = CommonData.itexamUrl + "resource/VideoData/" + CommonData.kmdm;
                string curPath = System.Environment.CurrentDirectory;
                string registPath = "HKEY_CURRENT_USER";
                string Software = @"Software\Microsoft";
                string gallaroInstallPath = "gallaroInstallPath";
                new OpertionRegedit().SetRegistry(registPath, Software, gallaroInstallPath, curPath);
                FileSystemOperation.WriteFile(curPath + "\\path.txt", curPath);
            }
            else if (soft == DownSoft.wrongBook)
                url = "";
            else
                url = CommonData.itexamUrl ?? "";
            return url;
        }
    }
}
