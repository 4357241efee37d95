/*
 * Plain data row with no logic; only tNo is numeric, so score and question-number text is kept as
 * given.
 */
namespace BridaLin
{
    /// <summary>
    /// 正在组卷的试卷中的一题（dGridPaperStructure 按属性名绑定）
    /// </summary>
    public class prePaper
    {
        public int tNo { get; set; }
        public string tClass { get; set; }
        public string tCName { get; set; }
        public string tQNo { get; set; }
        public string qDescription { get; set; }
        public string tScore { get; set; }
    }
}
