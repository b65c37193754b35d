/*
 * Builds fixed-width receipt lines for one order item as text with <B>, <HB> and <BR> tags. Rows
 * are 32 columns wide, or 48 in the methods suffixed 80. Each method measures the name, quantity
 * and price by their GBK byte counts, so a Chinese character counts as two columns and an ASCII
 * character as one, and pads each column with repeat; the tags add nothing to any width. The
 * custom methods bold the name, count its bytes twice, and split it after four characters when it
 * is too wide. The plain methods instead move the numbers of a too-wide name onto a new row.
 * Prices are formatted by roundByTwo.
 */
using System.Linq;
using System.Text;

namespace JalviNo.Dinner.Store.Middleware.Models.Printer
{
    public class NoteFormatter
    {
        /// <summary>
        /// Narrow-row column widths: name 20 + quantity 5 + price 7 = 32, the full row width.
        /// </summary>
        private static readonly int ROW_MAX_CHAR_LEN = 32;
        private static readonly int MAX_NAME_CHAR_LEN = 20;
        /// <summary>
        /// A name whose computed width d is at most 19 shares the row with the numbers, leaving at
        /// least one space before the quantity; a larger d moves part of the item to another row.
        /// </summary>
        private static readonly int LAST_ROW_MAX_NAME_CHAR_LEN = 19;
        private static readonly int MAX_QUANTITY_CHAR_LEN = 5;
        private static readonly int MAX_PRICE_CHAR_LEN = 7;

        /// <summary>
        /// Twenty spaces that fill the name column on the numbers row after a long name. Static
        /// initializers run in textual order, so MAX_NAME_CHAR_LEN must stay declared above this
        /// field; otherwise it would still be 0 here and the field would be empty.
        /// </summary>
        private static string orderNameEmpty = repeat(" ", MAX_NAME_CHAR_LEN);


        //80mm纸打印规格
        private static readonly int ROW_MAX_CHAR_LEN_80 = 48;
        /// <summary>
        /// Wide-row widths: name 32 + quantity 8 + price 8 = 48, with 31 as the largest name width
        /// kept on the numbers row.
        /// </summary>
        private static readonly int MAX_NAME_CHAR_LEN_80 = 32;
        private static readonly int LAST_ROW_MAX_NAME_CHAR_LEN_80 = 31;
        private static readonly int MAX_QUANTITY_CHAR_LEN_80 = 8;
        private static readonly int MAX_PRICE_CHAR_LEN_80 = 8;

        /**
         * 格式化打印（80mm）：菜名加粗，数量、价格加高
         * @param foodName
         * @param quantity
         * @param price
         * @return
         */
        public static string customFormatPrintOrderItem80(string foodName, decimal quantity, decimal price)
        {
            StringBuilder f = new StringBuilder();

            byte[] foodNameBytes = Encoding.GetEncoding("gbk").GetBytes(foodName);
            // 字符
            string quantityStr = "x" + quantity.ToString("0.##");
            // The custom methods prefix the quantity with "x", and "0.##" drops trailing zeros: 2
            // gives "x2", 1.5 gives "x1.5".
            byte[] quanlityBytes = Encoding.GetEncoding("gbk").GetBytes(quantityStr);
            // 价格
            string priceStr = roundByTwo(price);
            byte[] priceBytes = Encoding.GetEncoding("gbk").GetBytes(priceStr);
            // 菜名
            int d = foodNameBytes.Length / 1 * 2 % ROW_MAX_CHAR_LEN_80;
            if (d <= LAST_ROW_MAX_NAME_CHAR_LEN_80)
            {
                f.Append("<B>" + foodName + "</B>");
                f.Append(repeat(" ", MAX_NAME_CHAR_LEN_80 - d));
                // Each numeric column is padded by its own byte length. repeat turns a negative
                // count into zero, so a value wider than its column lengthens the row instead of
                // failing.
                f.Append("<HB>" + quantityStr + "</HB>").Append(repeat(" ", MAX_QUANTITY_CHAR_LEN_80 - quanlityBytes.Length));
                f.Append("<HB>" + priceStr + "</HB>").Append(repeat(" ", MAX_PRICE_CHAR_LEN_80 - priceBytes.Length));
            }
            else
            {
                // The first four characters stay on the numbers row with a fixed four-space pad,
                // and the rest of the name goes bold on the next row. Here d > 31 needs at least
                // 16 bytes, and GBK uses at most two bytes per character, so the name has at least
                // eight characters and Substring(0, 4) cannot run past its end.
                f.Append("<B>" + foodName.Substring(0, 4) + "</B>");
                f.Append(repeat(" ", 4));
                f.Append("<HB>" + quantityStr + "</HB>").Append(repeat(" ", MAX_QUANTITY_CHAR_LEN_80 - quanlityBytes.Length));
                f.Append("<HB>" + priceStr + "</HB>").Append(repeat(" ", MAX_PRICE_CHAR_LEN_80 - priceBytes.Length));
                f.Append("<BR>");
                f.Append("<B>" + foodName.Substring(4) + "</B>");
            }
            // Two closing <BR> tags end every custom item, leaving an empty row after it.
            f.Append("<BR>");
            f.Append("<BR>");
            return f.ToString();
        }


