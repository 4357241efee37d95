/*
 * Makes sure the local database is running and locates the per-user settings files. startSelfData
 * runs a start script when no matching process is found. Each file getter asks
 * ConfigFile.getUserSetFile for one fixed file name. The reader methods pair a getter with
 * ReadSingleFile in GB2312 and apply defaults or range checks. getSerIPString is the one method
 * that also writes: it reconciles connect.ini with udpip.ini by their last write time.
 */
using System;
using System.Windows.Forms;
using System.IO;
using System.Diagnostics;

namespace BLL
{
    /// <summary>
    /// The class has no fields; each method builds the helper objects it needs, so any instance
    /// behaves the same.
    /// </summary>
    public class StartData
    {
        /// <summary>
        /// If no running process name contains "zxsqld", startsql.bat from the startup folder is
        /// run hidden. The same happens when listing processes fails.
        /// </summary>
        public void startSelfData()
        { 
            // The flag only ever moves from false to true, so a single match anywhere in the
            // process list is enough.
            bool isSqlRunning = false;
            try
            {
                //确保第一次进来，数据库也已启动
                Process[] Processes = Process.GetProcesses();
                // The loop keeps going after a match so that every Process object is disposed, not
                // only the ones before the match.
                foreach (Process pro in Processes)
                {
                    // The match is a case-insensitive substring test, so a process named
                    // "ZxSqld64" also counts.
                    if (pro.ProcessName.ToLower().IndexOf("zxsqld") >= 0)
                    {
                        isSqlRunning = true;
                    }
                    // Dispose frees only this object's handle; the process it describes keeps
                    // running.
                    pro.Dispose();
                }
                
            }
            catch (Exception exp)
            {
                // On failure isSqlRunning stays false, so the start script still runs.
                Common.FileSystemOperation.WriteLog(BLL.TDAL.ConfigFile.getErrLogFile(), "startd", exp.Message, Models.CommonData.curPC.pcNumZcm, Models.CommonData.kmdm);
            }


            if (!isSqlRunning)
            {
                //数据库未启动时运行启动脚本
                string strTmpBat = System.Windows.Forms.Application.StartupPath + "\\startsql.bat";
                // When the script is missing, nothing is started and nothing is logged.
                if (File.Exists(strTmpBat))
                {
                    System.Diagnostics.Process batPro = new System.Diagnostics.Process();
                    // 输出没有人读，不重定向，否则脚本或数据库写满管道就停住
                    batPro.StartInfo.RedirectStandardOutput = false;
                    batPro.StartInfo.RedirectStandardError = false;
                    // CreateNoWindow only takes effect when UseShellExecute is false, so both
                    // settings are needed to keep the console hidden.
                    batPro.StartInfo.UseShellExecute = false;
                    batPro.StartInfo.CreateNoWindow = true;
                    batPro.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                    batPro.StartInfo.FileName = strTmpBat;
                    batPro.StartInfo.Arguments = "";
                    // Start returns at once; the database is not waited for.
                    batPro.Start();
                    // Disposing frees only the handle, and the batch script keeps running on its
                    // own.
                    batPro.Dispose();
                }

            }

        }

        
        
        /// <summary>
        /// Each getter returns only the path of a per-user settings file; ConfigFile decides the
        /// folder.
        /// </summary>
        public string getRemoteDataFile()
        {
            // Despite the .ico name, only the path is returned here; nothing in this class reads
            // the file's content.
            return new BLL.TDAL.ConfigFile().getUserSetFile("itdata.ico");
        }
        
        public string getRemoteWebFileFile()
        {
            return new BLL.TDAL.ConfigFile().getUserSetFile("itzfile.ico");
        }
        
        public string getSerIPFile()
        {
            // connect.ini is read by getSerIPString, which may also overwrite it.
            return new BLL.TDAL.ConfigFile().getUserSetFile("connect.ini");
        }

        public string getUdpIPFile()
        {
            // udpip.ini is read by getSerIPString and by getIPFromUdp.
            return new BLL.TDAL.ConfigFile().getUserSetFile("udpip.ini");
        }
        
        //端口
        public string getSerDataPortFile()
        {
            // getSerDataPortString reads and checks this file.
            return new BLL.TDAL.ConfigFile().getUserSetFile("port.ini");
        }

        public string getSerWebPortFile()
        {
            // getSerWebPortString reads and checks this file.
            return new BLL.TDAL.ConfigFile().getUserSetFile("webport.ini");            
        }

       
       
