/*
 * Loads XML files and reads nodes by XPath. Empty results are returned instead of exceptions, so
 * callers can use Count and InnerText directly.
 */
using System.Xml;

namespace Common
{
    /// <summary>
    /// XML读取
    /// </summary>
    public class XMLHelper
    {
        /// <summary>
        /// 按XPath取节点列表，文件不存在或出错时返回空列表
        /// </summary>
        public static XmlNodeList GetXmlNodeListByXpath(string file, string xpath)
        {
            XmlDocument doc = new XmlDocument();
            try
            {
                doc.Load(file);
                return doc.SelectNodes(xpath);
            }
            catch
            {
                // An empty document has no element for "*" to match, which yields an empty node
                // list rather than null.
                return new XmlDocument().SelectNodes("*");
            }
        }
        /// <summary>
        /// 子节点文本，不存在返回""
        /// </summary>
        public static string GetSonStringByXpath(XmlNode node, string childXpath)
        {
            XmlNode son = node?.SelectSingleNode(childXpath);
            return son == null ? "" : son.InnerText;
        }
        public static string GetXmlNodeTextByXPath(string file, string xpath)
        {
            XmlNodeList list = GetXmlNodeListByXpath(file, xpath);
            // The file is reloaded on every call, and only the first match's text is used.
            return list.Count > 0 ? list[0].InnerText : "";
        }
    }
}
