/*
 * Looks up a control's display text by its name in the control-face XML.
 */
using System.Xml;
using Common;
using Models;

namespace BLL.TDAL
{
    public class SysCtrlFaceService
    {
        /// <summary>
        /// 从界面控件 xml 中按名称取控件文字，没有时返回 null
        /// </summary>
        public static SysCtrlFace GetCtrlFaceByName(string ctrlName)
        {
            string xpath = "SysCtrlFaces/SysCtrlFace[ctrlName='" + ctrlName + "']";
            XmlNodeList nds = XMLHelper.GetXmlNodeListByXpath(ConfigFile.getCtrlFaceXmlFile(), xpath);
            // Only the first matching node is used; no match returns null, so callers must check
            // before reading ctrlText.
            if (nds == null || nds.Count < 1) return null;
            return new SysCtrlFace
            {
                ctrlName = ctrlName,
                ctrlText = XMLHelper.GetSonStringByXpath(nds[0], "ctrlText")
            };
        }
    }
}