       //   -----------------
       //   学校
       //  ------------------
       public string getSerSchoolFile() 
       {
           // getSerSchoolName returns this file's raw text.
           return new BLL.TDAL.ConfigFile().getUserSetFile("school.txt");
       }

       //考试名
       public string getKsNameFile()
       {
           // getKsNameString returns this file's raw text.
           return new BLL.TDAL.ConfigFile().getUserSetFile("ksname.txt");
       }
       
       //   -------------------
       //   取得服务器时间txt
       //   -------------------
       public string getSerTimeFile()
       { 
           return new BLL.TDAL.ConfigFile().getUserSetFile("SerTime.txt");
       }
       //  -----------------------------
       //  自动获取序号及连接次数
       //  -----------------------------
       public string getUserTimesFile()
       { 
           // getUserTimesNum reads this file as an integer.
           return new BLL.TDAL.ConfigFile().getUserSetFile("utimes.ini");
       }
       public string getOrdrGetSqmFile()
       { 
           // getOrdrTimesNum reads this file as an integer.
           return new BLL.TDAL.ConfigFile().getUserSetFile("ustime.ini");
           
       }
       
       //  -----------------
       //  获取联网类型
       //  -----------------
       public string getOnOffRegFile()
       { 
           return new BLL.TDAL.ConfigFile().getUserSetFile("onoffline.ini");
       }
       
       //  --------------
       //  数据注册状态
       //  -------------
       public string getDataRegFile()
       { 
           return new BLL.TDAL.ConfigFile().getUserSetFile("datareg.ini");
           
       }
       //字体大小
       public string getExamFontFile()
       { 
           return new BLL.TDAL.ConfigFile().getUserSetFile("examfontsize.ini");
       }
       public string getShowPingFile()
       { 
           return new BLL.TDAL.ConfigFile().getUserSetFile("showping.ini");
       }

       public string getExamStyleFile()
       { 
           return new BLL.TDAL.ConfigFile().getUserSetFile("examstyle.ini");
       }

       public string getExamStartTimeFile()
       { 
           return new BLL.TDAL.ConfigFile().getUserSetFile("examstarttime.ini");
       }
       
       //获取当前提交方式对应的数值
       public string getSubmitFile()
       { 
            return new BLL.TDAL.ConfigFile().getUserSetFile("submit.ini");
       }

       //机械学校
       //考号判断
       public string getOrdrNoAndKhhFile()
       { 
           return new BLL.TDAL.ConfigFile().getUserSetFile("subkhhorder.ini");
       }
       
       //机械学校
       //考号+交卷次数
       public string getOrdrKhhTimesFile()
       { 
           return new BLL.TDAL.ConfigFile().getUserSetFile("subkhhontimes.ini");
       }
           

       //---------------------
       //客户端：记录套卷编号
       //---------------------  
       public string getCurPIdFile()
       {
           return new BLL.TDAL.ConfigFile().getUserSetFile("curpaperno.ini");
       }

       //---------------------
       //取得IE上传插件路径
       //---------------------
       public string getIeFilePathFile()
       { 
           return new BLL.TDAL.ConfigFile().getUserSetFile("iefilepath.ini");
       }

       //---------------------
       //设置播放器路径
       //---------------------
       public string getPlayerFile()
       { 
           return new BLL.TDAL.ConfigFile().getUserSetFile("playerpath.ini");
       }

       //----------------------
       //不自动升级
       //----------------------
       public string getAutoUp()
       { 
           return new BLL.TDAL.ConfigFile().getUserSetFile("autoupdata.ini");
       }

       //  -------------------------
       //  获取服务器IP字符串
       //  -------------------------
       public string getSerIPString()
       {
           // When both files hold a valid server IP, the more recently written file wins. The UDP
           // value is then copied into connect.ini, so later reads agree.
           string strSerIpFile = getSerIPFile();
           string strUdpIPFile = getUdpIPFile();
           
           // Both values are trimmed before validation, so surrounding spaces or a trailing
           // newline do not cause IsSerIP to reject them.
           string strSerIP = Common.FileSystemOperation.ReadSingleFile(strSerIpFile, "GB2312").Trim();
           string strUdpIP = Common.FileSystemOperation.ReadSingleFile(strUdpIPFile, "GB2312").Trim();
           // If either value fails IsSerIP, connect.ini's trimmed text is returned as it is, even
           // when it is not valid, and neither file is changed.
           if ((new Common.DataValidate()).IsSerIP(strSerIP) && (new Common.DataValidate()).IsSerIP(strUdpIP))
           {
               // Both timestamps are read from disk on every call. When the times are equal,
               // connect.ini is kept.
               FileInfo finSer = new FileInfo(strSerIpFile);
               FileInfo finUdp = new FileInfo(strUdpIPFile);
               // For example, connect.ini written at 09:00 and udpip.ini at 09:05 means the udpip
               // value is returned and saved.
               if (finSer.LastWriteTime < finUdp.LastWriteTime)
               {
                   // This write makes connect.ini the newer file, so the branch is not taken again
                   // until udpip.ini is written later.
                   Common.FileSystemOperation.WriteFile(strSerIpFile, strUdpIP, "GB2312");
                   strSerIP = strUdpIP;
               }
           }
           
           return strSerIP;
       }

