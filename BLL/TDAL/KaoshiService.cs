/*
 * Manages exam submission rows in the kaoshi table of the database named by
 * CommonData.conStringJiaoData, with historykaoshi as the archive. Deletes, updates and the count
 * check use SQL text; listing and saving the current rows use the stored procedures getKaoshiList
 * and saveKaoshi. Every read goes through GetKaolistByRead, which maps each reader row to a Kaoshi
 * and returns null both for a null reader and for no rows. KaoshiToHis first reads the current
 * list and uses the largest pid in it as the bound for its copy and its delete.
 */
using Common;
using MySql.Data.MySqlClient;
using Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
namespace BLL.TDAL
{
    public class KaoshiService
    {
        public int DelKaoshiALL()
        {
            // WHERE 1=1 matches every row, so this empties kaoshi; the value of
            // MySql_Helper.Update is returned as it is.
            string sqlstr = "DELETE FROM kaoshi WHERE 1=1";
            int returnInt = MySql_Helper.Update(CommonData.conStringJiaoData, sqlstr);
            return returnInt;
        }
        /// <summary>
        /// Takes a comma-separated list of memos and strips one pair of matching quotes from each.
        /// Every value is bound as a parameter.
        /// </summary>
        public int DelKaoshiByNoList(string noJson)
        {
            // Null, empty or blank input makes no database call and returns 0.
            if (string.IsNullOrWhiteSpace(noJson))
            {
                return 0;
            }
            List<MySqlParameter> paraList = new List<MySqlParameter>();
            List<string> paraNames = new List<string>();
            // Split keeps empty pieces, so "a,,b" also binds an empty memo between the two.
            foreach (string item in noJson.Split(','))
            {
                string memo = item.Trim();
                // Only a matching pair of quotes is stripped: "'x'" becomes x, but "'x\"" and a
                // lone "'" stay as they are. The length check comes first, so an empty piece is
                // never indexed.
                if (memo.Length >= 2 && (memo[0] == '\'' || memo[0] == '"') && memo[memo.Length - 1] == memo[0])
                {
                    memo = memo.Substring(1, memo.Length - 2);
                }
                // Names come from the running count, so "'a', b" binds @memo0 to a and @memo1 to b
                // and builds "memo in(@memo0,@memo1)".
                string paraName = "@memo" + paraList.Count;
                paraNames.Add(paraName);
                paraList.Add(new MySqlParameter(paraName, memo));
            }
            string sqlstr = "DELETE FROM kaoshi WHERE memo in(" + string.Join(",", paraNames) + ")";
            int returnInt = MySql_Helper.Update(CommonData.conStringJiaoData, sqlstr, paraList.ToArray());
            return returnInt;
        }
        /// <summary>
        /// Copies the rows read here into historykaoshi, then deletes them from kaoshi. This needs
        /// both tables to have the same column order, and the returned count is of copied rows.
        /// A row saved in between has a higher pid and stays for the next archive.
        /// </summary>
        public int KaoshiToHis()
        {
            List<Kaoshi> objK = GetKaoshiList();
            if (objK == null)
            {
                return 0;
            }
            if (objK.Count < 1)
            {
                return 0;
            }
            // Max throws on an empty sequence, so both checks above must run before this line.
            int maxPid = objK.Max(k => k.pid);
            string sqlstr = "INSERT INTO historykaoshi SELECT * FROM kaoshi WHERE pid<=@maxPid";
            int returnInt = MySql_Helper.Update(CommonData.conStringJiaoData, sqlstr, new[] { new MySqlParameter("@maxPid", maxPid) });
            sqlstr = "DELETE FROM kaoshi WHERE pid<=@maxPid";
            MySql_Helper.Update(CommonData.conStringJiaoData, sqlstr, new[] { new MySqlParameter("@maxPid", maxPid) });
            return returnInt;
        }

