/*
 * Opens MySQL connections and runs either plain SQL or a stored procedure, returning a data reader
 * that owns its connection. Both public methods rely on getConn, which returns null rather than
 * throwing when the connection cannot be opened. Callers therefore get null for connection
 * failures but an exception for command failures. Every failure is appended as a timestamped line
 * through WriteLog.
 */
using System;
using System.Data;
using System.IO;
using System.Net.NetworkInformation;
using MySql.Data.MySqlClient;

namespace DalneTo
{
    class MySqlLight
    {
        /// <summary>
        /// Returns an opened connection, or null when Open throws (after logging) or the state is
        /// not Open; the caller owns the returned connection.
        /// </summary>
        private static MySqlConnection getConn(string connString)
        {
            MySqlConnection thisConn = new MySqlConnection(connString);
            try
            {
                thisConn.Open();
                if (thisConn.State == System.Data.ConnectionState.Open)
                {
                    return thisConn;
                }
                else return null;
            }
            catch (Exception ex)
            {
                string log = "连续失败" + ex.Message;
                WriteLog(log);
                return null;
            }
        }
        /// <summary>
        /// 传入sql参数，返回MySqlDataReader
        /// </summary>
        /// <param name="connString"></param>
        /// <param name="sql"></param>
        /// <param name="param"></param>
        /// <returns>返回MySqlDataReader</returns>
        public static MySqlDataReader GetReader(string connString, string sql, MySqlParameter[] param = null)
        {
            MySqlConnection thisConn = getConn(connString);
            if (thisConn == null)
            {
                return null;
            }
            MySqlCommand thisCmd = new MySqlCommand(sql, thisConn);
            try
            {
                if (param != null)
                {
                    thisCmd.Parameters.AddRange(param);
                }
                // CloseConnection ties the connection's lifetime to the reader, so the caller must
                // close the reader to release the connection.
                return thisCmd.ExecuteReader(CommandBehavior.CloseConnection);
            }
            catch (Exception e)
            {
                // No reader exists to close the connection on failure, so it is closed here before
                // the error is logged and rethrown with the log text.
                thisConn.Close();
                string log = "调用带参数GetReader时发生错误" + e.Message;
                WriteLog(log);
                throw new Exception(log);
            }
        }
        /// <summary>
        /// 传入存储过程名称及参数，返回MySqlDataReader
        /// </summary>
        /// <param name="connString"></param>
        /// <param name="spName">存储过程名称</param>
        /// <param name="param"></param>
        /// <returns></returns>
        public static MySqlDataReader GetReaderByProcedure(string connString, string spName, MySqlParameter[] param = null)
        {
            MySqlConnection thisConn = getConn(connString);
            if (thisConn == null)
            {
                return null;
            }
            MySqlCommand thisCmd = new MySqlCommand(spName, thisConn);
            // A procedure name containing getConStat gets a 5-second command timeout; other
            // procedures keep the provider default.
            if (spName.IndexOf("getConStat") >= 0) thisCmd.CommandTimeout = 5;
            try
            {
                if (thisConn.State != System.Data.ConnectionState.Open)
                {
                    thisConn.Close();
                    return null;
                }
                // Treats spName as a procedure name rather than as SQL text.
                thisCmd.CommandType = CommandType.StoredProcedure;
                if (param != null)
                {
                    thisCmd.Parameters.AddRange(param);
                }
                return thisCmd.ExecuteReader(CommandBehavior.CloseConnection);
            }
            catch (Exception e)
            {
                thisConn.Close();
                string log = "调用存储过程GetReader时发生错误" + e.Message;
                WriteLog(log);
                throw new Exception(log);
            }

        }

        /// <summary>
        /// 写入异常日志
        /// </summary>
        static void WriteLog(string log)
        {
            // Append creates the file if it is absent, and the relative name resolves against the
            // current directory.
            FileStream fs = new FileStream("sqllog0.rar", FileMode.Append);
            StreamWriter sw = new StreamWriter(fs);
            sw.WriteLine(DateTime.Now.ToString() + " " + log);
            sw.Close();
            fs.Close();
        }
    }
}
