/*
 * Reads questions of one type from XML. Choice questions share one file per type, while each
 * operation question has its own file per number. SetQuestionByNode fills the fields both kinds
 * share, and GetChoiceByNode adds the choice texts on top. GetQuestionLightList uses IsChoiceQues
 * to pick a path; for operation types it walks numbers 1 to qNumber.
 */
using System.Collections.Generic;
using System.Xml;
using Common;
using Models;

namespace BLL.TDAL
{
    public class QuestionService
    {
        /// <summary>
        /// 从题型的选择题 xml 中取一题，没有时给出只带题型和题号的空题
        /// </summary>
        public static QChoice GetChoiceByQnoClassXml(string qClass, int qNo)
        {
            // qNo goes into the XPath as text and is compared as a string, so 3 matches
            // <qNo>3</qNo> but not <qNo>03</qNo>.
            string xpath = "QChoices/QChoice[qNo='" + qNo + "']";
            XmlNodeList nds = XMLHelper.GetXmlNodeListByXpath(ConfigFile.getChoiceXmlFile(qClass), xpath);
            // Callers always get an object back; a missing question becomes a QChoice with only
            // qClass and qNo set, so a null check cannot spot it.
            if (nds == null || nds.Count < 1) return new QChoice { qClass = qClass, qNo = qNo };
            return GetChoiceByNode(nds[0], qClass);
        }

        /// <summary>
        /// 读操作题的说明（不取题目文件），题型或题目不存在时返回 null
        /// </summary>
        public static QOperation GetOprationInfoNoFile(string qClass, int qNo)
        {
            // An unknown type returns null before any file path is built.
            if (QuesClassService.GetQuesClassInfoByClass(qClass) == null) return null;
            XmlNodeList nds = XMLHelper.GetXmlNodeListByXpath(ConfigFile.getOperaXmlFile(qClass, qNo), "QOperations/QOperation");
            if (nds == null || nds.Count < 1) return null;
            XmlNode nd = nds[0];
            QOperation qOpr = new QOperation { oMainFileName = XMLHelper.GetSonStringByXpath(nd, "oMainFileName") };
            SetQuestionByNode(qOpr, nd, qClass);
            // Set after SetQuestionByNode, so the requested number replaces the value read from
            // the file's qNo element.
            qOpr.qNo = qNo;
            return qOpr;
        }

        /// <summary>
        /// 题型的题目列表（题号和描述），供老师选题
        /// </summary>
        public static List<Question> GetQuestionLightList(string qClass)
        {
            List<Question> qList = new List<Question>();
            if (QuesClassService.IsChoiceQues(qClass))
            {
                XmlNodeList nds = XMLHelper.GetXmlNodeListByXpath(ConfigFile.getChoiceXmlFile(qClass), "QChoices/QChoice");
                foreach (XmlNode nd in nds)
                {
                    qList.Add(GetChoiceByNode(nd, qClass));
                }
            }
            else
            {
                QuesClass myClass = QuesClassService.GetQuesClassInfoByClass(qClass);
                // A type with no class info gives zero, so the loop never runs and an empty list
                // is returned.
                int qNumber = myClass == null ? 0 : myClass.qNumber;
                for (int i = 1; i <= qNumber; i++)
                {
                    QOperation qOpr = GetOprationInfoNoFile(qClass, i);
                    // Numbers whose file has no QOperation node are skipped, so positions can
                    // differ from numbers; e.g. with qNumber 4 and number 2 missing, the list
                    // holds 1, 3, 4.
                    if (qOpr != null) qList.Add(qOpr);
                }
            }
            return qList;
        }

        private static QChoice GetChoiceByNode(XmlNode nd, string qClass)
        {
            QChoice qChoice = new QChoice
            {
                choiceA = XMLHelper.GetSonStringByXpath(nd, "choiceA"),
                choiceB = XMLHelper.GetSonStringByXpath(nd, "choiceB"),
                choiceC = XMLHelper.GetSonStringByXpath(nd, "choiceC"),
                choiceD = XMLHelper.GetSonStringByXpath(nd, "choiceD")
            };
            SetQuestionByNode(qChoice, nd, qClass);
            return qChoice;
        }

        private static void SetQuestionByNode(Question ques, XmlNode nd, string qClass)
        {
            ques.qId = XMLHelper.GetSonStringByXpath(nd, "qId");
            ques.qNo = StringOper.ObjectToInt(XMLHelper.GetSonStringByXpath(nd, "qNo"));
            // Taken from the caller, not from the node, so the type passed in always wins.
            ques.qClass = qClass;
            ques.qTitle = XMLHelper.GetSonStringByXpath(nd, "qTitle");
            ques.qCaption = XMLHelper.GetSonStringByXpath(nd, "qCaption");
            ques.qStAnswer = XMLHelper.GetSonStringByXpath(nd, "qStAnswer");
            ques.qAnalysis = XMLHelper.GetSonStringByXpath(nd, "qAnalysis");
            ques.qInit = XMLHelper.GetSonStringByXpath(nd, "qInit");
            ques.qFileList = XMLHelper.GetSonStringByXpath(nd, "qFileList");
            ques.qBack1 = XMLHelper.GetSonStringByXpath(nd, "qBack1");
            ques.qDescription = XMLHelper.GetSonStringByXpath(nd, "qDescription");
        }
    }
}
