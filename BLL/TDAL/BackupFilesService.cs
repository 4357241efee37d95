/*
 * Copies score data and exam files into a backup folder under the user's roaming application-data
 * directory. getBackupFolder builds that folder and creates it on every call. Scores go into a
 * subfolder named by StringOper.Day2Str, and exam files go into the fixed subfolder "0000-00-00".
 */
using System;
using Common;
using Models;

namespace BLL.TDAL
{
    public class BackupFilesService
    {
        public void BackUserScore()
        {
            // The folder and the date string are joined with no separator, because getBackupFolder
            // already ends in a backslash.
            string tofolder = getBackupFolder() + new StringOper().Day2Str();
            string sourceFile = CommonData.ksdataPath;
            FileSystemOperation.CopyFolder(sourceFile, tofolder);
        }
        public void BackExamData(string sourceFile)
        {
            string tofolder = getBackupFolder()+"0000-00-00";
            FileSystemOperation.CreateFolderIfNotExist(tofolder);
            FileSystemOperation.CopyFile(sourceFile, tofolder);
        }
        public string getBackupFolder()
        {
            string folderBack = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + @"\zxrdsoft\ksdata\";
            FileSystemOperation.CreateFolderIfNotExist(folderBack);
            return folderBack;
        }
    }
}
