/*
 * Models a receipt as a set of printable fields. Each ReceiptField<T> carries a title, a typed
 * value and layout hints (size, alignment, bold, sort order), and turns them into text through
 * GetFormattedTitle and GetFormattedContent, reachable via the non-generic IReceiptField.
 * ProductDetail and PaymentDetail group fields per product or payment line. The ReceiptEntity
 * constructor creates every field and both lists, so none starts out null.
 */
using System;
using System.Collections.Generic;

namespace JalviNo.Dinner.Store.Middleware.Models.Printer
{
    public class ReceiptEntity
    {
        public enum FontSize
        {
            Small,  // 正常
            Medium, // 倍高
            Large   // 倍宽
        }
        public enum Alignment
        {
            Left,     // 左
            Center,   // 中
            Right     // 右
        }
        // 基础字段接口
        public interface IReceiptField
        {
            /// <summary>
            /// Through this non-generic interface, fields of different T can be held together and
            /// printed without knowing their type.
            /// </summary>
            string Title { get; set; }
            FontSize Size { get; set; }
            Alignment Alignment { get; set; }
            bool Bold { get; set; }
            // 非泛型方法，确保字段都是可打印的
            string GetFormattedContent();
            string GetFormattedTitle();
        }

        // 泛型字段类
        public class ReceiptField<T> : IReceiptField
        {
            public string DefaultTitle { get; set; } // 默认标题 不传内容时打印
            public string Title { get; set; }
            /// <summary>
            /// Content is default(T) until it is assigned: null for string and decimal?, 0 for
            /// decimal and DateTime.MinValue for DateTime, and GetFormattedContent prints whichever
            /// of these it holds.
            /// </summary>
            public T Content { get; set; } // 支持 int, decimal, DateTime 等类型
            public FontSize Size { get; set; }
            public Alignment Alignment { get; set; }
            public bool Bold { get; set; }
            public int SortOrder { get; set; }

            /// <summary>
            /// Object initializers run after this constructor, so a field created below with only
            /// some properties set keeps these defaults for the rest; for example, Cashier stays
            /// Small, Left and not bold.
            /// </summary>
            public ReceiptField()
            {
                Title = string.Empty;
                Size = FontSize.Small;
                Alignment = Alignment.Left;
                Bold = false;
                SortOrder = 0;
            }

            // 格式化内容：DateTime 和 decimal 格式化，其他转为字符串
            public string GetFormattedContent()
            {
                // 只处理 DateTime 和 decimal，其他类型转为字符串
                if (Content is DateTime dateTime)
                {
                    // HH is the 24-hour clock, so 3 PM prints as 15. Capital MM is the month and
                    // lower-case mm is minutes.
                    return dateTime.ToString("yyyy-MM-dd HH:mm:ss");
                }
                else if (Content is decimal decimalValue)
                {
                    // For decimal? fields a non-null value boxes as a plain decimal, so this
                    // branch matches it too. F2 rounds to two places using the current culture's
                    // separator: 3.456 becomes "3.46" and 5 becomes "5.00". A null decimal?
                    // matches neither branch and yields an empty string.
                    return decimalValue.ToString("F2"); // 保留两位小数
                }
                // 其他类型转为字符串
                return Content?.ToString() ?? string.Empty;
            }

