/*
 * Reads and changes the sysuser table on CommonData.conStringJiaoData through MySql_Helper, and
 * builds a placeholder user when no stored one applies. GetUserByNo queries the database only when
 * CommonData.isSerTeacher is set; otherwise, and whenever the lookup finds nothing, it returns
 * DefaultUser. Query methods map rows to SysUser in GetUserBySql, which closes the reader and with
 * it the connection.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Models;
using MySql.Data.MySqlClient;
using System.Net.Sockets;
using Common;
using System.Windows.Forms;

namespace BLL.TDAL
{
    public class SysUserService
    {
        public int DelUserALL()
        {
            string sql = "DELETE FROM sysuser WHERE 1=1";
            int ret = MySql_Helper.Update(CommonData.conStringJiaoData, sql);
            return ret;
        }
        public int DelUserByNoList(string noJson)
        {
            // StrListToZxJson 给的 'a','b' 去掉引号，作为一个参数传入
            string sql = "DELETE FROM sysuser WHERE FIND_IN_SET(userNo, @noList)";
            // Quotes are stripped as for machines, so "'1','2'" becomes "1,2". A null input
            // becomes an empty list and deletes nothing.
            MySqlParameter[] parms = new MySqlParameter[]{
                new MySqlParameter("@noList", (noJson ?? "").Replace("'", ""))};
            int ret = MySql_Helper.Update(CommonData.conStringJiaoData, sql, parms);
            return ret;
        }
        public int AddUserFromExcel(string userdata)
        {
            // userdata must already hold five values as SQL literals separated by commas, in the
            // column order userNo, userName, userClass, userSex, userMemo.
            string sql = "INSERT INTO sysuser (userNo,userName,userClass,userSex,userMemo) VALUES (" + userdata + ")";
            int ret = MySql_Helper.Update(CommonData.conStringJiaoData, sql);
            return ret;
        }
        public SysUser GetUserByNo(string userNo)
        {
            // Outside teacher mode, or for the fixed default number, no query runs and the
            // placeholder keeps the requested number.
            if (!CommonData.isSerTeacher || userNo== "863170666")
            {
                return DefaultUser(userNo);
            }
            string mySql = "SELECT * FROM sysuser WHERE userNo=@userNo";
            MySqlParameter[] parms = new MySqlParameter[]{
                new MySqlParameter("@userNo", userNo ?? "")};
            List<SysUser> userList = GetUserBySql(mySql, parms);
            // A missing connection or an unknown number returns the placeholder with its default
            // number, not the number requested.
            if (userList == null) return DefaultUser();
            if (userList.Count > 0)
            {
                return userList[0];
            }
            else
            {
                return DefaultUser();
            }
        }
        private SysUser DefaultUser(string userNo="863170666")
        {
            string userName=new StartData().getKsNameString();
            // Falls back to a fixed sample name when StartData gives null or an empty string.
            if (userName == null || userName.Length < 1) userName = "示例考生";
            SysUser userInfo = new SysUser
            {
                userNo = userNo,
                userPwd = "123456",
                userName = userName,
                userClass = "1",
                userStats = 0,
                userMemo = "00000"
            };
            return userInfo;
        }

        public List<SysUser> GetUserList()
        {
            string mySql = "SELECT * FROM sysuser";
            return GetUserBySql(mySql);
        }
        public string GetUserGroupList()
        {
            string mySql = "SELECT DISTINCT userClass AS uclass FROM sysuser";
            MySqlDataReader objReader = MySql_Helper.GetReader(CommonData.conStringJiaoData, mySql);
            // Every class is followed by a comma, so classes 1 and 2 give "1,2,". No connection
            // and no rows both give an empty string.
            if (objReader == null) return "";
            StringBuilder sb = new StringBuilder();
            while (objReader.Read())
            {
                sb.Append(objReader["uclass"].ToString());
                sb.Append(",");
            }
            objReader.Close();
            return sb.ToString();
        }
        private List<SysUser> GetUserBySql(string sql, MySqlParameter[] param = null)
        {
            List<SysUser> userList = new List<SysUser>();
            MySqlDataReader objReader = MySql_Helper.GetReader(CommonData.conStringJiaoData, sql, param);
            // null here means no connection; an empty list means the query matched no users.
            if (objReader == null) return null;
            while (objReader.Read())
            {
                // Commas are removed from userName, so "a,b" becomes "ab". userAge and userStats
                // go through StringOper.ObjectToInt, and the query must return every column named
                // here.
                userList.Add(new SysUser
                {
                    userNo = objReader["userNo"].ToString(),
                    userPwd = objReader["userPwd"].ToString(),
                    userName = objReader["userName"].ToString().Replace(",",""),
                    userClass = objReader["userClass"].ToString(),
                    userSex = objReader["userSex"].ToString(),
                    userAge = StringOper.ObjectToInt(objReader["userAge"]),
                    userStats = StringOper.ObjectToInt(objReader["userStats"]),
                    userCreditID = objReader["userCreditID"].ToString(),
                    userCardNo = objReader["userCardNo"].ToString(),
                    userPhoneNumber = objReader["userPhoneNumber"].ToString(),
                    userMemo = objReader["userMemo"].ToString()
                });
            }
            objReader.Close();
            return userList;
        }
    }
}
