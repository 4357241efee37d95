/*
 * Loads the current subject's settings straight from the subject parameter XML into CommonData,
 * skipping the user parameter file that SysParaService.GetSysValue would check first.
 */
using Models;
using BLL.TDAL;

namespace BLL
{
    public class SysSubjectManager
    {
        /// <summary>
        /// 从科目参数 xml 读当前科目（不读用户参数文件），并设置界面 face
        /// </summary>
        public void getFengMian()
        {
            // A new SysSubject replaces the old object, so fields not set here go back to their
            // defaults; a missing parameter becomes "" because GetSysValueFromXml returns "" when
            // nothing matches.
            CommonData.curSubject = new SysSubject
            {
                km = SysParaService.GetSysValueFromXml("km"),
                area = SysParaService.GetSysValueFromXml("area"),
                jbdn = SysParaService.GetSysValueFromXml("jbdn"),
                reg1 = SysParaService.GetSysValueFromXml("reg1"),
                reg2 = SysParaService.GetSysValueFromXml("reg2"),
                reg6 = SysParaService.GetSysValueFromXml("reg6"),
                reg13 = SysParaService.GetSysValueFromXml("reg13"),
                verOff = SysParaService.GetSysValueFromXml("verOff"),
                verQues = SysParaService.GetSysValueFromXml("verQues")
            };
            CommonData.face = SysParaService.GetSysValueFromXml("face");
        }
    }
}
