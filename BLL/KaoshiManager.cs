/*
 * Passes exam-record calls straight through to BLL.TDAL.KaoshiService and writes a CSV backup of
 * the current records. Some methods call the service statically, and others create a new service
 * object for each call, so this class keeps no state between calls. BackUPKaoshi loads the record
 * list and skips lists that are null or short. It builds a header and up to 2000 rows in one
 * StringBuilder, adds a timestamp line, and writes the text once as a GB2312 file. Any exception
 * during the backup is logged rather than rethrown.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace BLL
{
    /// <summary>
    /// Pass-through to the exam record service, plus a CSV backup of the current records.
    /// </summary>
    public class KaoshiManager
    {
        public static int SaveKaoshi(Models.Kaoshi paraKaoshi)
        {
            // Whatever int KaoshiService.SaveKaoshi returns is passed back unchanged; its meaning
            // is defined there.
            return BLL.TDAL.KaoshiService.SaveKaoshi(paraKaoshi);
        }

        public static List<Models.Kaoshi> GetKaoshiList()
        {
            return BLL.TDAL.KaoshiService.GetKaoshiList();
        }

        public int KaoshiToHis()
        {
            // A new service object is created for this single call and then dropped.
            return new  BLL.TDAL.KaoshiService().KaoshiToHis();
        }

        public int RepeatUser(string userNo)
        { 
            return new BLL.TDAL.KaoshiService().RepeatUser(userNo);
        }

        public static int CheckRepeat(string userNo)
        {
            return BLL.TDAL.KaoshiService.CheckRepeat(userNo);
        }

        

        public List<Models.Kaoshi> GetLsKaoshiList()
        {
            return new BLL.TDAL.KaoshiService().GetLsKaoshiList();
        }

        /// <summary>
        /// 清空考试信息
        /// </summary>
        /// <returns></returns>
        public int DelKaoshiALL()
        {
            return new BLL.TDAL.KaoshiService().DelKaoshiALL();
        }

        /// <summary>
        /// 删除指定考试信息
        /// </summary>
        /// <param name="noJson"></param>
        /// <returns></returns>
        public int DelKaoshiByNoList(string noJson)
        {
            // The string is forwarded without parsing, so its format is whatever
            // KaoshiService.DelKaoshiByNoList expects.
            return new BLL.TDAL.KaoshiService().DelKaoshiByNoList(noJson);
        }

        /// <summary>
        /// 备份用户信息
        /// </summary>
        public void BackUPKaoshi()
        {
            try
            {
                List<Models.Kaoshi> kaoshiList = BLL.TDAL.KaoshiService.GetKaoshiList();
                // A null list ends the backup quietly, with nothing logged, because no exception
                // is raised.
                if (kaoshiList == null)
                    return;
                // Four or fewer records also skip the backup, so nearly empty tables never produce
                // a file.
                if (kaoshiList.Count < 5)
                    return;

                // At most the first 2000 records are written.
                int endID = 2000;
                // For example, 150 records give endID 150 and every row is written. With 3000
                // records endID stays 2000, and rows from index 2000 on are left out.
                if (endID > kaoshiList.Count)
                    endID = kaoshiList.Count;

                
                // The whole file is built in memory first, so nothing is written if the loop
                // throws partway.
                System.Text.StringBuilder sb = new System.Text.StringBuilder();

                // The header has eleven columns, and each row below must append its fields in this
                // same order.
                sb.Append("记录号"); sb.Append(",");
                sb.Append("考号"); sb.Append(",");
                sb.Append("姓名"); sb.Append(",");
                sb.Append("IP"); sb.Append(",");
                sb.Append("机器名"); sb.Append(",");
                sb.Append("连接时间"); sb.Append(",");
                sb.Append("交卷时间"); sb.Append(",");
                sb.Append("状态"); sb.Append(",");
                sb.Append("考题名"); sb.Append(",");
                sb.Append("成绩"); sb.Append(",");
                sb.Append("成绩明细"); sb.Append("\r\n");


                // Fields follow the header order exactly; adding a column means changing both the
                // header and this loop. A field with a comma, such as the score details, is quoted.
                for (int i = 0; i < endID; i++)
                {

                    // The record number is appended directly, without CsvField.
                    sb.Append(kaoshiList[i].pid);
                    sb.Append(",");
                    sb.Append(CsvField(kaoshiList[i].userNo));
                    sb.Append(",");
                    sb.Append(CsvField(kaoshiList[i].userName));
                    sb.Append(",");
                    sb.Append(CsvField(kaoshiList[i].pcIP));
                    sb.Append(",");
                    sb.Append(CsvField(kaoshiList[i].pcName));
                    sb.Append(",");
                    sb.Append(CsvField(kaoshiList[i].starttime));
                    sb.Append(",");
                    sb.Append(CsvField(kaoshiList[i].overtime));
                    sb.Append(",");
                    sb.Append(CsvField(kaoshiList[i].state));
                    sb.Append(",");
                    sb.Append(CsvField(kaoshiList[i].ques));
                    sb.Append(",");
                    sb.Append(CsvField(kaoshiList[i].score));
                    sb.Append(",");
                    sb.Append(CsvField(kaoshiList[i].scorelist));
                    sb.Append("\r\n"); 
                }

                // A trailing line with the backup time follows the data rows.
                sb.Append(new Common.StringOper().Time2Str() + "考试数据备份\r\n");
                // Personal is the user's Documents folder. The trailing backslash lets the file
                // name be appended directly.
                String strBackDir = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal) + "\\zxrdbk\\";
                // The name has seconds resolution, so two backups in the same second share a file
                // name.
                string strNewName = strBackDir + "sco" + DateTime.Now.ToString("yyyyMMddHHmmss") + ".csv";
                // GB2312 is used so that the Chinese header and names are encoded the same way the
                // other files in this program are read.
                Common.FileSystemOperation.WriteFile(strNewName, sb.ToString(), "GB2312");

            }
            catch (Exception exp)
            {
                // The message is logged under the tag "kaoshibk" with the current PC code and
                // kmdm, and the method then returns normally.
                Common.FileSystemOperation.WriteLog(BLL.TDAL.ConfigFile.getErrLogFile(), "kaoshibk", exp.Message, Models.CommonData.curPC.pcNumZcm, Models.CommonData.kmdm);
            }
        }

        /// <summary>
        /// CSV 的一格：含逗号、引号或换行时加引号，里面的引号写两遍
        /// </summary>
        private static string CsvField(string s)
        {
            // A null stays null, and StringBuilder.Append writes nothing for it, so the cell is
            // empty. For example, 5,3 becomes "5,3", and a"b becomes "a""b".
            if (s == null || s.IndexOfAny(new[] { ',', '"', '\r', '\n' }) < 0) return s;
            return "\"" + s.Replace("\"", "\"\"") + "\"";
        }

    }
}
