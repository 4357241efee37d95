/*
 * Reads and writes system parameters through BLL.TDAL. Plain values go to SysParaService, and
 * GetJiaoSysValue reads from SysParaDataService. SetJiaoSysValue always writes the local value,
 * and also writes the data-side value when running as the teacher service or when
 * ConfigFile.isJiaoAppPath is true.
 */
namespace BLL
{
    public class SysParaManager
    {
        /// <summary>
        /// 获取默认机器值
        /// </summary>
        /// <param name="clpara"></param>
        /// <returns></returns>
        public static string GetSysValue(string clpara)
        {
            return BLL.TDAL.SysParaService.GetSysValue(clpara);
        }

        public static string GetJiaoSysValue(string clpara)
        {
            return BLL.TDAL.SysParaDataService.GetSysValueFromData(clpara);
        }
        
        public int SetSysValue(string clpara,string sysValue)
        {
            int i = new BLL.TDAL.SysParaService().SetSysValue(clpara, sysValue);
            return i;
        }

        public int SetJiaoSysValue(string clpara, string sysValue)
        {
            int i = new BLL.TDAL.SysParaService().SetSysValue(clpara, sysValue);
            // The two service counts are added, so success on both sides returns 2, while a caller
            // that gets 1 may have written only locally.
            if (Models.CommonData.isSerTeacher || new BLL.TDAL.ConfigFile().isJiaoAppPath())  //有联网控制的需要这个
            {
                i += new BLL.TDAL.SysParaDataService().SetSysValueFromData(clpara, sysValue);
            }
            return i;
        }
        /// <summary>
        /// 判断连接结果
        /// </summary>
        /// <param name="clpara"></param>
        /// <returns></returns>
        public string GetConSuccess(string connTmpStr)
        {
            // Passes the connection string to the data service, which judges whether the
            // connection succeeded.
            return new BLL.TDAL.SysParaDataService().GetConSuccess(connTmpStr);
        }
        
    }
}
