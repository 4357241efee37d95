/*
 * Builds the unit and exercise lists shown to the user by reading unit definitions from an XML
 * file into UnitInfo objects and expanding each unit into one UnitDetail per exercise. The static
 * detail methods read only the cached CommonData.AllUnitList, so it must be filled before they are
 * called. Each detail row gets a numeric id, which UserScoreService uses to load that exercise's
 * saved score.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using Models;
using Common;
using MySql.Data.MySqlClient;

namespace BLL.TDAL
{
    public class UnitInfoService
    {
        /// <summary>
        /// 获取用户在xml中设置的单元信息，以列表形式返回
        /// </summary>
        public List<Models.UnitInfo> GetUnitList()
        {
            // When the cached list is set it is returned as is, so later changes to the XML file
            // are not picked up.
            if (CommonData.AllUnitList != null)
            {
                return CommonData.AllUnitList;
            }
            List<Models.UnitInfo> Uis = new List<Models.UnitInfo>();
            string UnitXmlFile = new ConfigFile().getUnitInfoXmlFile();
            string xpath = "UnitInfos/UnitInfo";
            try
            {
                XmlNodeList UnilistNodes = XMLHelper.GetXmlNodeListByXpath(UnitXmlFile, xpath);
                foreach (XmlNode node in UnilistNodes)
                {
                    // When the XML uQNoList value is short, it is replaced by every question from
                    // 1 to uQuesCount (see QNoListOrAll).
                    Uis.Add(new Models.UnitInfo
                    {
                        uNo = StringOper.ObjectToInt(XMLHelper.GetSonStringByXpath(node, "uNo")),
                        uClass = XMLHelper.GetSonStringByXpath(node, "uClass"),
                        uName = XMLHelper.GetSonStringByXpath(node, "uName"),
                        uQuesCount = StringOper.ObjectToInt(XMLHelper.GetSonStringByXpath(node, "uQuesCount")),
                        uListStyle = XMLHelper.GetSonStringByXpath(node, "uListStyle"),
                        uQNoList = StringOper.StrToList(QNoListOrAll(XMLHelper.GetSonStringByXpath(node, "uQNoList"), StringOper.ObjectToInt(XMLHelper.GetSonStringByXpath(node, "uQuesCount"))), 0, ','),
                        uDnameList = StringOper.StrToList(XMLHelper.GetSonStringByXpath(node, "uDnameList"), 0, ',')
                    });
                }
            }
            catch
            {
            }
            // Any exception while reading or parsing ends the loop silently, so units added before
            // the failure are still returned, and an early failure gives an empty list.
            return Uis;
        }

        public static List<UnitDetail> GetUnitDetailByNo(int uNo)
        {
            // uNo here is the zero-based position in CommonData.AllUnitList, not the uNo field
            // read from XML, and an out-of-range position gives null.
            if (uNo < 0)
                return null;
            else if (uNo >= CommonData.AllUnitList.Count)
                return null;
            Models.UnitInfo ui = CommonData.AllUnitList[uNo];
            List<UnitDetail> Uds = new List<UnitDetail>();
            for (int i = 0; i < ui.uQuesCount; i++)
            {
                UnitDetail ud = new UnitDetail();
                // The id combines unit and exercise: unit position 2 and exercise index 4 give 4 +
                // 3*1000 = 3004, which is also the key of the saved score file.
                ud.uDNo = i + (uNo + 1) * 1000;
                ud.uClass = ui.uClass;
                ud.uName = GetUNameByUnits(ui, i);
                UserScore us = UserScoreService.GetUserScoreByeNo(ud.uDNo);
                ud.eLastTime = us.eLastTime;
                ud.eGoodScore = us.eGoodScore;
                ud.eLastScore = us.eLastScore;
                ud.eDoTimes = us.eDoTimes;
                // With style "A", each uQNoList entry is used as is; any other style treats the
                // entry as a range such as "3-6" and expands it to "3,4,5,6". An entry must exist
                // for every index below uQuesCount.
                if (ui.uListStyle == "A")
                {
                    ud.uQNoList = ui.uQNoList[i];
                }
                else
                {
                    ud.uQNoList = M2NToString(ui.uQNoList[i]);
                }
                Uds.Add(ud);
            }
            return Uds;
        }

        public static List<UnitDetail> GetUnitDetailByClass(string qClass)
        {
            if (CommonData.AllUnitList == null)
            {
                return null;
            }
            int unitCount = CommonData.AllUnitList.Count;
            for (int i = 0; i < unitCount; i++)
            {
                if (CommonData.AllUnitList[i].uClass == qClass)
                    return GetUnitDetailByNo(i);
            }
            return null;
        }
        /// <summary>
        /// Builds "n. name": for qNo 1 with the uDnameList entry "Loops" it gives "2. Loops"; a
        /// missing, blank or one-character entry falls back to uName plus the number, e.g. "2.
        /// Unit2".
        /// </summary>
        private static string GetUNameByUnits(UnitInfo Units, int qNo)
        {
            string dname = Units.uName + (qNo + 1);
            if (Units.uDnameList.Count > qNo)
            {
                if (Units.uDnameList[qNo].Trim().Length > 1)
                {
                    dname = Units.uDnameList[qNo];
                }
            }
            dname = (qNo + 1) + ". " + dname.Trim();
            return dname;
        }
        /// <summary>
        /// Expands "m-n" into a comma list from m through n inclusive, then drops the last comma;
        /// the input needs a hyphen and m &lt;= n for the substring lengths to be valid.
        /// </summary>
        private static string M2NToString(string mton)
        {
            int k = mton.IndexOf("-");
            int m = StringOper.ObjectToInt(mton.Substring(0, k));
            int n = StringOper.ObjectToInt(mton.Substring(k + 1));
            StringBuilder strlist = new StringBuilder();
            for (int i = m; i <= n; i++)
            {
                strlist.Append(i);
                strlist.Append(",");
            }
            string reStr = strlist.ToString();
            reStr = reStr.Substring(0, reStr.Length - 1);
            return reStr;
        }
        private static string QNoListOrAll(string qNoList, int k)
        {
            string reStr = qNoList;
            // Values shorter than 8 characters count as unset and become 1..k, so k = 3 gives
            // "1,2,3," with its trailing comma and k = 0 gives an empty string.
            if (qNoList == null || qNoList.Length < 8)
            {
                StringBuilder strlist = new StringBuilder();
                for (int i = 1; i <= k; i++)
                {
                    strlist.Append(i);
                    strlist.Append(",");
                }
                reStr = strlist.ToString();
            }
            return reStr;
        }
    }
}