        /**
         * 格式化打印：菜名加粗，数量、价格加高
         * @param foodName
         * @param quantity
         * @param price
         * @return
         */
        public static string customFormatPrintOrderItem(string foodName, decimal quantity, decimal price)
        {
            StringBuilder f = new StringBuilder();

            byte[] foodNameBytes = Encoding.GetEncoding("gbk").GetBytes(foodName);
            // 字符
            string quantityStr = "x" + quantity.ToString("0.##");
            byte[] quanlityBytes = Encoding.GetEncoding("gbk").GetBytes(quantityStr);
            // 价格
            string priceStr = roundByTwo(price);
            byte[] priceBytes = Encoding.GetEncoding("gbk").GetBytes(priceStr);
            // 菜名
            int d = foodNameBytes.Length / 1 * 2 % ROW_MAX_CHAR_LEN;
            if (d <= LAST_ROW_MAX_NAME_CHAR_LEN)
            {
                f.Append("<B>" + foodName + "</B>");
                f.Append(repeat(" ", MAX_NAME_CHAR_LEN - d));
                f.Append("<HB>" + quantityStr + "</HB>").Append(repeat(" ", MAX_QUANTITY_CHAR_LEN - quanlityBytes.Length));
                f.Append("<HB>" + priceStr + "</HB>").Append(repeat(" ", MAX_PRICE_CHAR_LEN - priceBytes.Length));
            }
            else
            {
                f.Append("<B>" + foodName.Substring(0, 4) + "</B>");
                f.Append(repeat(" ", 4));
                f.Append("<HB>" + quantityStr + "</HB>").Append(repeat(" ", MAX_QUANTITY_CHAR_LEN - quanlityBytes.Length));
                f.Append("<HB>" + priceStr + "</HB>").Append(repeat(" ", MAX_PRICE_CHAR_LEN - priceBytes.Length));
                f.Append("<BR>");
                f.Append("<B>" + foodName.Substring(4) + "</B>");
            }
            f.Append("<BR>");
            f.Append("<BR>");
            return f.ToString();
        }

