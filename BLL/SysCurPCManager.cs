/*
 * Builds the current machine's SysPC record, decides its registration state, and passes stored-PC
 * list operations through to BLL.TDAL.SysCurPCService. GetPCInfo gathers the host name, IP and
 * MAC, a hyphenated machine code and a PC number, reads the registration codes through SysRegInfo,
 * and then rates registration with GetIsReg. The machine code is derived from the disk serial, the
 * subject's jbdn value and the last two characters of the simplified product version. getPcNo
 * keeps its value in CommonData.tmpPcString and in clipc.ini beside the executable, so the number
 * stays stable across calls.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Models;
using Common;
using System.Windows.Forms;

namespace BLL
{
    public class SysCurPCManager
    {
        public SysPC GetPCInfo()
        {
            
                // pcId is always "temp", and pcMemo below reuses the first 10 characters of the
                // MAC string.
                SysPC objPC = new SysPC();
                objPC.pcId = "temp";
                objPC.pcName = StringOper.GetAtMostLenString(System.Net.Dns.GetHostName(),50);

                objPC.pcIP = StringOper.GetAtMostLenString(new PCInfo().GetPcIP(),50);
                objPC.pcMac = StringOper.GetAtMostLenString(new PCInfo().GetMacString(),50);
                objPC.pcJqm = GetLineJqm();
                objPC.pcMemo = StringOper.GetAtMostLenString(objPC.pcMac, 10);
                objPC.pcNo = getPcNo(objPC.pcIP, objPC.pcJqm);           
                objPC.pcCode = "";
                objPC.pcState = 0;
                objPC.pcLogTime = new StringOper().Time2Str();
                objPC.pcLast = objPC.pcLogTime;
                objPC.pcTest = StringOper.GetRightStr(StringOper.GetSimpleNum(CommonData.frmProductExeCode), 4);
                objPC.pcStrZcm = new SysRegInfo().ReadStrZcm1();
                objPC.pcNumZcm = new SysRegInfo().ReadNumZcm();
                // GetIsReg needs pcJqm and pcNumZcm, so both must be filled in before this line.
                objPC.pcIsReg = GetIsReg(objPC.pcJqm, objPC.pcNumZcm);
                // Even a validated registration drops to 0 when SysRegInfo.isNoModiTime returns
                // false.
                if(!new SysRegInfo().isNoModiTime())
                    objPC.pcIsReg = 0;
                return objPC;
            
        }

        private string getPcNo(string pcIP,string pcJqm)
        {
            // A 50-character value found between the markers is reused directly, so later calls
            // skip the file.
            string strRet = StringOper.GetMidStr(CommonData.tmpPcString, "[PCNO]", "[ENDPCNO]");
            if (strRet.Length == 50)
                return strRet;

            string strIpPcNoFile = Application.StartupPath + "\\clipc.ini";
            strRet = FileSystemOperation.ReadSingleFile(strIpPcNoFile, "GB2312");
            string simStr = StringOper.GetSimpleString(pcIP + pcJqm);
            
            // The file's value is reused only if the file's modification span, in the unit
            // getFileModiSpanTime returns, is under 12000, the value is exactly 50 characters
            // long, and it contains the simplified IP plus machine code.
            if (new FileSystemOperation().getFileModiSpanTime(strIpPcNoFile, 0)< 12000
                && strRet.Length == 50 && strRet.IndexOf(simStr)>=0)
            {             
                simStr = strRet;
            }            
            else
            {
                // Otherwise a new number is built from the current minutes and seconds, the
                // simplified IP plus machine code and InitRandNum(32), then simplified, cut to 50
                // characters and written back to clipc.ini.
                simStr = DateTime.Now.ToString("mm:ss") + simStr + StringOper.InitRandNum(32);
                simStr = StringOper.GetSimpleString(simStr).Substring(0, 50);
                FileSystemOperation.WriteFile(strIpPcNoFile, simStr, "GB2312");
            }
            CommonData.tmpPcString.Replace("[PCNO]", "");
            // Appends the number between the markers so that the check at the top of this method
            // can return it on the next call.
            CommonData.tmpPcString = CommonData.tmpPcString + "[PCNO]" + simStr + "[ENDPCNO]";    
          
            return simStr;
        }

        /// <summary>
        /// 生成带分隔符的机器码
        /// </summary>
        /// <returns></returns>
        private string GetLineJqm()
        {
            // The teacher service always gets a fixed code and never reads the disk.
            if (CommonData.isSerTeacher)  //for teacher
                return "AAAAA-BBBBB-CCCCC-DDDDD-EEEEE";

            string diskNo =getRegDiskNo();    
            int   jbDn = StringOper.ObjectToInt(CommonData.curSubject.jbdn);       
            string strV =StringOper.GetSimpleString(CommonData.frmProductVersion);
            // Padding with "00" and keeping the last two characters: a simplified version "1203"
            // gives "03", so minVer is 3, and "7" gives "07", so minVer is 7.
            strV = "00" + strV;
            strV = strV.Substring(strV.Length - 2, 2);
            int minVer = StringOper.ObjectToInt(strV);//生成的模式，必须是正整数
            
            // The 25 raw characters are regrouped into five groups of five: 0-4, 5-9, 20-21 with
            // 10-12, 13 with 22 and 14-16, and 23 with 17-19 and 24, so the trailing check letters
            // end up spread over the last three groups.
            string strJQM = GetJqmNoLine(diskNo, jbDn, minVer);            
            StringBuilder sbJqm= new StringBuilder();
            sbJqm.Append(strJQM.Substring(0,5));            sbJqm.Append("-");
            sbJqm.Append(strJQM.Substring(5, 5));           sbJqm.Append("-");
            sbJqm.Append(strJQM.Substring(20, 2)); sbJqm.Append(strJQM.Substring(10, 3)); sbJqm.Append("-");
            sbJqm.Append(strJQM.Substring(13, 1)); sbJqm.Append(strJQM.Substring(22, 1)); sbJqm.Append(strJQM.Substring(14, 3)); sbJqm.Append("-");
            sbJqm.Append(strJQM.Substring(23, 1)); sbJqm.Append(strJQM.Substring(17, 3)); sbJqm.Append(strJQM.Substring(24, 1)); 
            return sbJqm.ToString();
        }
        /// <summary>
        /// 获取硬盘序列号
        /// </summary>
        /// <returns></returns>
        private string getRegDiskNo()
        {
            string tmpDiskno = new SysRegInfo().GetRegDiskID();
            // A registry value of 2 characters or fewer falls back to the hardware disk ID read
            // through PCInfo.
            if (!(tmpDiskno.Length > 2))
            {
                tmpDiskno = new PCInfo().GetHardDiskIDALL();
                tmpDiskno = tmpDiskno.Trim();
            }
            return tmpDiskno;
        }

        /// <summary>
        /// 生成注册机器码
        /// </summary>
        /// <param name="diskNo">硬盘号</param>
        /// <param name="jbDn"></param>
        /// <param name="minVer"></param>
        /// <returns></returns>
        private string GetJqmNoLine(string diskNo, int jbDn, int minVer)
        {
            StringBuilder tmpJqm = new StringBuilder();
            string tmpStr = StringOper.GetSimpleString(diskNo);
            tmpStr += "ZXRDHTS5X1F4WG9SABHUYOASKUDOI";
            // The appended padding is 29 characters long, so even an empty simplified serial
            // leaves 20 characters to take.
            tmpStr = tmpStr.Substring(0, 20);
            int hj = 0; short asc; int blv;
            for (int j = 0; j < 20; j++)
            {
                asc = (short)tmpStr[j];               
                // Each character becomes a letter A-Z through (code + 4*(position+1)) mod 26 + 65;
                // for example '0' (48) at position 0 gives (48+4) mod 26 = 0, which is 'A'.
                blv = ((asc + 4 * (j + 1)) % 26) + 65;
                hj += blv;
                tmpJqm.Append((char)blv);
            }
            // Three letters mix the sum hj of the first 20 letter codes with jbDn in different
            // weights.
            blv = ((hj + jbDn) % 26) + 65;
            tmpJqm.Append((char)blv);
            blv = ((2 * hj + 3 * jbDn) % 26) + 65;
            tmpJqm.Append((char)blv);
            blv = ((3 * hj + jbDn) % 26) + 65;
            tmpJqm.Append((char)blv);
            // The version letter: minVer 3 gives 'D'.
            blv = (minVer % 26) + 65;
            tmpJqm.Append((char)blv);
            hj = 0;
            string redString = tmpJqm.ToString();
            // The 25th letter is a check letter taken from the sum of the 24 letters before it,
            // mod 26.
            for (int j = 0; j < 24; j++)
            {
                asc = (short)redString[j];
                hj += asc;
            }
            blv = (hj % 26) + 65;
            tmpJqm.Append((char)blv);
            return tmpJqm.ToString();
        }
        
        //0未注册，1临时注册，2正式注册
        
        public int GetIsReg(string jqm, string numZcm)
        {
            // The numeric code must first pass the block check; if it fails, the result is 0
            // whatever the letter codes say.
            if (!ValidateNumZcm(numZcm))
                return 0;
            string strKhh = new SysRegInfo().GetKhhByZcm(numZcm);
            // A customer number that starts with CommonData.freeKhhPre returns 1 without any
            // letter-code check.
            if (strKhh.IndexOf(CommonData.freeKhhPre) == 0)
                return 1;//免费用户

            string strReged = Common.FileSystemOperation.ReadSingleFile(new BLL.TDAL.ConfigFile().getSetupFirstFile(), "GB2312");
            // A setup marker file whose content is exactly "zxrdsoftsetup" forces 0.
            if (strReged == "zxrdsoftsetup")
                return 0;//没有注册

            string strZcm1 = new SysRegInfo().ReadStrZcm1();
            // Letter code 1 is tried first and letter code 2 only if it fails; whichever one
            // matches the machine code leads to the time check.
            bool isOk = ValidateStrZcm(strZcm1, jqm);
            if (isOk)
                return IsCheckingTimeReg();
            else
            {
                //再从注册码2里验证
                string strZcm2 = new SysRegInfo().ReadStrZcm2();
               
                bool isRightZcm2 = ValidateStrZcm(strZcm2, jqm);
                if (isRightZcm2)
                    return IsCheckingTimeReg(); 
                else
                    return 0;
            }
        }

        /// <summary>
        /// 判断是否超时30天
        /// </summary>
        /// <returns></returns>
        private int IsCheckingTimeReg()
        {
            // When the subject's reg2 equals this value, the result is 2 and all date checks are
            // skipped.
            if (CommonData.curSubject.reg2 == "647954") //特殊注册
                return 2;
               // ---------------------
               //  第二步更标准的方式
               // ---------------------
               int isTmpReg = 1;                                 
               //  End_Day 
               //  取得最有效时间，不能超过相差天数
               string strZcmedDay = new SysRegInfo().ReadEndDay();  
               
               // An end day containing "BBBB" skips the date comparison, leaving the result at 1.
               if (strZcmedDay.IndexOf("BBBB") < 0)
               { 
               
                   try
                    {  
                      DateTime strmzDay = StringOper.ObjectToDateTime(strZcmedDay);
                      DateTime curDay = System.DateTime.Today;
                    

                      // Days from today to the end day: more than 30 gives 2, fewer than 0 gives
                      // 0, and 0 to 30 stays 1; an end day 45 days away gives 2, 10 days away
                      // gives 1, and yesterday gives 0.
                      TimeSpan TS=strmzDay.Subtract(curDay);
                      int confValue = 30;
                                    
                      if (TS.Days > confValue)
                       {
                          isTmpReg = 2;  
                       }
                      if (TS.Days < 0)
                       {//lost 
                          isTmpReg = 0;        
                       }
                      }
                      catch (Exception  exp)
                       {
                        // A failure while converting or comparing is logged with the PC's numeric
                        // code and the subject code, and the result stays 1.
                        Common.FileSystemOperation.WriteLog(BLL.TDAL.ConfigFile.getErrLogFile(), "IsCheckingTime", exp.Message, Models.CommonData.curPC.pcNumZcm, Models.CommonData.kmdm);
                       }
                      
                   
                }//     ----
                 
                 //  -----------------------------
                 //  判断远程是否有调整时间
                 //  -----------------------------
                if (isTmpReg == 1)
                {
                    // Only a result still at 1 is checked again through RegFromCom.reCheckout with
                    // the stored check string, and a positive return raises it to 2.
                    string chkStr = new SysRegInfo().ReadCheckStr();
                    int remOut = new BLL.Reg.RegFromCom().reCheckout(chkStr, "");
                    if (remOut>0)
                    {
                        isTmpReg = 2;
                    }
                }
                

            return isTmpReg;
        }
       
        
        public bool ValidateNumZcm(string numZcm)
        {
            
            string blockS = CommonData.curSubject.reg1;//selfZcm block  
            string blockE = CommonData.curSubject.reg6;
            string blockC = CommonData.curSubject.reg13;
            // reg1, reg6 and reg13 of the current subject are passed to the check in that order.
            return  new SysRegInfo().isRightNumberZcm(numZcm,blockS ,blockE , blockC);
        }
        //验证注册
        private bool ValidateStrZcm(string letterZcm, string jqm)
        {
            // Both the format check on the letter code and its match against the machine code must
            // pass.
            if (!new SysRegInfo().isRightLetter(letterZcm))
                return false; 
            if(!new SysRegInfo().isRightYN(jqm,letterZcm))
                return false;
            return true;
        }

        /// <summary>
        /// 按pcno获取当前机器信息
        /// </summary>
        /// <param name="pcNo"></param>
        /// <returns></returns>
        public static SysPC GetSysPcByNo(string pcNo)
        {
            return BLL.TDAL.SysCurPCService.GetSysPcByNo(pcNo);
        }

        public static List<SysPC> GetSysPCList()
        {
            return BLL.TDAL.SysCurPCService.GetSysPCList();
        }

        public static void SaveSysPC(SysPC objSysPC)
        {
            // A null record is ignored without calling the service.
            if (objSysPC == null)
                return;
            BLL.TDAL.SysCurPCService.SaveSysPC(objSysPC);
        }

        /// <summary>
        /// 与SysString相似，加#，用于服务器服务更新连接次数和开始考试的排序
        /// </summary>
        /// <returns></returns>
        public static List<SysPC> GetTop5SysPC()
        {
            return BLL.TDAL.SysCurPCService.GetTop5SysPC();
        }

        public int DelPCALL()
        {
            return new BLL.TDAL.SysCurPCService().DelPCALL();
        }

        public int DelPCByNoList(string noJson)
        {
            return new BLL.TDAL.SysCurPCService().DelPCByNoList(noJson);
        }

        public int InitConntimes(string timesTxt, int maxn)
        {
            return new BLL.TDAL.SysCurPCService().InitConntimes(timesTxt, maxn);
            
        }
        

        /// <summary>
        /// 清除内存不连IP的记录
        /// </summary>
        public static string getPcCountAndDelOldIP()
        {
            return BLL.TDAL.SysCurPCService.getPcCountAndDelOldIP();
        }
       
    }
}
