/*
 * Reads and writes the syspc machine table and one parainfo row through MySql_Helper. Every method
 * uses CommonData.conStringJiaoData except getRInfoByZcm, which builds its own connection to one
 * of two servers. Queries end in GetPcListByRead, which maps each row to a SysPC and closes the
 * reader, and with it the connection. A null list means no connection was available, while an
 * empty list means the query ran and matched nothing. Writes return MySql_Helper's affected-row
 * count, which is 0 both when nothing changed and when there was no connection.
 */
using System.Collections.Generic;
using Models;
using MySql.Data.MySqlClient;
using Common;

namespace BLL.TDAL
{
    public class SysCurPCService
    {
        #region 公开方法
        /// <summary>
        /// 根据计算机编号获取计算机信息
        /// </summary>
        /// <param name="pcNo">计算机编号</param>
        /// <returns></returns>
        public static SysPC GetSysPcByNo(string pcNo)
        {
            // The query is parameterised. A null pcNo is sent as an empty string, so it matches
            // only rows whose pcNo is empty.
            string mySql = "SELECT * FROM syspc WHERE pcNo=@pcNo";
            MySqlParameter[] parms = new MySqlParameter[]{
                new MySqlParameter("@pcNo", pcNo ?? "")};
            List<SysPC> sysPCList = GetSysPCBySql(mySql, parms);
            // If several rows share the pcNo, only the first one read is returned.
            if (sysPCList != null && sysPCList.Count > 0)
            {
                return sysPCList[0];
            }
            else
            {
                return null;
            }
        }
        /// <summary>
        /// 取所有计算机列表
        /// </summary>
        /// <returns></returns>
        public static List<SysPC> GetSysPCList()
        {
            MySqlDataReader objReader = MySql_Helper.GetReaderByProcedure(CommonData.conStringJiaoData, "getSysPCList", null);
            return GetPcListByRead(objReader);
        }
        /// <summary>
        /// 保存计算机数据
        /// </summary>
        /// <param name="objSysPC">一个计算机数据对象</param>
        public static void SaveSysPC(SysPC objSysPC)
        {
            // Every field except pcLogTime and pcLast is passed. The parameter names must match
            // those declared by the saveSysPc procedure.
            MySqlParameter[] parms = new MySqlParameter[]{
                new MySqlParameter("@p_Id",objSysPC.pcId),
                new MySqlParameter("@p_Name",objSysPC.pcName),
                new MySqlParameter("@p_No",objSysPC.pcNo),
                new MySqlParameter("@p_IP",objSysPC.pcIP),
                new MySqlParameter("@p_Mac",objSysPC.pcMac),
                new MySqlParameter("@p_State",objSysPC.pcState),
                new MySqlParameter("@p_Test",objSysPC.pcTest),
                new MySqlParameter("@p_Jqm",objSysPC.pcJqm),
                new MySqlParameter("@p_StrZcm",objSysPC.pcStrZcm),
                new MySqlParameter("@p_NumZcm",objSysPC.pcNumZcm),
                new MySqlParameter("@p_IsReg",objSysPC.pcIsReg),
                new MySqlParameter("@p_Memo",objSysPC.pcMemo),
                new MySqlParameter("@p_Code",objSysPC.pcCode)};
            // The affected-row count is discarded, so the caller does not notice a missing
            // connection; database errors still surface as exceptions from MySql_Helper.
            MySql_Helper.UpdateByProcedure(CommonData.conStringJiaoData, "saveSysPc", parms);
        }

        /// <summary>
        /// 取最近启动的5台计算机列表
        /// </summary>
        /// <returns></returns>
        public static List<SysPC> GetTop5SysPC()
        {
            MySqlDataReader objReader = MySql_Helper.GetReaderByProcedure(CommonData.conStringJiaoData, "getTop5Pc", null);
            return GetPcListByRead(objReader);
        }

        /// <summary>
        /// 删除所有记录
        /// </summary>
        /// <returns></returns>
        public int DelPCALL()
        {
            // Removes every row and returns the number deleted, or 0 when there is no connection.
            string sql = "DELETE FROM syspc WHERE 1=1";
            int ret = MySql_Helper.Update(CommonData.conStringJiaoData, sql);
            return ret;
        }
        /// <summary>
        /// 删除一组数据
        /// </summary>
        /// <param name="noJson"></param>
        /// <returns></returns>
        public int DelPCByNoList(string noJson)
        {
            // StrListToZxJson 给的 'a','b' 去掉引号，作为一个参数传入
            string sql = "DELETE FROM syspc WHERE FIND_IN_SET(pcNo, @noList)";
            // "'PC01','PC02'" becomes "PC01,PC02", which deletes rows whose pcNo equals either
            // entry. A null input becomes an empty list, which FIND_IN_SET never matches, so
            // nothing is deleted.
            MySqlParameter[] parms = new MySqlParameter[]{
                new MySqlParameter("@noList", (noJson ?? "").Replace("'", ""))};
            int ret = MySql_Helper.Update(CommonData.conStringJiaoData, sql, parms);
            return ret;
        }
        /// <summary>
        /// 调节延时考试的时间
        /// </summary>
        /// <param name="timesTxt"></param>
        public int InitConntimes(string timesTxt,int maxn)
        {
            // Only an existing conntimes row is updated. If none exists, nothing is inserted and 0
            // is returned. maxn is stored as text, so 3 becomes "3".
            string sql = "UPDATE parainfo SET paraValue=@paraValue,paraText=@paraText WHERE paraName='conntimes'";
            MySqlParameter[] parms = new MySqlParameter[]{
                new MySqlParameter("@paraValue", maxn.ToString()),
                new MySqlParameter("@paraText", timesTxt ?? "")};
            int ret = MySql_Helper.Update(CommonData.conStringJiaoData, sql, parms);
            return ret;
        }
        /// <summary>
        /// 获取机房计算机数量
        /// </summary>
        /// <returns></returns>
        public static string getPcCountAndDelOldIP()
        {
            // Counts distinct pcIp values rather than rows, so two entries sharing an IP count
            // once, and nothing is deleted here. The count is returned as text through
            // StringOper.ObjectToString.
            string mySql = "SELECT count(distinct pcIp) FROM syspc";
            object objValue = MySql_Helper.GetSingleResult(CommonData.conStringJiaoData, mySql);
            return StringOper.ObjectToString(objValue);
        }