            // 获取格式化后的标题
            public string GetFormattedTitle()
            {
                // This uses Title, not DefaultTitle. A Title of "Cashier" gives "Cashier: ", and
                // the constructor's empty Title gives just ": ".
                return Title + ": ";
            }
        }
        // 商品明细
        public class ProductDetail
        {
            /// <summary>
            /// Quantity and Amount are non-nullable decimal fields, so an unset value prints as
            /// "0.00". PaymentDetail.PaymentAmount is nullable and prints empty instead.
            /// </summary>
            public ReceiptField<string> Name { get; set; }
            public ReceiptField<decimal> Quantity { get; set; }
            public ReceiptField<decimal> Amount { get; set; }
            public ProductDetail()
            {
                Name = new ReceiptField<string>();
                Quantity = new ReceiptField<decimal>();
                Amount = new ReceiptField<decimal>();
            }
        }
        // 支付款式明细
        public class PaymentDetail
        {
            public ReceiptField<string> PaymentName { get; set; }
            public ReceiptField<decimal?> PaymentAmount { get; set; }
            public PaymentDetail()
            {
                PaymentName = new ReceiptField<string>();
                PaymentAmount = new ReceiptField<decimal?>();
            }
        }
        // 收据类
        public ReceiptField<string> Title { get; set; }
        public ReceiptField<string> PaymentNumber { get; set; }
        public ReceiptField<string> Cashier { get; set; }
        public List<ProductDetail> ProductDetails { get; set; }
        public ReceiptField<string> SerialNumber { get; set; }
        public ReceiptField<string> PaymentType { get; set; }
        /// <summary>
        /// The amount fields are decimal?, so each prints either two decimals or nothing when left
        /// null.
        /// </summary>
        public ReceiptField<decimal?> OrderAmount { get; set; }
        public ReceiptField<decimal?> DiscountAmount { get; set; }
        public ReceiptField<decimal?> Receivable { get; set; }
        public ReceiptField<decimal?> ActualReceived { get; set; }
        public ReceiptField<string> MemberLevel { get; set; }
        public ReceiptField<string> OrderNumber { get; set; }
        public ReceiptField<string> StoreName { get; set; }
        public ReceiptField<string> DeviceNumber { get; set; }
        public ReceiptField<string> DeviceName { get; set; }
        public ReceiptField<DateTime> OrderDate { get; set; }
        public ReceiptField<string> PaymentBarcode { get; set; }
        // 支付款式明细
        public List<PaymentDetail> PaymentDetails { get; set; }

        // Logo描述
        public ReceiptField<string> LogoDescription { get; set; }

        // 构造函数
        public ReceiptEntity()
        {
            // Only this heading and LogoDescription are centred; every other field stays Left. The
            // heading, PaymentNumber and ActualReceived are the only fields that are Medium and
            // bold.
            Title = new ReceiptField<string>
            {
                Size = FontSize.Medium,
                Alignment = Alignment.Center,
                Bold = true,
                SortOrder = 0
            };
            PaymentNumber = new ReceiptField<string>
            {
                DefaultTitle = "牌号",
                Size = FontSize.Medium,
                Bold = true
            };
            Cashier = new ReceiptField<string> { DefaultTitle = "收银员" };
            // Both lists start empty rather than null, so lines can be added straight away.
            ProductDetails = new List<ProductDetail>();
            SerialNumber = new ReceiptField<string> { DefaultTitle = "序号" };
            PaymentType = new ReceiptField<string> { DefaultTitle = "支付方式" };
            OrderAmount = new ReceiptField<decimal?> { DefaultTitle = "订单金额" };
            DiscountAmount = new ReceiptField<decimal?> { DefaultTitle = "优惠金额" };
            Receivable = new ReceiptField<decimal?> { DefaultTitle = "应收金额" };
            ActualReceived = new ReceiptField<decimal?>
            {
                DefaultTitle = "实收金额",
                Size = FontSize.Medium,
                Bold = true
            };
            MemberLevel = new ReceiptField<string> { DefaultTitle = "会员等级" };
            OrderNumber = new ReceiptField<string> { DefaultTitle = "单号" };
            StoreName = new ReceiptField<string>();
            DeviceNumber = new ReceiptField<string> { DefaultTitle = "设备号" };
            DeviceName = new ReceiptField<string> { DefaultTitle = "设备名称" };
            OrderDate = new ReceiptField<DateTime> { DefaultTitle = "结账时间" };
            PaymentBarcode = new ReceiptField<string>();
            PaymentDetails = new List<PaymentDetail>();

            LogoDescription = new ReceiptField<string>
            {
                Alignment = Alignment.Center
            };
        }

    }

}
