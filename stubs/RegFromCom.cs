// 替身：远程验证类 BLL.Reg.RegFromCom（注册方案的远程核验不在本代码中）。一律不通过。
namespace BLL.Reg
{
    public class RegFromCom
    {
        public int reCheckout(string checkStr, string other) { return 0; }
    }
}