        #endregion

        #region 私有方法
        /// <summary>
        /// 查询计算机信息数据
        /// </summary>
        /// <param name="sql">计算机档案表的查询语句</param>
        /// <returns></returns>
        private static List<SysPC> GetSysPCBySql(string sql, MySqlParameter[] param = null)
        {
            MySqlDataReader objReader = MySql_Helper.GetReader(CommonData.conStringJiaoData, sql, param);
            return GetPcListByRead(objReader);
        }

        /// <summary>
        /// 根据查询结果返回计算机列表
        /// </summary>
        /// <param name="objReader">查询结果</param>
        /// <returns></returns>
        private static List<SysPC> GetPcListByRead(MySqlDataReader objReader)
        {
            // A null reader is passed through as null so that callers can tell no connection apart
            // from no rows.
            if (objReader == null) return null;
            List<SysPC> sysPCList = new List<SysPC>();
            while (objReader.Read())
            {
                // Every column is read by name, so the query must return all of them. pcState and
                // pcIsReg go through StringOper.ObjectToInt; the rest are stored as text.
                sysPCList.Add(new SysPC
                {
                    pcId = objReader["pcId"].ToString(),
                    pcName = objReader["pcName"].ToString(),
                    pcNo = objReader["pcNo"].ToString(),
                    pcIP = objReader["pcIP"].ToString(),
                    pcMac = objReader["pcMac"].ToString(),
                    pcCode = objReader["pcCode"].ToString(),
                    pcState = StringOper.ObjectToInt(objReader["pcState"]),
                    pcLogTime = objReader["pcLogTime"].ToString(),
                    pcLast = objReader["pcLast"].ToString(),
                    pcTest = objReader["pcTest"].ToString(),
                    pcJqm = objReader["pcJqm"].ToString(),
                    pcStrZcm = objReader["pcStrZcm"].ToString(),
                    pcNumZcm = objReader["pcNumZcm"].ToString(),
                    pcIsReg = StringOper.ObjectToInt(objReader["pcIsReg"]),
                    pcMemo = objReader["pcMemo"].ToString()
                });
            }
            // Closing the reader also closes its connection, because MySql_Helper opened it with
            // CommandBehavior.CloseConnection.
            objReader.Close();
            return sysPCList;
        }
        /// <summary>
        /// 查询计算价机考试时线上模式或离线模式
        /// </summary>
        /// <param name="pcIsReg"></param>
        /// <returns></returns>
        public string getRInfoByZcm(int pcIsReg)
        {
            // The server is picked by the parity of StartData().getUserTimesNum(). An even count
            // keeps the first host and an odd count switches to the second; for example, 7 picks
            // the second.
            string myserver = "reg-a.example";
            int nn = new StartData().getUserTimesNum();
            if (nn % 2 == 1) myserver = "reg-b.example";
            string myResult = "nocon";
            string myConString = "server="+myserver+";Database=zxzcm;User Id=readonly;password=YOUR_PASSWORD";
            string myXVer = CommonData.curPC.pcMemo;
            // For registered machines, the first ten characters of pcNo are sent instead of
            // pcMemo, so pcNo must then be at least ten characters long or Substring throws.
            if (pcIsReg > 0) myXVer = CommonData.curPC.pcNo.Substring(0, 10);
            MySqlParameter[] parms = new MySqlParameter[]{
                    new MySqlParameter("@myResult",myResult),
                    new MySqlParameter("@msjqm",CommonData.curPC.pcJqm),
                    new MySqlParameter("@mskm",CommonData.curSubject.km),
                    new MySqlParameter("@mszcm",CommonData.curPC.pcNumZcm),
                    new MySqlParameter("@xver",myXVer)
                };
            // The first parameter is marked as output, but the result is read from the myResult
            // column of the returned row, not from the parameter.
            parms[0].Direction = System.Data.ParameterDirection.Output;
            string procName = "getResultByInput";
            // pcIsReg above 0 switches both the version string sent and the procedure called; for
            // example, pcIsReg 1 calls getResultCheck.
            if (pcIsReg > 0) procName = "getResultCheck";
            MySqlDataReader objReader = MySql_Helper.GetReaderByProcedure(myConString, procName, parms);
            if (objReader == null)
            {
                // The result stays "nocon" when the call is refused or cannot connect, and also
                // when the procedure returns no row.
                return myResult;
            }
            if (objReader.Read())
            {
                myResult = objReader["myResult"].ToString();
            }
            objReader.Close();
            return myResult;
        }

        #endregion


    }
}