        /**
         * 格式化打印（80mm，不打印价格）
         * @param foodName
         * @param quantity
         * @return
         */
        public static string customFormatPrintOrderItemNoPrice80(string foodName, decimal quantity)
        {
            StringBuilder f = new StringBuilder();
            byte[] foodNameBytes = Encoding.GetEncoding("gbk").GetBytes(foodName);
            // 字符
            string quantityStr = "x" + quantity.ToString("0.##");
            byte[] quanlityBytes = Encoding.GetEncoding("gbk").GetBytes(quantityStr);
            // 菜名
            int d = ((foodNameBytes.Length) * 2) % ROW_MAX_CHAR_LEN_80;
            if (d <= LAST_ROW_MAX_NAME_CHAR_LEN_80)
            {
                f.Append("<B>" + foodName + "</B>");
                f.Append(repeat(" ", MAX_NAME_CHAR_LEN_80 - d));
                // An "<HB> </HB>" placeholder fills the quantity column and the quantity goes in
                // the price column. Both pads come from the quantity's byte length, e.g. "x3" is 2
                // bytes, giving 6 and 6 spaces.
                f.Append("<HB> </HB>").Append(repeat(" ", MAX_QUANTITY_CHAR_LEN_80 - quanlityBytes.Length));
                f.Append("<HB>" + quantityStr + "</HB>").Append(repeat(" ", MAX_PRICE_CHAR_LEN_80 - quanlityBytes.Length));
            }
            else
            {
                f.Append("<B>" + foodName.Substring(0, 4) + "</B>");
                f.Append(repeat(" ", 4));
                f.Append("<HB> </HB>").Append(repeat(" ", MAX_QUANTITY_CHAR_LEN_80 - quanlityBytes.Length));
                f.Append("<HB>" + quantityStr + "</HB>").Append(repeat(" ", MAX_PRICE_CHAR_LEN_80 - quanlityBytes.Length));
                f.Append("<BR>");
                f.Append("<B>" + foodName.Substring(4) + "</B>");
            }
            f.Append("<BR>");
            f.Append("<BR>");
            return f.ToString();
        }


        /**
         * 格式化打印（不打印价格）
         * @param foodName
         * @param quantity
         * @return
         */
        public static string customFormatPrintOrderItemNoPrice(string foodName, decimal quantity)
        {
            StringBuilder f = new StringBuilder();
            byte[] foodNameBytes = Encoding.GetEncoding("gbk").GetBytes(foodName);
            // 字符
            string quantityStr = "x" + quantity.ToString("0.##");
            byte[] quanlityBytes = Encoding.GetEncoding("gbk").GetBytes(quantityStr);
            // 菜名
            int d = ((foodNameBytes.Length) * 2) % ROW_MAX_CHAR_LEN;
            if (d <= LAST_ROW_MAX_NAME_CHAR_LEN)
            {
                f.Append("<B>" + foodName + "</B>");
                f.Append(repeat(" ", MAX_NAME_CHAR_LEN - d));
                // With the narrow widths, "x3" gets 5 - 2 = 3 spaces after the placeholder and 7 -
                // 2 = 5 after itself.
                f.Append("<HB> </HB>").Append(repeat(" ", MAX_QUANTITY_CHAR_LEN - quanlityBytes.Length));
                f.Append("<HB>" + quantityStr + "</HB>").Append(repeat(" ", MAX_PRICE_CHAR_LEN - quanlityBytes.Length));
            }
            else
            {
                f.Append("<B>" + foodName.Substring(0, 4) + "</B>");
                f.Append(repeat(" ", 4));
                f.Append("<HB> </HB>").Append(repeat(" ", MAX_QUANTITY_CHAR_LEN - quanlityBytes.Length));
                f.Append("<HB>" + quantityStr + "</HB>").Append(repeat(" ", MAX_PRICE_CHAR_LEN - quanlityBytes.Length));
                f.Append("<BR>");
                f.Append("<B>" + foodName.Substring(4) + "</B>");
            }
            f.Append("<BR>");
            f.Append("<BR>");
            return f.ToString();
        }


