/*
 * Looks up a control's face settings by control name through BLL.TDAL.SysCtrlFaceService.
 */
using Models;

namespace BLL
{
    public class SysCtrlFaceManager
    {
        public static SysCtrlFace GetCtrlFaceByName(string ctrlName)
        {
            return BLL.TDAL.SysCtrlFaceService.GetCtrlFaceByName(ctrlName);
        }
    }
}
