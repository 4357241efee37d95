/*
 * Converts between NPOI workbooks and comma-joined text rows, using XSSF for .xlsx and HSSF for
 * every other name. Reading turns each row of one sheet into a single string, and writing splits
 * each string on commas into the cells of a new Sheet1. Both methods swallow exceptions: a failed
 * read returns only the rows collected so far, and a failed write does not report back.
 */
using System.Collections.Generic;
using System.IO;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;

namespace Common
{
    /// <summary>
    /// Excel读写(.xls/.xlsx)
    /// </summary>
    public class ExcelUtility
    {
        private static bool IsXlsx(string file)
        {
            // Lower-cases the name first, so .XLSX counts too; every other name, .xls included,
            // opens as HSSF.
            return file.ToLower().EndsWith(".xlsx");
        }
        /// <summary>
        /// 读工作表为逗号连接的行(含表头行)；sheet为序号("1"为第一个)或表名
        /// </summary>
        public List<string> ExcelToStrList(string file, bool hasHeader, string sheet)
        {
            List<string> list = new List<string>();
            try
            {
                using (FileStream fs = File.OpenRead(file))
                {
                    IWorkbook wb = IsXlsx(file) ? (IWorkbook)new XSSFWorkbook(fs) : new HSSFWorkbook(fs);
                    // A numeric sheet value is one-based, so "1" maps to GetSheetAt(0); a sheet
                    // name made only of digits is always treated as an index.
                    ISheet st = int.TryParse(sheet, out int n) ? wb.GetSheetAt(n - 1) : wb.GetSheet(sheet);
                    // LastRowNum is inclusive, and a missing row still adds an empty string, so
                    // list positions stay equal to row indexes.
                    for (int i = 0; i <= st.LastRowNum; i++)
                    {
                        IRow row = st.GetRow(i);
                        List<string> cells = new List<string>();
                        for (int j = 0; row != null && j < row.LastCellNum; j++)
                            cells.Add(row.GetCell(j)?.ToString() ?? "");
                        list.Add(string.Join(",", cells));
                    }
                }
            }
            catch
            {
            }
            return list;
        }
        /// <summary>
        /// 逗号分隔的行写入Excel
        /// </summary>
        public void StringListToExcel(List<string> rows, string file)
        {
            IWorkbook wb = IsXlsx(file) ? (IWorkbook)new XSSFWorkbook() : new HSSFWorkbook();
            ISheet st = wb.CreateSheet("Sheet1");
            for (int i = 0; i < rows.Count; i++)
            {
                IRow row = st.CreateRow(i);
                // Rows are split on every comma with no quoting, so callers must replace commas
                // inside values first; every cell, even a number, is written as a string.
                string[] cells = rows[i].Split(',');
                for (int j = 0; j < cells.Length; j++)
                    row.CreateCell(j).SetCellValue(cells[j]);
            }
            try
            {
                // FileMode.Create overwrites any existing file.
                using (FileStream fs = new FileStream(file, FileMode.Create))
                    wb.Write(fs);
            }
            catch
            {
            }
        }
    }
}
