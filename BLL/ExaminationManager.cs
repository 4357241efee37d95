/*
 * Thin layer that passes every examination call to a new BLL.TDAL.ExamDataService and returns its
 * result unchanged. Each method builds its own service instance, so no state is kept between calls
 * and call order does not matter here.
 */
using System.Collections.Generic;
using Models;

namespace BLL
{
    public class ExaminationManager
    {
        public List<Examination> GetJiaoExamList()
        {
            return new BLL.TDAL.ExamDataService().GetJiaoExamList();
        }

        public List<Examination> GetJCurExamList()
        {
            return new BLL.TDAL.ExamDataService().GetJCurExamList();
        }

        /// <summary>
        /// modi defaults to 0 and is passed on as is; what it selects is decided inside
        /// ExamDataService.
        /// </summary>
        public int AddModiJiaoExam(Examination objExam, int modi = 0)
        {
            return new BLL.TDAL.ExamDataService().AddModiJiaoExam(objExam, modi);
        }

        public int DelJiaoExam(int eNo)
        {
            return new BLL.TDAL.ExamDataService().DelJiaoExam(eNo);
        }

        public int UpJiaoCurExam(int eNo, int add = 0)
        {
            return new BLL.TDAL.ExamDataService().UpJiaoCurExam(eNo, add);
        }

        public int DelJCurExamList()
        {
            return new BLL.TDAL.ExamDataService().DelJCurExamList();
        }

        public Examination GetExamByJiaoeNo(int eNo)
        {
            return new BLL.TDAL.ExamDataService().GetExamByJiaoeNo(eNo);
        }
    }
}