        /**
         * 格式化打印
         * @param foodName
         * @param quantity
         * @param price
         * @return
         */
        public static string formatPrintOrderItem80(string foodName, decimal quantity, decimal price)
        {
            StringBuilder f = new StringBuilder();

            byte[] foodNameBytes = Encoding.GetEncoding("gbk").GetBytes(foodName);
            // 字符
            string quantityStr = "" + quantity.ToString("0.##");
            byte[] quanlityBytes = Encoding.GetEncoding("gbk").GetBytes(quantityStr);
            // 价格
            string priceStr = roundByTwo(price);
            byte[] priceBytes = Encoding.GetEncoding("gbk").GetBytes(priceStr);
            // 菜名
            f.Append(foodName);
            // Unlike the custom methods, d is the plain byte count modulo 48, and the untagged
            // name has already been appended for both branches.
            int d = (foodNameBytes.Length / 1) % ROW_MAX_CHAR_LEN_80;
            if (d <= LAST_ROW_MAX_NAME_CHAR_LEN_80)
            {
                f.Append(repeat(" ", MAX_NAME_CHAR_LEN_80 - d));
                f.Append(quantityStr).Append(repeat(" ", MAX_QUANTITY_CHAR_LEN_80 - quanlityBytes.Length));
                f.Append(priceStr).Append(repeat(" ", MAX_PRICE_CHAR_LEN_80 - priceBytes.Length));
            }
            else
            {
                // A long name keeps its own row. Two <BR> tags come before the numbers row, which
                // starts with orderNameEmpty's 20 spaces.
                f.Append("<BR>");
                f.Append("<BR>");
                f.Append(orderNameEmpty);
                f.Append(quantityStr).Append(repeat(" ", MAX_QUANTITY_CHAR_LEN_80 - quanlityBytes.Length));
                f.Append(priceStr).Append(repeat(" ", MAX_PRICE_CHAR_LEN_80 - priceBytes.Length));
            }
            f.Append("<BR>");
            return f.ToString();
        }

        /**
        * 格式化打印
        * @param foodName
        * @param quantity
        * @param price
        * @return
        */
        public static string formatPrintOrderItem(string foodName, decimal quantity, decimal price)
        {
            StringBuilder f = new StringBuilder();

            byte[] foodNameBytes = Encoding.GetEncoding("gbk").GetBytes(foodName);
            // 字符
            string quantityStr = "" + quantity.ToString("0.##");
            byte[] quanlityBytes = Encoding.GetEncoding("gbk").GetBytes(quantityStr);
            // 价格
            string priceStr = roundByTwo(price);
            byte[] priceBytes = Encoding.GetEncoding("gbk").GetBytes(priceStr);
            // 菜名
            f.Append(foodName);
            // E.g. "Coffee" is 6 bytes, so d = 6 and 14 spaces follow. Quantity "2" gets 4 spaces
            // and price "18" gets 5, totalling 6 + 14 + 1 + 4 + 2 + 5 = 32 columns.
            int d = (foodNameBytes.Length) % ROW_MAX_CHAR_LEN;
            if (d <= LAST_ROW_MAX_NAME_CHAR_LEN)
            {
                f.Append(repeat(" ", MAX_NAME_CHAR_LEN - d));
                f.Append(quantityStr).Append(repeat(" ", MAX_QUANTITY_CHAR_LEN - quanlityBytes.Length));
                f.Append(priceStr).Append(repeat(" ", MAX_PRICE_CHAR_LEN - priceBytes.Length));
            }
            else
            {
                f.Append("<BR>");
                f.Append("<BR>");
                f.Append(orderNameEmpty);
                f.Append(quantityStr).Append(repeat(" ", MAX_QUANTITY_CHAR_LEN - quanlityBytes.Length));
                f.Append(priceStr).Append(repeat(" ", MAX_PRICE_CHAR_LEN - priceBytes.Length));
            }
            f.Append("<BR>");
            return f.ToString();
        }

        /// <summary>
        /// Gives at most two decimals with no trailing zeros, using the current culture's
        /// separator: 12.50 becomes "12.5", 3.456 becomes "3.46" and 8 becomes "8".
        /// </summary>
        public static string roundByTwo(decimal v)
        {
            return roundByScale(v, 2);
        }

        public static string roundByScale(decimal v, int scale)
        {
            return v.ToString("0.##");
        }

        /// <summary>
        /// Returns num copies of the first character of character, e.g. repeat(" ", 3) gives three
        /// spaces. A negative num gives an empty string, and an empty character argument throws
        /// because it has no first character.
        /// </summary>
        public static string repeat(string character, int num)
        {
            string result = "";
            num = num < 0 ? 0 : num;
            result = new string(character.ToCharArray()[0], num);
            return result;
        }
    }
}
