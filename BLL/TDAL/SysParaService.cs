/*
 * Resolves system parameters in two layers: the user parameter file overrides the subject XML, and
 * writes go only to the user file, so the XML keeps the defaults.
 */
using System.Xml;
using Common;

namespace BLL.TDAL
{
    public class SysParaService
    {
        /// <summary>
        /// 先取用户参数文件中的值，没有时取科目参数 xml 中的值
        /// </summary>
        public static string GetSysValue(string clpara)
        {
            string sysValue = FileSystemOperation.GetValueFromSimDataFile(ConfigFile.getParaUserFile(), clpara);
            // An empty user value counts as unset, so a parameter cannot be overridden with an
            // empty value; the XML value is returned instead.
            if (sysValue == "") sysValue = GetSysValueFromXml(clpara);
            return sysValue;
        }

        /// <summary>
        /// 只取科目参数 xml（SysParas/SysPara）中的值
        /// </summary>
        public static string GetSysValueFromXml(string clpara)
        {
            string xpath = "SysParas/SysPara[paraName='" + clpara + "']";
            XmlNodeList nds = XMLHelper.GetXmlNodeListByXpath(ConfigFile.getParaXmlFile(), xpath);
            if (nds == null || nds.Count < 1) return "";
            return XMLHelper.GetSonStringByXpath(nds[0], "paraValue");
        }

        /// <summary>
        /// 写入用户参数文件，写入后返回 1
        /// </summary>
        public int SetSysValue(string clpara, string sysValue)
        {
            FileSystemOperation.SetValueToSimDataFile(ConfigFile.getParaUserFile(), clpara, sysValue);
            // Returns 1 whenever the write call comes back, whatever it did.
            return 1;
        }
    }
}
