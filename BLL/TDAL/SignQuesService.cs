/*
 * Keeps marked questions in a GB2312 text file under CommonData.ksdataPath, one "type,number" line
 * each. Every call rereads the whole file, and adding or removing a mark rewrites all of it joined
 * with CRLF, so nothing is cached between calls.
 */
using System.Collections.Generic;
using Common;
using Models;

namespace BLL.TDAL
{
    /// <summary>
    /// 标记的题，每行一题“题型,题号”，存在考生数据文件夹中
    /// </summary>
    public class SignQuesService
    {
        private static string getSignFile()
        {
            // The path is joined without a separator, so ksdataPath must already end with one.
            return CommonData.ksdataPath + "signques.rar";
        }

        public static List<SignQuesSim> getAllSignQuess()
        {
            List<SignQuesSim> sList = new List<SignQuesSim>();
            foreach (string line in FileSystemOperation.ReadMultiFileToList(getSignFile(), "GB2312"))
            {
                List<string> item = StringOper.StrToList(line, 2, ',');
                QuesClass qc = QuesClassService.GetQuesClassInfoByClass(item[0]);
                // A type with no class info still gives an entry, with an empty qCName.
                sList.Add(new SignQuesSim { qClass = item[0], qCName = qc == null ? "" : qc.qCName, qNo = item[1] });
            }
            return sList;
        }

        public static void AddSignByClass(string qClass, string qNo)
        {
            List<string> lines = FileSystemOperation.ReadMultiFileToList(getSignFile(), "GB2312");
            // Lines must match exactly, so "A,3" and "A, 3" count as different marks; a mark that
            // is already there is not written again.
            if (lines.Contains(qClass + "," + qNo)) return;
            lines.Add(qClass + "," + qNo);
            FileSystemOperation.WriteFile(getSignFile(), string.Join("\r\n", lines), "GB2312");
        }

        public static void DelSignByClass(string qClass, string qNo)
        {
            List<string> lines = FileSystemOperation.ReadMultiFileToList(getSignFile(), "GB2312");
            // List.Remove drops only the first matching line, so a duplicate line stays.
            lines.Remove(qClass + "," + qNo);
            FileSystemOperation.WriteFile(getSignFile(), string.Join("\r\n", lines), "GB2312");
        }

        public static bool IsSignByClassNo(string qClass, string qNo)
        {
            return FileSystemOperation.ReadMultiFileToList(getSignFile(), "GB2312").Contains(qClass + "," + qNo);
        }
    }
}
