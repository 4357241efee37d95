/*
 * Makes sure data files exist and starts downloads through BLL.TDAL. initPathIfNoFromDataOrWeb
 * always returns the class's base directory, after first asking DataFileService to create the file
 * for the given code when that file is missing. downSoft and downVideo pass Models.DownSoft.pk or
 * video to the same service call.
 */
using System.IO;

namespace BLL
{
    public class WebDown
    {
        public static string initPathIfNoFromDataOrWeb(string fileCode, string areaclass, int force = 0)
        {
            string basedir = BLL.TDAL.ConfigFile.getFullPathByClass(areaclass);
            string filename = BLL.TDAL.ConfigFile.getFullFilePathByClassCode(fileCode, areaclass);
            // force reaches the service only when the file is missing; an existing file skips the
            // call whatever force is set to.
            if (!File.Exists(filename))
            {
                BLL.TDAL.DataFileService.initFileFromDataOrWeb(fileCode, areaclass, force);
            }
            return basedir;
        }

        public void downSoft(string title)
        {
            new TDAL.WebDownService().downSoft(title, Models.DownSoft.pk);
        }

        /// <summary>
        /// Same download call as downSoft, for the video instead of the software package.
        /// </summary>
        public void  downVideo(string title)
        {
            new TDAL.WebDownService().downSoft(title, Models.DownSoft.video);
        }

        /// <summary>
        /// 获取软件下载地址
        /// </summary>
        /// <returns>下载地址</returns>
        public string getDownSoftUrl()
        {
            // Asks the service for the address of the software package, using the same pk kind as
            // downSoft.
            return new TDAL.WebDownService().getDownSoftUrl(Models.DownSoft.pk);

        }

    }
}
