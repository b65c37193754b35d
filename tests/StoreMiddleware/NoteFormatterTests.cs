using System.Text;
using JalviNo.Dinner.Store.Middleware;
using JalviNo.Dinner.Store.Middleware.Models.Printer;
using Xunit;

namespace Enterprise.Tests.StoreMiddleware
{
    /// <summary>The receipt-line layout that the cloud-print receipts of 003 are built from.</summary>
    public class NoteFormatterTests
    {
        private static int GbkWidth(string text)
        {
            return Encoding.GetEncoding("gbk").GetByteCount(text);
        }

        [Fact]
        public void A_short_line_fills_the_row_of_its_paper_counting_Chinese_as_two_columns()
        {
            // 58 mm: name 20, quantity 5, price 7 columns.
            string line58 = NoteFormatter.formatPrintOrderItem("宫保鸡丁", 2, 12.50m);
            Assert.Equal("宫保鸡丁" + new string(' ', 12) + "2    12.5   <BR>", line58);
            Assert.Equal(32, GbkWidth(line58.Replace("<BR>", "")));

            // 80 mm: name 32, quantity 8, price 8 columns.
            string line80 = NoteFormatter.formatPrintOrderItem80("Coke 可乐", 1.5m, 3);
            Assert.Equal(48, GbkWidth(line80.Replace("<BR>", "")));
            Assert.EndsWith("1.5     3       <BR>", line80);
        }

        [Fact]
        public void A_name_too_long_for_its_last_row_puts_quantity_and_price_on_a_row_of_their_own()
        {
            // Ten Chinese characters are 20 columns: more than the 19 that leave room for the quantity on 58 mm.
            string line = NoteFormatter.formatPrintOrderItem("一二三四五六七八九十", 3, 8);
            Assert.Equal("一二三四五六七八九十<BR><BR>" + new string(' ', 20) + "3    8      <BR>", line);

            // On 80 mm the same name fits beside the figures.
            Assert.DoesNotContain("<BR><BR>", NoteFormatter.formatPrintOrderItem80("一二三四五六七八九十", 3, 8));
        }

        [Fact]
        public void The_bold_kitchen_layout_counts_double_width_and_splits_long_names_after_four_characters()
        {
            // Bold doubles the width: 4 Chinese characters take 16 of the 20 name columns.
            Assert.Equal("<B>宫保鸡丁</B>    <HB>x2</HB>   <HB>12.5</HB>   <BR><BR>",
                NoteFormatter.customFormatPrintOrderItem("宫保鸡丁", 2, 12.5m));
            // Six characters take 24 columns, more than the 19 left beside the figures.
            Assert.Equal("<B>一二三四</B>    <HB>x1</HB>   <HB>6</HB>      <BR><B>五六</B><BR><BR>",
                NoteFormatter.customFormatPrintOrderItem("一二三四五六", 1, 6));
            // Without prices the quantity moves into the price column.
            Assert.Equal("<B>面</B>" + new string(' ', 28) + "<HB> </HB>      <HB>x2</HB>      <BR><BR>",
                NoteFormatter.customFormatPrintOrderItemNoPrice80("面", 2));
        }

        [Fact]
        public void Printer_error_codes_read_as_text_and_unknown_codes_as_empty()
        {
            Assert.Equal("打印机编号和用户不匹配", ExtensionsTool.GetError("1001"));
            Assert.Equal("打印机不在线\t", ExtensionsTool.GetError("1003"));
            Assert.Equal("", ExtensionsTool.GetError("0"));
        }
    }
}