       //  ---------------------
       //  服务器端口
       //  --------------------
       public string getSerDataPortString()
       {
           // Content shorter than 3 characters, or outside 1024 to 65535, falls back to "5166".
           // For example, "8080" is kept and "99" gives "5166".
           string strSerDataPort = Common.FileSystemOperation.ReadSingleFile(getSerDataPortFile(), "GB2312").Trim();
           //检查
           if (strSerDataPort == null || strSerDataPort.Length < 3)
               return "5166";
           else
           {
               // The check is on length first, so "70000" passes it but then fails the upper bound
               // and gives "5166".
               int tmpForPort = Common.StringOper.ObjectToInt(strSerDataPort);
               if (tmpForPort < 1024 || tmpForPort > 65535)
               {
                   // The fallback is returned as text, so callers always get a string in the same
                   // form as the file content.
                   return "5166";
               }
               else
               { return strSerDataPort; }
               
           }
       }

       //-------------------------port web
       public string getSerWebPortString()
       {
           // Allowed range is 50 to 65535, otherwise "80". "99" still gives "80" because it is
           // under 3 characters long.
           string strSerDataPort = Common.FileSystemOperation.ReadSingleFile(getSerWebPortFile(), "GB2312").Trim();
           //检查
           if (strSerDataPort == null || strSerDataPort.Length < 3)
               return "80";
           else
           {
               // The trimmed text is returned, not the parsed number. For example, "8080" comes
               // back exactly as stored, and "100" is the shortest-looking value that passes.
               int tmpForPort = Common.StringOper.ObjectToInt(strSerDataPort);
               if (tmpForPort < 50 || tmpForPort > 65535)
               {
                   return "80";
               }
               else
               { return strSerDataPort; }

           }
       }
       //  -------------------------
       //  ip:time 只返回ip
       //  -------------------------
       public string getIPFromUdp()
       {
            // udpip.ini holds "ip:time", and only the part before ':' is returned.
            string strIP = Common.FileSystemOperation.ReadSingleFile(getUdpIPFile(), "GB2312");
            // Unlike getSerIPString, this text is not trimmed before it is split.
            return Common.StringOper.GetLeftStr(strIP, ":");
       }

       //  -----------------------------
       //  返回用户路线、次数数值
       //  -----------------------------
       public int getUserTimesNum()
       {
            // The file content goes through ObjectToInt, so its conversion rules decide the result
            // for empty or non-numeric text.
            string strTms = Common.FileSystemOperation.ReadSingleFile(getUserTimesFile(), "GB2312");
            // The parsed number is returned directly; this method applies no default or range
            // check.
            int TmstoInt = Common.StringOper.ObjectToInt(strTms);
            return TmstoInt;
       }

       

       //  -----------------------------
       //  自动获取序号及连接次数
       //  -----------------------------
       public int getOrdrTimesNum()
       { 
            string strTms = Common.FileSystemOperation.ReadSingleFile(getOrdrGetSqmFile(), "GB2312");
            // This follows the same path as getUserTimesNum, but reads ustime.ini instead.
            int TmstoInt = Common.StringOper.ObjectToInt(strTms);
            return TmstoInt; 
       }


       public string getSerSchoolName()
       {
           // The file text is returned untrimmed, so a trailing newline in the file is kept.
           return Common.FileSystemOperation.ReadSingleFile(getSerSchoolFile(), "GB2312");
       }

       public string getKsNameString()
       {
           // The file text is returned untrimmed, just as getSerSchoolName returns it.
           return Common.FileSystemOperation.ReadSingleFile(getKsNameFile(), "GB2312");
       }
    }
}
