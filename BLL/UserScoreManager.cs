/*
 * Reads a user score by eNo and saves one through BLL.TDAL.UserScoreService, returning the
 * service's count.
 */
namespace BLL
{
    public class UserScoreManager
    {
        public static Models.UserScore GetUserScoreByeNo(int eNo)
        {
            return BLL.TDAL.UserScoreService.GetUserScoreByeNo(eNo);
        }

        public int SaveUserScore(Models.UserScore curUScore)
        {
            return new BLL.TDAL.UserScoreService().SaveUserScore(curUScore);
        }
        

    }
}
