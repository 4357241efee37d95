/*
 * Routes question lookups to BLL.TDAL.QuestionService: a class that QuesClassService reports as a
 * choice class is read by the XML choice reader, any other class by the operation reader that
 * skips files, and light lists pass straight through.
 */
using System.Collections.Generic;
using Models;

namespace BLL
{
    public class QuestionManager
    {
        public static Models.Question GetQuestionByqClassqNo(string qClass,int qNo)
        {
            if (BLL.TDAL.QuesClassService.IsChoiceQues(qClass))
            {
                return BLL.TDAL.QuestionService.GetChoiceByQnoClassXml(qClass,qNo);
            }
            else
            {
                return BLL.TDAL.QuestionService.GetOprationInfoNoFile(qClass, qNo);
            }
        }

        public static List<Models.Question> GetQuestionLightList(string qClass)
        {
            return BLL.TDAL.QuestionService.GetQuestionLightList(qClass);
        }

    }
}
