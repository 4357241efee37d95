// 替身：注册信息类 SysRegInfo（注册方案的注册码校验不在本代码中）。
// 读写的值真实保存在程序旁的 zxrdreg.ini（键=值）里；所有校验一律拒绝，任何码都不能通过注册。
using System.Windows.Forms;
using Common;

namespace BLL
{
    public class SysRegInfo
    {
        private static string regFile = Application.StartupPath + "\\zxrdreg.ini";

        private static string read(string key) { return FileSystemOperation.GetValueFromSimDataFile(regFile, key); }
        private static void write(string key, string value) { FileSystemOperation.SetValueToSimDataFile(regFile, key, value); }

        public string ReadStrZcm1() { return read("zcm1"); }
        public string ReadStrZcm2() { return read("zcm2"); }
        public string ReadNumZcm() { return read("numzcm"); }
        public string ReadEndDay() { return read("endday"); }
        public string ReadCheckStr() { return read("checkstr"); }
        public string GetRegDiskID() { return read("diskid"); }

        public void WriteRegCC(string zcm1, string zcm2) { write("zcm1", zcm1); write("zcm2", zcm2); }
        public void WriteRegNN(string numZcm) { write("numzcm", numZcm); }
        public void WriteCheckStr(string checkStr) { write("checkstr", checkStr); }

        // 校验：一律不通过
        public bool isRightNumberZcm(string numZcm, string blockS, string blockE, string blockC) { return false; }
        public bool isRightLetter(string letterZcm) { return false; }
        public bool isRightYN(string jqm, string letterZcm) { return false; }
        public int GetZCMType(string khh, string sqm) { return 0; }

        // 普通值，不让任何东西通过（isNoModiTime 为 false：GetPCInfo 因此总给 pcIsReg 0）
        public bool isNoModiTime() { return false; }
        public string GetKhhByZcm(string numZcm) { return ""; }
        public string GetNumZcmByKhh(string sqm, string khh) { return ""; }
        public string GetEndDayString(string khh) { return ""; }
    }
}
