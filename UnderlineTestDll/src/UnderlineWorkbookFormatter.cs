/*
 * Rewrites an Excel .xls workbook in place so that text marked with <u> and </u> tags is shown
 * underlined. YourProcedure loads the file with NPOI, walks the cells of each row of each sheet,
 * and passes each cell's text to convertStr. convertStr strips the tags and leaves the start and
 * end index of each underlined span in alist1 and alist2. YourProcedure reads those shared lists
 * right after each call, so the lists only hold data for the current cell. The workbook is then
 * written back over the same path.
 */
using System;
using System.Text;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using System.Runtime.InteropServices;
using System.IO;
using System.Collections;

namespace TestDll
{
    /// <summary>
    /// Contract exposed to COM callers; the class implements it because its ClassInterface
    /// attribute publishes no class interface of its own.
    /// </summary>
    public interface ITestClass2
    {
        void YourProcedure(string resultFile);
        void SetDelegate(Int64 ptr);
    }

    [ClassInterface(ClassInterfaceType.None)]
    public class UnderlineWorkbookFormatter : ITestClass2
    {
        /// <summary>
        /// Filled only by SetDelegate.
        /// </summary>
        ProcessDelegate delProcess = null;
        /// <summary>
        /// Start indexes of underlined spans in the tag-free text of the current cell, paired by
        /// position with alist2; convertStr clears and refills both lists.
        /// </summary>
        public ArrayList alist1 = new ArrayList();
        public ArrayList alist2 = new ArrayList();
        public void YourProcedure(string resultFile)
        {
            HSSFWorkbook hssfworkbook;
            string stemp;
            StringBuilder sb = new StringBuilder();
            bool ul = false;
            bool all_ulen = false;
            IRow row;
            ICell cell;

            //读取并设置excel表格是否存在下划线
            using (FileStream file = File.OpenRead(resultFile))
            {
                hssfworkbook = new HSSFWorkbook(file);
                for (int sheetIndex = 0; sheetIndex < hssfworkbook.NumberOfSheets; sheetIndex++)
                {
                    ISheet sheet = hssfworkbook.GetSheetAt(sheetIndex);
                    for (Int32 rowIndex = 0; rowIndex <= sheet.LastRowNum; rowIndex++)
                    {
                        row = sheet.GetRow(rowIndex);

                        if (row != null)
                        {
                            // An exception anywhere in one cell is caught below and that cell is
                            // left as it was. For example, text shorter than five characters makes
                            // the Substring check throw.
                            for (int cellIndex = 0; cellIndex <= row.LastCellNum - 1; cellIndex++)
                            {
                                ul = false;
                                all_ulen = false;

                                try
                                {
                                    cell = row.Cells[cellIndex];
                                    IFont font = cell.CellStyle.GetFont(hssfworkbook);//原格式
                                    stemp = cell.ToString();
                                    // For text ending in a space and a closing tag, a dot is
                                    // appended after the tag so the stripped text ends with an
                                    // extra character. That character later gets its own
                                    // underlined white font.
                                    if (stemp.Substring(stemp.Length - 5) == " </u>")
                                    {
                                        stemp = stemp + ".";
                                        all_ulen = true;
                                    }
                                    stemp = convertStr(stemp);

                                    if (alist1.Count > 0)//表格有下划线
                                    {
                                        IFont font1 = hssfworkbook.CreateFont();//设置下划线格式
                                        IFont font2 = hssfworkbook.CreateFont();//整个下划线格式
                                        HSSFRichTextString textSet = new HSSFRichTextString(stemp);//创建字符串

                                        font1.Underline = FontUnderlineType.Single;
                                        font1.FontName = font.FontName;
                                        font1.FontHeight = font.FontHeight;
                                        font1.Color = font.Color;

                                        font2.Underline = FontUnderlineType.Single;
                                        font2.FontName = font.FontName;
                                        font2.FontHeight = font.FontHeight;
                                        font2.Color = IndexedColors.White.Index;

                                        // The whole string first gets the cell's original font, so
                                        // text outside the spans keeps its look.
                                        textSet.ApplyFont(0, stemp.Length, font);

                                        for (int i = 0; i <= alist1.Count - 1; i++)
                                        {
                                            // ApplyFont takes the end index as exclusive. A span
                                            // stored as 2 and 4 therefore underlines characters 2
                                            // and 3.
                                            textSet.ApplyFont(Convert.ToInt16(alist1[i]), Convert.ToInt16(alist2[i]), font1);
                                            ul = true;
                                        }

                                        if (all_ulen)
                                        {
                                            textSet.ApplyFont(stemp.Length - 1, stemp.Length, font2);
                                        }

                                        // The cell is only replaced when at least one span was
                                        // applied.
                                        if (ul)
                                        {
                                            cell.SetCellValue(textSet);
                                        }
                                    }
                                }
                                catch (Exception e) { };
                            }
                        }
                    }
                }
            }

            //保存excel表格
            using (FileStream file = File.Create(resultFile))
            {
                hssfworkbook.Write(file);
            }
        }

        private string convertStr(string str)
        {
            string s = str;
            string rstr = "";//筛选出的字符
            alist1.Clear();
            alist2.Clear();
            // Each pass looks for a tag pair at or after i, then moves i forward by one. The bound
            // is rechecked against s, which shrinks as tags are removed. For "ab<u>cd</u>e",
            // position1 is 2. Removing "<u>" moves the closing tag to 4, and removing it leaves
            // "abcde", so 2 and 4 are recorded.
            for (int i = 0; i <= s.Length - 1; )
            {
                int position1 = s.IndexOf("<u>", i);
                int position2 = s.IndexOf("</u>", i);
                if (position1 > -1 && position2 > -1)
                {
                    rstr = rstr + s.Substring(i, position1 - i);
                    s = s.Substring(0, position1) + s.Substring(position1 + 3, s.Length - position1 - 3);//删除<u>
                    // The closing tag is searched again because removing "<u>" shifted it left by
                    // three characters.
                    position2 = s.IndexOf("</u>", i);
                    if (position2 > -1)
                    {
                        rstr = rstr + s.Substring(i, position1 - i);
                        s = s.Substring(0, position2) + s.Substring(position2 + 4, s.Length - position2 - 4);//删除</u>
                    }
                    alist1.Add(position1);
                    alist2.Add(position2);
                }
                i++;
            }
            return s;
        }

        /// <summary>
        /// Takes a native function pointer passed as a 64-bit integer and wraps it as a
        /// ProcessDelegate.
        /// </summary>
        public void SetDelegate(Int64 ptr)
        {
            IntPtr ip = new IntPtr(ptr);
            delProcess = (ProcessDelegate)Marshal.GetDelegateForFunctionPointer(ip, typeof(ProcessDelegate));
        }
    }
}

public delegate void ProcessDelegate(Int64 ptr, Int64 len);
