/*
 * Wraps BLL.TDAL.SignQuesService for marked questions. getAllSignQuess loads the shared class list
 * first when it is null and then reads all marks. SaveSignByClass turns a paper's uSign flag into
 * an add or a delete, keyed by class and by the question number as a string.
 */
using System.Collections.Generic;

namespace BLL
{
    public class SignQuesManager
    {
        public static List<Models.SignQuesSim> getAllSignQuess()
        {
            // Only null triggers the load; an empty list is left as it is.
            if (Models.CommonData.AllQClassList == null)
                Models.CommonData.AllQClassList = new BLL.QuesClassManager().GetQClassList();
            return BLL.TDAL.SignQuesService.getAllSignQuess();
        }

        public static void SaveSignByClass(Models.CurPaper objCurPaper)
        {
            SaveSignByClass(objCurPaper.qClass, objCurPaper.qNo.ToString(), objCurPaper.uSign);
        }
        public static  void  SaveSignByClass(string qclass,string qNo,bool uSign)
        {
            // true adds the mark and false deletes it, so saving the same flag twice repeats the
            // same service call.
            if (uSign)
                AddSignByClass(qclass, qNo);
            else
                DelSignByClass(qclass, qNo);
        }

        
        public static void AddSignByClass(string qclass,string qNo)
        {
            BLL.TDAL.SignQuesService.AddSignByClass(qclass, qNo);
        }
        /// <summary>
        /// 删除的时候进行操作
        /// </summary>
        /// <param name="qClass"></param>
        /// <param name="qNo"></param>
        /// <returns></returns>
        public static void DelSignByClass(string qClass, string qNo)
        {
            BLL.TDAL.SignQuesService.DelSignByClass(qClass,qNo);
        }

        

    }
}
