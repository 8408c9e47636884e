/*
 * Tests that UnderlineWorkbookFormatter rewrites an .xls file in place. The "<u>…</u>" spans
 * become underlined rich text with the tags removed. A rewrite that comes out shorter must leave
 * none of the old bytes behind.
 */
using System;
using System.IO;
using System.Linq;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using Xunit;

namespace Tests
{
    public class UnderlineTests
    {
        [Fact]
        public void MarkedSpansBecomeUnderlinedText()
        {
            string xls = Path.Combine(TempFolder.Create(), "list.xls");
            HSSFWorkbook book = new HSSFWorkbook();
            IRow row = book.CreateSheet("s").CreateRow(0);
            row.CreateCell(0).SetCellValue("ab<u>cd</u>e");
            row.CreateCell(1).SetCellValue("x<u>yz </u>");
            row.CreateCell(2).SetCellValue("plain");
            // Ten spans in one cell check that every span is converted, up to the last character.
            row.CreateCell(3).SetCellValue(string.Concat(Enumerable.Repeat("<u>a</u>", 10)));
            using (FileStream file = File.Create(xls)) book.Write(file);

            TestDll.ITestClass2 com = new TestDll.UnderlineWorkbookFormatter();
            com.YourProcedure(xls);

            // The workbook is reopened from disk, so only what the formatter saved is checked.
            using (FileStream file = File.OpenRead(xls)) book = new HSSFWorkbook(file);
            row = book.GetSheetAt(0).GetRow(0);
            HSSFRichTextString marked = (HSSFRichTextString)row.GetCell(0).RichStringCellValue;
            Assert.Equal("abcde", marked.String);
            for (int i = 0; i < 5; i++)
            {
                bool underlined = book.GetFontAt(marked.GetFontAtIndex(i)).Underline == FontUnderlineType.Single;
                // Once the tags are removed, only indices 2 and 3, the former "cd", are
                // underlined.
                Assert.Equal(i == 2 || i == 3, underlined);
            }

            HSSFRichTextString closing = (HSSFRichTextString)row.GetCell(1).RichStringCellValue;
            // A span that runs to the end of the text gets a "." appended. The first character
            // must stay plain, and the appended character's font must have colour index 9.
            Assert.Equal("xyz .", closing.String);
            Assert.Equal(FontUnderlineType.None, book.GetFontAt(closing.GetFontAtIndex(0)).Underline);
            Assert.Equal(FontUnderlineType.Single, book.GetFontAt(closing.GetFontAtIndex(2)).Underline);
            Assert.Equal(9, book.GetFontAt(closing.GetFontAtIndex(4)).Color);

            HSSFRichTextString plain = (HSSFRichTextString)row.GetCell(2).RichStringCellValue;
            Assert.Equal("plain", plain.String);
            // Text with no marks must get no formatting runs at all.
            Assert.Equal(0, plain.NumFormattingRuns);

            HSSFRichTextString many = (HSSFRichTextString)row.GetCell(3).RichStringCellValue;
            Assert.Equal("aaaaaaaaaa", many.String);
            Assert.Equal(FontUnderlineType.Single, book.GetFontAt(many.GetFontAtIndex(9)).Underline);
        }

        [Fact]
        public void WorkbookThatShrinksIsSavedWithoutTheOldTail()
        {
            // calc.xls holds "ab<u>cd</u>e", saved by LibreOffice Calc; NPOI writes it 512 bytes shorter.
            string xls = Path.Combine(TempFolder.Create(), "calc.xls");
            // calc.xls must sit in the test output folder; working on a copy leaves the fixture
            // unchanged.
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "calc.xls"), xls);
            long before = new FileInfo(xls).Length;
            new TestDll.UnderlineWorkbookFormatter().YourProcedure(xls);
            // A smaller length shows the file was truncated, not overwritten in place with the old
            // tail left behind.
            Assert.True(new FileInfo(xls).Length < before);
            using (FileStream file = File.OpenRead(xls))
                Assert.Equal("abcde", new HSSFWorkbook(file).GetSheetAt(0).GetRow(0).GetCell(0).StringCellValue);
        }
    }
}