        public int RepeatUser(string userNo)
        {
            // Marks every row with this number, so afterwards CheckRepeat returns 0 for it until
            // another row is saved.
            string sqlstr = "UPDATE kaoshi SET userMemo='repeat' WHERE userNo=@userNo";
            MySqlParameter[] paras = { new MySqlParameter("@userNo", userNo) };
            int returnInt = MySql_Helper.Update(CommonData.conStringJiaoData, sqlstr, paras);
            return returnInt;
        }
        /// <summary>
        /// 检查学号是否允许提交成绩，非程序员连答
        /// </summary>
        /// <param name="userNo"></param>
        /// <returns></returns>
        public static int CheckRepeat(string userNo)
        {
            // Counts rows for the number that are not marked 'repeat'. A result of 0 means none
            // have been submitted yet.
            string sqlstr = "SELECT count(userNo) FROM kaoshi  WHERE userMemo!='repeat' AND userNo=@userNo";
            // Under SQL comparison rules, a row whose userMemo is NULL fails != 'repeat', so it is
            // not counted either.
            MySqlParameter[] paras = { new MySqlParameter("@userNo", userNo) };
            object countResult = MySql_Helper.GetSingleResult(CommonData.conStringJiaoData, sqlstr, paras);
            return StringOper.ObjectToInt(countResult);            
        }
        public static List<Kaoshi> GetKaoshiList()
        {
            // The procedure takes no parameters; which rows come back, and in what order, is set
            // by getKaoshiList.
            MySqlDataReader objReader = MySql_Helper.GetReaderByProcedure(CommonData.conStringJiaoData, "getKaoshiList", null);
            return GetKaolistByRead(objReader);
        }
        public List<Kaoshi> GetLsKaoshiList()
        {
            // Reads the whole archive with no filter and maps it with the same reader code, so an
            // empty archive also gives null.
            string sqlstr = "SELECT * FROM historykaoshi";
            return GetKaoshiBySql(sqlstr);
        }
        public static int SaveKaoshi(Kaoshi paraKaoshi)
        {
            // The k_ names are the arguments of saveKaoshi. pid and overtime are not passed, and
            // scorelist goes through GetLeftStr with 500 before it is sent.
            MySqlParameter[] paras = {
                                             new MySqlParameter("@k_userNo", paraKaoshi.userNo),
				                             new MySqlParameter("@k_userName", paraKaoshi.userName),
				                             new MySqlParameter("@k_userClass", paraKaoshi.userClass),
				                             new MySqlParameter("@k_pcName", paraKaoshi.pcName),
				                             new MySqlParameter("@k_pcIP", paraKaoshi.pcIP),
				                             new MySqlParameter("@k_starttime", paraKaoshi.starttime),
				                             new MySqlParameter("@k_state", paraKaoshi.state),
				                             new MySqlParameter("@k_ques", paraKaoshi.ques),
                                             new MySqlParameter("@k_score", paraKaoshi.score),
                                             new MySqlParameter("@k_memo", paraKaoshi.memo),
				                             new MySqlParameter("@k_scorelist", StringOper.GetLeftStr(paraKaoshi.scorelist,500)),
                                             new MySqlParameter("@k_userMemo", paraKaoshi.userMemo)
                                         };
            return MySql_Helper.UpdateByProcedure(CommonData.conStringJiaoData, "saveKaoshi",paras);
        }
        private static List<Kaoshi> GetKaoshiBySql(string sql)
        {
            MySqlDataReader objReader = MySql_Helper.GetReader(CommonData.conStringJiaoData, sql);
            return GetKaolistByRead(objReader);
        }
        private static List<Kaoshi> GetKaolistByRead(MySqlDataReader objReader)
        {
            // A null reader gives the same null as an empty result, so callers cannot tell a
            // failed query from an empty table.
            if (objReader == null)
            {
                return null;
            }
            List<Kaoshi> kList = new List<Kaoshi>();
            while (objReader.Read())
            {
                // Each column is read by name, so the result must include all fourteen of these
                // columns. A DBNull text column becomes "" through ToString.
                kList.Add(new Kaoshi
                {
                    pid = StringOper.ObjectToInt(objReader["pid"]),
                    userNo = objReader["userNo"].ToString(),
                    userName = objReader["userName"].ToString(),
                    userClass = objReader["userClass"].ToString(),
                    pcName = objReader["pcName"].ToString(),
                    pcIP = objReader["pcIP"].ToString(),
                    starttime = objReader["starttime"].ToString(),
                    overtime = objReader["overtime"].ToString(),
                    state = objReader["state"].ToString(),
                    ques = objReader["ques"].ToString(),
                    score = objReader["score"].ToString(),
                    memo = objReader["memo"].ToString(),
                    scorelist = objReader["scorelist"].ToString(),
                    userMemo = objReader["userMemo"].ToString()
                });
            }
            objReader.Close();
            // An empty table gives null, and KaoshiToHis stops at that.
            if (kList.Count == 0) return null;
            return kList;
        }
    }
}
