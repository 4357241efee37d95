/*
 * Tests whether the database can be reached and reads and writes named values in the parainfo
 * table through MySql_Helper. Both connection tests first store the given string in
 * CommonData.conStringJiaoData, so every later call in the program uses it whether or not the test
 * succeeds. Values are read through the getValueByPara procedure, with a fallback to
 * SysParaService when the database gives nothing. Values are written by a lookup followed by
 * either an INSERT or an UPDATE.
 */
using System;
using System.Windows.Forms;
using MySql.Data.MySqlClient;
using Models;
using Common;

namespace BLL.TDAL
{
    public class SysParaDataService
    {
        public string GetConSuccess(string connTmpStr)
        {
            string connstatus = "nocon";
            string logFile = System.Windows.Forms.Application.StartupPath + "\\loadlog.txt";
            // Progress goes to loadlog.txt in the startup folder: a fixed marker is written on
            // entry and the status is written at the end.
            FileSystemOperation.WriteLog(logFile, "GetConSuccess", "3-0");
            CommonData.conStringJiaoData = connTmpStr;
            MySqlParameter[] parms = new MySqlParameter[]{
                    new MySqlParameter("@my_con",connstatus)};
            parms[0].Direction = System.Data.ParameterDirection.Output;
            string procName = "getConStat";
            // getConStat runs with the 10-second timeout that MySql_Helper sets for it. The status
            // comes from the my_con column of the first row, not from the output parameter.
            MySqlDataReader objReader = MySql_Helper.GetReaderByProcedure(CommonData.conStringJiaoData, procName, parms);
            if (objReader == null)
            {
                // This returns before the closing log line, so a failed connection leaves only the
                // entry marker in loadlog.txt.
                return connstatus;
            }
            if (objReader.Read())
            {
                connstatus = objReader["my_con"].ToString();
            }
            objReader.Close();

            FileSystemOperation.WriteLog(logFile, "GetConSuccess", connstatus);
            return connstatus;
        }
        public string GetConSuccessByKm(string connTmpStr)
        {
            string connstatus = "nocon";
            string logFile = System.Windows.Forms.Application.StartupPath + "\\loadlog.txt";
            FileSystemOperation.WriteLog(logFile, "GetConSuccess", "4-0");
            CommonData.conStringJiaoData = connTmpStr;
            string mySql = "SELECT paraValue FROM parainfo WHERE paraName='km'";
            object objValue = MySql_Helper.GetSingleResult(CommonData.conStringJiaoData, mySql);
            FileSystemOperation.WriteLog(logFile, "GetConSuccess", "4-1");
            string kmStr = StringOper.ObjectToString(objValue);
            // A km value shorter than four characters counts as no connection: "abcd" gives
            // "success-[abcd]" and "abc" gives "nocon". Query errors are not caught here and
            // propagate from MySql_Helper.
            if (kmStr == "" || kmStr.Length<4) return connstatus;
            connstatus = "success-[" + kmStr + "]";
            FileSystemOperation.WriteLog(logFile, "GetConSuccess", connstatus);
            return connstatus;
        }
        public static string GetSysValueFromData(string clpara)
        {
            string value = "";
            MySqlParameter[] parms = new MySqlParameter[]{
                    new MySqlParameter("@my_Value",value)
                    ,new MySqlParameter("@para_Name",clpara)};
            parms[0].Direction = System.Data.ParameterDirection.Output;
            string myCon = CommonData.conStringJiaoData;
            string procName = "getValueByPara";
            MySqlDataReader objReader = MySql_Helper.GetReaderByProcedure(myCon, procName, parms);
            if (objReader == null)
            {
                return value;
            }
            if (objReader.Read())
            {
                // Holds the trimmed text of the first row's my_Value column; it is empty when
                // there is no connection or no row.
                value = StringOper.ObjectToString(objReader["my_Value"]).Trim();
            }
            objReader.Close();
            return value;
        }
        //从文件和数据库中取值的方法:先从数据库中取值,如果没有的话再从文件中取值
        public static string GetExamParaFromData(string clpara)
        {
            string exampara = GetSysValueFromData(clpara);
            // A stored value that is blank or only whitespace also triggers the fallback, because
            // the trimmed result is compared with the empty string.
            if (exampara == "")
            {
                exampara = SysParaService.GetSysValue(clpara);
            }
            return exampara;
        }
        //设置系统参数，如果有，则更新值；如果没有，则增加值
        public int SetSysValueFromData(string clpara, string value)
        {
            int store = 0;
            try
            {
                string mySql = "SELECT * FROM parainfo WHERE paraName=@paraName";
                string myCon = CommonData.conStringJiaoData;
                MySqlDataReader objReader = MySql_Helper.GetReader(myCon, mySql, new MySqlParameter[] { new MySqlParameter("@paraName", clpara ?? "") });
                // The lookup decides the statement: no row with this paraName means INSERT,
                // otherwise every row with that name is updated. The reader is closed before the
                // write so that its connection is not held during the second call.
                if (!objReader.Read())
                {
                    mySql = "INSERT INTO parainfo(paraName,paraValue) VALUES(@paraName,@paraValue)";
                }
                else
                {
                    mySql = "UPDATE parainfo SET paraValue=@paraValue WHERE paraName=@paraName";
                }
                objReader.Close();
                // value is trimmed before it is stored. A null value throws here and is caught
                // below, leaving the result at 0.
                MySqlParameter[] parms = new MySqlParameter[]{
                    new MySqlParameter("@paraName", clpara ?? ""),
                    new MySqlParameter("@paraValue", value.Trim())};
                store = MySql_Helper.Update(myCon, mySql, parms);
            }
            catch (Exception ex)
            {
                // Any failure in the lookup or the write is logged to the error log together with
                // the machine's pcNumZcm and kmdm, and the method returns 0.
                FileSystemOperation.WriteLog(ConfigFile.getErrLogFile(), "setsys", ex.Message, CommonData.curPC.pcNumZcm, CommonData.kmdm);
            }
            return store;
        }
    }
}
