/*
 * Builds printer markup for cloud receipt printers from a scan-code order and posts it to a
 * printer cloud API. It also reports finished or refunded bills to a report server. XyCloudPrint
 * decides whether an order prints as one sheet or is split into per-category or per-item kitchen
 * tickets, and calls SendPrint once per sheet; SendPrint lays out the sheet, then signs and sends
 * it. BillCommit turns order JSON into sale-flow, payment and bill objects, resolves the operator
 * through a shared cache or the database, and for refunds follows with a second post of the
 * returned dishes. Helpers mask member details, measure the printed width of text, and cut strings
 * by encoded byte length.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using System.Text;
using Dapper;
using JalviNo.Dinner.Store.Middleware;
using JalviNo.Dinner.Store.Middleware.Business;
using JalviNo.Dinner.Store.Middleware.Models;
using JalviNo.Dinner.Store.Middleware.Models.Order;
using JalviNo.Dinner.Store.Middleware.Models.Printer;
using JalviNo.Dinner.Store.Middleware.Models.JbDevices;
using JalviNo.Dinner.Store.Services.Common;
using Serilog;
using static JalviNo.Dinner.Store.Middleware.Models.Printer.NoteFormatter;

namespace JalviNo.Dinner.Store.Services.Business
{
    /// <summary>
    /// Implements ICloudServices_Jb on BaseService. Instance state is the server addresses and
    /// account values read at construction, the helper service objects, and a list field that
    /// GetCutStrList appends to across calls.
    /// </summary>
    public class JbCloudServices : BaseService, ICloudServices_Jb
    {
        /// <summary>
        /// Concatenated directly with relative paths such as "api/order/SetOrderState", so the
        /// configured value needs its trailing slash. CyProductServer is joined the same way in
        /// BillCommit.
        /// </summary>
        private string OrderCache_URL = ServerSetting.OrderCacheServer;
        private string CyProductServer = ServerSetting.CyProductServer;
        /// <summary>
        /// Only SendPrint reads BASE_URL, appending "/apisc/sendMsg" with a leading slash.
        /// USER_NAME and USER_KEY are read only by createRequestHeader, and the constructor fills
        /// all three.
        /// </summary>
        private string BASE_URL = "";
        private string USER_NAME = "";
        private string USER_KEY = "";
        private string WCTProductServer = ServerSetting.WCTProductServer;
        /// <summary>
        /// Instance helper for the order cache and report calls. SendPrint instead posts through
        /// the static HttpHelper.JbHttpPostJsonByForm call.
        /// </summary>
        JalviNo.Dinner.Store.Services.Util.HttpHelper httpHelper = new JalviNo.Dinner.Store.Services.Util.HttpHelper();
        /// <summary>
        /// Used by OrderReceivingErrorPush to send the failure notices and to list the operators
        /// bound to a branch.
        /// </summary>
        readonly CallbackServices _iCallbackServices = null;
        PrintServices _iPrintServices = null;
        JbPrintServices _jbPrintServices = null;
        /// <summary>
        /// Creates the helper services and reads the printer cloud address from ServerSetting. No
        /// request is made until a method is called.
        /// </summary>
        public JbCloudServices()
        {
            _iCallbackServices = new CallbackServices();
            _iPrintServices = new PrintServices();
            _jbPrintServices = new JbPrintServices();
            BASE_URL = ServerSetting.JiaBoServer;
            USER_NAME = "printer-user@example.com";
            USER_KEY = "YOUR_USER_KEY";
        }

        /// <summary>
        /// Header fields shared by signed requests, serialized under the lowercase names in their
        /// JsonProperty attributes. createRequestHeader sets all four.
        /// </summary>
        public class RestRequest
        {
            private string user;
            private string timestamp;
            private string sign;
            private string debug;

            [JsonProperty("sign")]
            public string Sign
            {
                get { return this.sign; }
                set { this.sign = value; }
            }

            [JsonProperty("debug")]
            public string Debug
            {
                get { return this.debug; }
                set { this.debug = value; }
            }

            [JsonProperty("timestamp")]
            public string Timestamp
            {
                get { return this.timestamp; }
                set { this.timestamp = value; }
            }

            [JsonProperty("user")]
            public string User
            {
                get { return this.user; }
                set { this.user = value; }
            }
        }

        /// <summary>
        /// Body of a print call built on the signed header. Copies starts at 1 and Mode at 0, while
        /// the nullable payment, money and voice fields stay null until set.
        /// </summary>
        public class PrintRequest : RestRequest
        {
            private string sn;
            private string content;
            private int? payType;
            private int? payMode;
            private double? money;
            private int? voice;
            /// <summary>
            /// The setter does not clamp, so a value outside the documented 1-3 range is passed
            /// through as given.
            /// </summary>
            private int copies = 1;
            private int mode = 0;

            /// <summary>
            /// 机器编码
            /// </summary>
            [JsonProperty("sn")]
            public string Sn
            {
                get { return this.sn; }
                set { this.sn = value; }
            }

            /// <summary>
            /// 打印内容
            /// </summary>
            [JsonProperty("content")]
            public string Content
            {
                get { return this.content; }
                set { this.content = value; }
            }

            /// <summary>
            /// 打印联数, 1-3
            /// </summary>
            [JsonProperty("copies")]
            public int Copies
            {
                get { return this.copies; }
                set { this.copies = value; }
            }

            /// <summary>
            /// 打印样式, 0-不支持中文, 1-支持中文
            /// </summary>
            [JsonProperty("mode")]
            public int Mode
            {
                get { return this.mode; }
                set { this.mode = value; }
            }

            /// <summary>
            /// 支付方式, 1-已支付, 0-未支付
            /// </summary>
            [JsonProperty("payType")]
            public int? PayType
            {
                get { return this.payType; }
                set { this.payType = value; }
            }


            /// <summary>
            /// 付款方式, 0-已付款, 1-微信/支付宝, 2-现金支付
            /// </summary>
            [JsonProperty("payMode")]
            public int? PayMode
            {
                get { return this.payMode; }
                set { this.payMode = value; }
            }

            /// <summary>
            /// 交易金额
            /// </summary>
            [JsonProperty("money")]
            public double? Money
            {
                get { return this.money; }
                set { this.money = value; }
            }

            /// <summary>
            /// 支持语音播报, 1-不支持, 2-支持
            /// </summary>
            [JsonProperty("voice")]
            public int? Voice
            {
                get { return this.voice; }
                set { this.voice = value; }
            }
        }

        /// <summary>
        /// Picks the layout from the device's kitchen_setting JSON and returns the result of the
        /// last SendPrint call it made. An empty setting or KitchenPrintType "1" prints one full
        /// sheet. "2" prints one kitchen ticket per item category and "3" one per ItemId, each
        /// optionally followed by a master sheet. Any other type sends nothing and returns a new,
        /// unfilled response. On success Data holds the message number of the last sheet sent.
        /// </summary>
        public ObjectRestResponse<string> XyCloudPrint(YunxStoreDevices devices, WctOrderModel order, string title = "")
        {
            ObjectRestResponse<string> response = new ObjectRestResponse<string>();
            // Passing null lets SendPrint apply its defaults, type "-1", which is the only layout
            // that includes the payment lines.
            if (string.IsNullOrEmpty(devices.kitchen_setting))
            {
                response = SendPrint(devices, order, title, null);
            }
            else
            {
                KitchenSetting kitchenSetting = devices.kitchen_setting.ToObject<KitchenSetting>();
                // KitchenPrintType is a string compared against "1", "2" and "3". With "1" the
                // parsed setting is not passed on, so the sheet uses SendPrint's defaults exactly
                // as with an empty setting.
                if (kitchenSetting.KitchenPrintType == "1")
                {
                    response = SendPrint(devices, order, title, null);
                }
                else if (kitchenSetting.KitchenPrintType == "2")
                {
                    // The item list is snapshotted as JSON because the loop below overwrites
                    // order.OrderDetailed.itemlist in place; the snapshot restores it for the
                    // master sheet and for the printers after this one.
                    string strItemList = order.OrderDetailed.itemlist.ToJson();
                    // GroupBy buffers every group when the loop first asks for one, so clearing
                    // and refilling itemlist inside the loop does not disturb the groups still to
                    // come. Groups come out in order of first appearance: items in categories 5,
                    // 7, 5 give a ticket for the two category-5 items, then one for the category-7
                    // item.
                    var strItemGroup = order.OrderDetailed.itemlist.GroupBy(o => o.ItemData.CategoryId);
                    foreach (var iGroup in strItemGroup)
                    {
                        // SendPrint reads the items from the order itself, so before each call the
                        // order is made to hold only the current group.
                        order.OrderDetailed.itemlist.Clear();
                        foreach (var singItem in iGroup)
                        {
                            order.OrderDetailed.itemlist.Add(singItem);
                        }
                        // Passing the kitchen setting makes SendPrint title the sheet as a kitchen
                        // ticket and total only the items in this group.
                        response = SendPrint(devices, order, title, kitchenSetting);
                        // The first failing ticket stops the rest, and no master sheet is printed.
                        if (response.Code != 0)
                        {
                            break;
                        }
                    }
                    // In every case itemlist is left as the restored full list, but as new
                    // objects, not the caller's originals.
                    order.OrderDetailed.itemlist = strItemList.ToObject<List<Itemlist>>();
                    // The master sheet is sent as type "1" with every section turned on. It
                    // therefore gets the checkout title and the order-level total from cost plus
                    // ticketamt, but no payment lines, since those print only for type "-1".
                    if (kitchenSetting.PrintMastSheet && response.Code == 0)
                    {
                        response = SendPrint(devices, order, title, new KitchenSetting() { KitchenPrintType = "1", PrintItemPrice = true, PrintSheetNo = true, PrintTaleNoOrGoodsNo = true, PrintTitle = true, PrintTotal = true, PrintVipInfo = true });
                    }

                    // Without a master sheet, response is the last ticket's, failing or not.
                    if (response.Code != 0)
                    {
                        return response;
                    }
                }
                else if (kitchenSetting.KitchenPrintType == "3")
                {
                    string strItemList = order.OrderDetailed.itemlist.ToJson();
                    // Same flow as type "2", but grouped by ItemId. Rows of one dish in different
                    // specs share a ticket, and each distinct dish gets its own.
                    var strItemGroup = order.OrderDetailed.itemlist.GroupBy(o => o.ItemId);
                    foreach (var iGroup in strItemGroup)
                    {
                        order.OrderDetailed.itemlist.Clear();
                        foreach (var singItem in iGroup)
                        {
                            order.OrderDetailed.itemlist.Add(singItem);
                        }
                        response = SendPrint(devices, order, title, kitchenSetting);
                        if (response.Code != 0)
                        {
                            break;
                        }
                    }
                    order.OrderDetailed.itemlist = strItemList.ToObject<List<Itemlist>>();
                    if (kitchenSetting.PrintMastSheet && response.Code == 0)
                    {
                        response = SendPrint(devices, order, title, new KitchenSetting() { KitchenPrintType = "1", PrintItemPrice = true, PrintSheetNo = true, PrintTaleNoOrGoodsNo = true, PrintTitle = true, PrintTotal = true, PrintVipInfo = true });
                    }
                }
            }
            return response;
        }
        /// <summary>
        /// Builds one sheet of printer markup from the order and the kitchen setting, sends it, and
        /// returns the server's reply with Data replaced by the generated message number. Any
        /// exception while building or sending, including a reply that does not parse, is logged
        /// and turned into Code 8000 with the exception message. The sheet runs: title, order
        /// header, item table with add-ons and notes, total, discount, member block, payment lines,
        /// cut command.
        /// </summary>
        private ObjectRestResponse<string> SendPrint(YunxStoreDevices devices, WctOrderModel order, string title, KitchenSetting kitchenSetting)
        {

            ObjectRestResponse<string> response = new ObjectRestResponse<string>();
            try
            {
                // A null setting means the full customer sheet: type "-1" with every section
                // enabled.
                if (kitchenSetting == null)
                    kitchenSetting = new KitchenSetting() { KitchenPrintType = "-1", PrintItemPrice = true, PrintSheetNo = true, PrintTaleNoOrGoodsNo = true, PrintTitle = true, PrintTotal = true, PrintVipInfo = true };

                StringBuilder printContent = new StringBuilder();
                // The packing line for the whole sheet depends on the first item alone. If that
                // item's attached properties include one named "打包", the sheet prints 是否打包 with
                // that value.
                string isTakeOut = "不打包";
                if (order.OrderDetailed.itemlist.Count > 0 && order.OrderDetailed.itemlist[0].AttachPropertyItemList != null && order.OrderDetailed.itemlist[0].AttachPropertyItemList.FindIndex(s => s.PropertyItemName == "打包") > -1)
                    isTakeOut = "打包";

                // Per-branch print text is cached under "tenantid-branchid", e.g. "12-34", as a
                // '|'-separated value. The third field, when present, is the branch name shown
                // above the title. A cached value with no '|' makes the second index throw, which
                // ends as the Code 8000 response.
                string print_definition = $"{order.tenantid}-{order.branchid}";
                string bankaddress = "";
                string bankname = "";
                string branchname = "";
                if (ComponentCache.Instance.Contains(print_definition))
                {
                    string printDefinition = ComponentCache.Instance.Get<string>(print_definition);
                    if (!string.IsNullOrEmpty(printDefinition))
                    {
                        var printDefinitionArray = printDefinition.Split('|');
                        bankaddress = printDefinitionArray[0];
                        bankname = printDefinitionArray[1];
                        if (printDefinitionArray.Length > 2)
                        {
                            branchname = printDefinitionArray[2];
                        }
                    }
                }

                #region 标题
                // Checkout sheets are titled 结账单, and kitchen types "2" and "3" are titled 厨打单.
                // The branch name line is added only to non-kitchen sheets.
                string sheetTitle = "结账单";
                if (kitchenSetting.KitchenPrintType == "2" || kitchenSetting.KitchenPrintType == "3")
                {
                    sheetTitle = "厨打单";
                }
                // With PrintTitle set, a caller's title is appended in parentheses, e.g. title
                // "退单" gives 结账单(退单); an empty title leaves the plain sheet name. With PrintTitle
                // off, no title lines print at all.
                if (string.IsNullOrEmpty(title))
                {
                    if (kitchenSetting.PrintTitle == true)
                    {
                        if (!string.IsNullOrEmpty(branchname) && sheetTitle != "厨打单")
                        {
                            printContent.Append("<gpWord Align=1 Bold=1 Wsize=0 Hsize=0 Reverse=0 Underline=0>").Append(branchname).Append("</gpWord>");
                        }
                        printContent.Append("<gpWord Align=1 Bold=0 Wsize=1 Hsize=1 Reverse=0 Underline=0>").Append(sheetTitle + (string.IsNullOrEmpty(title) ? "" : "(" + title + ")")).Append("</gpWord>");
                    }
                }
                else
                {
                    if (kitchenSetting.PrintTitle == true)
                    {
                        if (!string.IsNullOrEmpty(branchname) && sheetTitle != "厨打单")
                        {
                            printContent.Append("<gpWord Align=1 Bold=1 Wsize=0 Hsize=0 Reverse=0 Underline=0>").Append(branchname).Append("</gpWord>");
                        }
                        printContent.Append("<gpWord Align=1 Bold=0 Wsize=1 Hsize=1 Reverse=0 Underline=0>").Append(sheetTitle + (string.IsNullOrEmpty(title) ? "" : "(" + title + ")")).Append("</gpWord>");
                    }
                }
                // This line break is appended even when no title was printed.
                printContent.Append("\r\n");
                #endregion

                // Table number "Q000" marks an order with no table, so the pickup number prints in
                // its place. BillCommit uses the same marker to report one guest.
                if (order.tableno != "Q000")
                {
                    if (kitchenSetting.PrintTaleNoOrGoodsNo == true)
                    {
                        printContent.Append("桌台号：<gpSize Width=1 Height=1>").Append(order.tableno).Append("</gpSize>" + "\r\n");
                    }
                }
                else
                {
                    if (kitchenSetting.PrintTaleNoOrGoodsNo == true)
                    {
                        printContent.Append("取餐号：<gpSize Width=1 Height=1>").Append(order.TakeNo).Append("</gpSize>" + "\r\n");
                    }
                }
                if (kitchenSetting.PrintSheetNo == true)
                {
                    printContent.Append("单号：").Append(order.billno).Append("\r\n");
                }
                // The push time prints on every sheet regardless of settings. The memo and packing
                // lines print whenever they have content.
                printContent.Append("时间：").Append(order.PushTime).Append("\r\n");
                if (!string.IsNullOrEmpty(order.OrderDetailed.Memo))
                {
                    printContent.Append("备注：").Append(order.OrderDetailed.Memo).Append("\r\n");
                }
                if (isTakeOut == "打包")
                {
                    printContent.Append("是否打包：").Append(isTakeOut).Append("\r\n");
                }
                printContent.Append("\r\n");

                #region 列表
                // The header and every item row must use the same layout. With prices the columns
                // are name, quantity and amount; without prices the middle column is blank and the
                // quantity sits last.
                if (kitchenSetting.PrintItemPrice == true)
                {
                    printContent.Append("<gpTR3 Type=0><td>菜名</td><td>数量</td><td>金额</td></gpTR3>");
                }
                else
                {
                    printContent.Append("<gpTR3 Type=0><td>菜名</td><td>  </td><td>数量</td></gpTR3>");
                }
                // The rule is 32 dashes wide. The discount and payment lines below also pad to 32
                // columns.
                printContent.Append(NoteFormatter.repeat("-", 32));
                int dishNum = 0;//菜单顺序
                //处理所有菜
                int isRefundNum = 1;
                // Only the exact title "退单" switches the sign to -1. Quantities, amounts and
                // totals then print negated, e.g. quantity 2 and amount 30.00 print as -2 and
                // -30.00, and the coupon payment lines are skipped.
                if (title == "退单")
                {
                    isRefundNum = -1;
                }

                foreach (Itemlist item in order.OrderDetailed.itemlist)
                {
                    dishNum++;
                    // The row label is the name with the spec in parentheses when there is one,
                    // prefixed with [特] when the promotion name contains 特价.
                    string strDishRow = string.IsNullOrEmpty(item.SpecName) ? item.ItemName : string.Format(item.ItemName + "({0})", item.SpecName);
                    if (item.PromotionName.Contains("特价"))
                    {
                        strDishRow = "[特]" + strDishRow;
                    }
                    decimal item_num = isRefundNum * item.SaleQuantity;//菜品数量
                    // An item paid by coupon shows amount 0 on its row, and the kitchen total
                    // below excludes it in the same way.
                    decimal item_saleamount = isRefundNum * (!string.IsNullOrEmpty(item.CouponNo) ? 0 : item.SaleAmount); //菜品申请优惠后的价格
                    if (kitchenSetting.PrintItemPrice == true)
                    {
                        // Padding is measured with StrLength, where each non-ASCII character
                        // counts as two columns. The name is padded to 18 columns, e.g. "Tea" gets
                        // 15 spaces. The gap before the amount is 18 minus twice the quantity text
                        // and twice the amount text, where an amount printing as "0" is counted as
                        // four characters. For quantity 1 and amount 25.00 that is 18 - 2 - 10 = 6
                        // spaces.
                        printContent.Append("<gpSize Width=0 Height=1>").Append(strDishRow).Append("</gpSize>").Append(NoteFormatter.repeat(" ", 18 - StrLength(strDishRow))).
                                            Append("X").
                                            Append("<gpSize Width=0 Height=1>").Append(item_num.ToString()).Append("</gpSize>").Append("<gpSize Width=0 Height=1>").Append(NoteFormatter.repeat(" ", 18 - item_num.ToString().Length * 2 - (item_saleamount.ToString() == "0" ? "   0" : item_saleamount.ToString()).Length * 2)).
                                            Append(item_saleamount).Append("</gpSize>" + "\r\n");
                    }
                    else
                    {
                        // Without prices the quantity prints as "X" plus the number, right-aligned
                        // after a blank middle cell. For "X2" the gap is 18 - 4 - 2*2 = 10 spaces.
                        string strItemNum = "X" + item_num.ToString();
                        printContent.Append("<gpSize Width=0 Height=1>").Append(strDishRow).Append("</gpSize>").Append(NoteFormatter.repeat(" ", 18 - StrLength(strDishRow))).Append(" ").
                            Append("<gpSize Width=0 Height=1>").Append("  ").Append("</gpSize>").Append("<gpSize Width=0 Height=1>").Append(NoteFormatter.repeat(" ", 18 - "  ".Length * 2 - StrLength(strItemNum) * 2)).
                            Append(strItemNum).Append("</gpSize>" + "\r\n");
                    }


                    #region 子项菜单
                    string strChildItem = "";

                    #region 子项菜单
                    // Set-meal children print under their parent, indented two spaces, with the
                    // same column arithmetic and refund sign. Their amounts print as given,
                    // without the coupon check applied to the parent row.
                    if (item.ChildItems != null)
                    {
                        if (item.ChildItems.Count > 0)
                        {
                            item.ChildItems.ForEach(
                                childItem =>
                                {
                                    var child_strDishRow = "  " + childItem.ItemName;

                                    decimal child_item_num = isRefundNum * childItem.SaleQuantity;//菜品数量
                                    decimal child_item_saleamount = isRefundNum * childItem.SaleAmount; //菜品申请优惠后的价格
                                    if (kitchenSetting.PrintItemPrice == true)
                                    {
                                        printContent.Append("<gpSize Width=0 Height=1>").Append(child_strDishRow).Append("</gpSize>").Append(NoteFormatter.repeat(" ", 18 - StrLength(child_strDishRow))).
                                                            Append("X").
                                                            Append("<gpSize Width=0 Height=1>").Append(child_item_num.ToString()).Append("</gpSize>").Append("<gpSize Width=0 Height=1>").Append(NoteFormatter.repeat(" ", 18 - child_item_num.ToString().Length * 2 - (child_item_saleamount.ToString() == "0" ? "   0" : child_item_saleamount.ToString()).Length * 2)).
                                                            Append(child_item_saleamount).Append("</gpSize>" + "\r\n");
                                    }
                                    else
                                    {
                                        string strItemNum = "X" + child_item_num.ToString();
                                        printContent.Append("<gpSize Width=0 Height=1>").Append(child_strDishRow).Append("</gpSize>").Append(NoteFormatter.repeat(" ", 18 - StrLength(child_strDishRow))).Append(" ").
                                            Append("<gpSize Width=0 Height=1>").Append("  ").Append("</gpSize>").Append("<gpSize Width=0 Height=1>").Append(NoteFormatter.repeat(" ", 18 - "  ".Length * 2 - strItemNum.Length * 2)).
                                            Append(strItemNum).Append("</gpSize>" + "\r\n");
                                    }
                                });
                        }
                    }
                    #endregion

                    //打印子项细节
                    if (!string.IsNullOrEmpty(strChildItem))
                    {
                        printContent.Append(strChildItem).Append("\r\n");
                    }
                    #endregion

                    string strDishItem = ""; //厨打收费加料和口味
                    string tasteMemo = "";
                    // Attached properties split three ways. Spec entries are skipped, taste
                    // entries become preparation notes, and everything else except the packing
                    // marker is listed as an add-on, e.g. "Egg*2;Cheese*1;".
                    if (item.AttachPropertyItemList != null)
                    {
                        if (item.AttachPropertyItemList.Count > 0)
                        {
                            item.AttachPropertyItemList.ForEach(
                             ap =>
                             {
                                 if (ap.PropertyCode != "spec" && ap.PropertyCode != "taste")
                                 {
                                     if (ap.PropertyItemName != "打包")
                                     {
                                         strDishItem += $"{ap.PropertyItemName}*{ap.Quantity};";
                                     }
                                 }
                                 if (ap.PropertyCode == "taste")
                                 {
                                     if (ap.PropertyItemName != "打包")
                                     {
                                         tasteMemo += ap.PropertyItemName + ";";
                                     }
                                 }
                             });
                        }
                    }

                    //加料项
                    if (!string.IsNullOrEmpty(strDishItem))
                    {
                        printContent.Append("加料：").Append(strDishItem).Append("\r\n");
                    }
                    if (!string.IsNullOrEmpty(tasteMemo))
                    {
                        // Tastes are appended to item.Memo on the item object itself, e.g. memo
                        // "less salt" with taste Spicy becomes "less salt;Spicy;". XyCloudPrint
                        // restores its item list from a JSON copy taken before printing, so its
                        // master sheet starts from the original memos.
                        item.Memo = (string.IsNullOrEmpty(item.Memo) ? "" : item.Memo + ";") + tasteMemo;
                    }
                    //菜品备注
                    if (!string.IsNullOrEmpty(item.Memo))
                    {
                        printContent.Append("做法：").Append(item.Memo).Append("\r\n");
                    }
                }
                #endregion

                printContent.Append(NoteFormatter.repeat("-", 32)).Append("\r\n");

                #region 合计价格
                // Kitchen tickets total only their own items. The total is the sale amounts, with
                // coupon-paid items counted as 0, plus price times quantity of every add-on and
                // taste. Items of 20.00 and 15.00 with one add-on at 2.00 times 3 total 41.00.
                if (kitchenSetting.PrintTotal == true)
                {
                    if (kitchenSetting.KitchenPrintType == "2" || kitchenSetting.KitchenPrintType == "3")//厨打单是需要打印的合计价格
                    {
                        decimal totalCost = 0;
                        decimal ingredientAmount = 0;
                        decimal tasteAmount = 0;
                        order.OrderDetailed.itemlist.ForEach(
                            o =>
                            {
                                totalCost += isRefundNum * (!string.IsNullOrEmpty(o.CouponNo) ? 0 : o.SaleAmount);
                                if (o.AttachPropertyItemList != null)
                                {
                                    if (o.AttachPropertyItemList.Count > 0)
                                    {
                                        o.AttachPropertyItemList.ForEach(
                                            ap =>
                                            {
                                                if (ap.PropertyCode != "spec" && ap.PropertyCode != "taste")
                                                {
                                                    if (ap.PropertyItemName != "打包")
                                                    {
                                                        ingredientAmount += ap.Price * ap.Quantity;
                                                    }
                                                }
                                                if (ap.PropertyCode == "taste")
                                                {
                                                    if (ap.PropertyItemName != "打包")
                                                    {
                                                        tasteAmount += ap.Price * ap.Quantity;
                                                    }
                                                }
                                            });
                                    }
                                }

                            });
                        totalCost = totalCost + ingredientAmount + tasteAmount;
                        printContent.Append("<gpWord Align=2 Bold=0 Wsize=0 Hsize=0 Reverse=0 Underline=0>").Append("合计: " + totalCost.ToString("0.00") + "元").Append("</gpWord>" + "\r\n");
                    }
                    else
                    {
                        // Other sheets print cost plus ticketamt for the whole order: cost 45 and
                        // ticketamt 5 print 合计: 50.00元, or -50.00 on a refund sheet.
                        printContent.Append("<gpWord Align=2 Bold=0 Wsize=0 Hsize=0 Reverse=0 Underline=0>").Append("合计: " + (isRefundNum * (order.cost + order.ticketamt)).ToString("0.00") + "元").Append("</gpWord>" + "\r\n");
                    }
                }
                #endregion
                printContent.Append("\r\n");

                //优惠金额
                if (order.present > 0)
                {
                    // Printed only for a positive order discount. The padding counts the label's
                    // characters once and the amount's twice, so a 5-character label and "3.00"
                    // give 32 - 5 - 8 = 19 spaces.
                    string textOffer = "优惠金额：";
                    decimal presentMony = isRefundNum * order.present;
                    printContent.Append(textOffer).Append(NoteFormatter.repeat(" ", 32 - textOffer.Length - presentMony.ToString().Length * 2)).Append(presentMony.ToString()).Append("\r\n");
                }
                //打印会员卡支付信息
                if (order.paymode == "WM")
                {
                    // Pay mode "WM" marks a member card payment. Balance and points start from the
                    // card values on the order. They are replaced by the current Members row for
                    // that member and tenant when the query finds one, and a failed query keeps
                    // the order's values.
                    string memberName = order.membername;
                    string memberNo = order.memberno;
                    string memberBalance = order.card_remain.ToString("0.00");
                    string memberIntegral = order.card_point.ToString("0.00");

                    #region 查询会员余额
                    try
                    {
                        MemberInfo memberInfo = db.QueryFirstOrDefault<MemberInfo>(
                            " select Id,isnull(Name,'') as MemberName,Code,CategoryId,isnull(Phone,'') as Phone,isnull(RemainScore,0) as RemainScore,isnull(SavingRemainAmt,0) as SavingRemainAmt From [Members] where Id=@memberId and TenantId=@tenantId",
                            new
                            {
                                memberId = order.OrderDetailed.MemberId,
                                tenantId = order.tenantid
                            });
                        if (memberInfo != null)
                        {
                            memberBalance = memberInfo.SavingRemainAmt.ToString("0.00");
                            memberIntegral = memberInfo.RemainScore.ToString("0.00");
                        }
                    }
                    catch { }
                    #endregion
                    //打印会员卡信息
                    if (kitchenSetting.PrintVipInfo == true)
                    {
                        // Name and member number are masked by PrivacyInfoAction before printing.
                        // The balance prints as fetched.
                        printContent.Append("会员名称：").Append(PrivacyInfoAction(memberName, "S")).Append("\r\n");
                        printContent.Append("会员编号：").Append(PrivacyInfoAction(memberNo, "N")).Append("\r\n");
                        printContent.Append("会员余额：").Append(memberBalance).Append("\r\n");
                        printContent.Append("\r\n");
                    }
                }


                #region 支付信息
                // Payment lines print only on the default full sheet; kitchen tickets and type "1"
                // master sheets leave them out.
                if (kitchenSetting.KitchenPrintType == "-1")
                {
                    string pay_title = (order.paymode == "WM" ? "会员" : "微信") + "支付：";
                    // The label is 会员 for "WM" and 微信 for every other mode. The amount falls back
                    // to cost when num_payrealamount is 0, e.g. cost 48.00 with no real amount
                    // prints 48.00, and -48.00 on a refund.
                    decimal pay_mony = isRefundNum * (order.num_payrealamount == 0 ? order.cost : order.num_payrealamount);
                    printContent.Append(pay_title).Append(NoteFormatter.repeat(" ", 32 - StrLength(pay_title) - StrLength(pay_mony.ToString()))).Append(pay_mony.ToString()).Append("\r\n");
                    // Coupon lines are left off refund sheets.
                    if (!(isRefundNum == -1))
                    {
                        if (!string.IsNullOrEmpty(order.ticketno))
                        {
                            string pay_ticket = "电子券支付:";
                            printContent.Append(pay_ticket).Append(NoteFormatter.repeat(" ", 32 - StrLength(pay_ticket) - StrLength(order.ticketamt.ToString()))).Append(order.ticketamt.ToString()).Append("\r\n");
                        }
                        if (!string.IsNullOrEmpty(order.dish_ticketno))
                        {
                            // The dish coupon amount comes from the PayList entry whose Memo
                            // equals dish_ticketno.
                            var dish_ticket = order.OrderDetailed.PayList.FirstOrDefault(o => o.Memo == order.dish_ticketno);
                            var cardAmt = dish_ticket.PayAmount;
                            string pay_ticket = "菜品券支付:";
                            printContent.Append(pay_ticket).Append(NoteFormatter.repeat(" ", 32 - StrLength(pay_ticket) - StrLength(cardAmt.ToString()))).Append(cardAmt.ToString()).Append("\r\n");
                        }
                    }
                }
                #endregion

                printContent.Append("\r\n");
                #region 打印二维码和切刀
                // The cut command closes every sheet.
                printContent.Append("<gpCut/>" + "\r\n");
                #endregion

                string response_return = "";

                {
                    PrinterSendRequestJb print = new PrinterSendRequestJb();
                    print.Sn = devices.p_no;
                    // The message number is day, hour, minute, second and millisecond as 11
                    // digits, followed by a random number from 10000 to 99998, giving 16 digits in
                    // all. SendPrint returns it in Data so a caller can match the printed message.
                    string MsgNo = DateTime.Now.ToString("ddHHmmssfff");
                    Random random = new Random();
                    MsgNo += random.Next(10000, 99999);
                    print.MsgNo = MsgNo;

                    // The string passed in holds only the serial number and message number, so
                    // both must be final before this call.
                    JbPrinterConfig.CreateRequestSecurityData(print, print.Sn + MsgNo, true);
                    // The markup is percent-encoded with Uri.EscapeDataString before it goes into
                    // the JSON body.
                    print.MsgDetail = Uri.EscapeDataString(printContent.ToString());
                    // The number of copies comes from the device record, not from the kitchen
                    // setting.
                    print.Copies = Convert.ToInt32(devices.copies);

                    string url = BASE_URL + "/apisc/sendMsg";
                    string postData = print.ToJson();
                    Log.Information("打印机请求:" + postData);
                    response_return = HttpHelper.JbHttpPostJsonByForm(url, postData);

                    // The reply becomes the response, and its Data is overwritten with the message
                    // number whatever the reply code.
                    response = response_return.ToObject<ObjectRestResponse<string>>();
                    response.Data = MsgNo;
                }
            }
            catch (Exception e)
            {
                // 8000 is the code set for any exception caught while building or sending the
                // sheet.
                response.Code = 8000;
                response.Msg = e.Message;
                Log.Fatal(e, "生成打印模板错误");
            }

            return response;
        }

        /// <summary>  
        /// 回传订单状态  
        /// </summary>  
        /// <param name="tenantId"></param>  
        /// <param name="branchid"></param>  
        /// <param name="orderid"></param>  
        public void UpdateWctOrderState(string tenantId, string branchid, string orderid)
        {
            // Sets the order to state 6 on the order cache with a GET request. The parameters are
            // inserted unescaped, and the reply is only logged, so a failure here does not reach
            // the caller.
            string URLParameters = string.Format("tenantid={0}&branchid={1}&orderid={2}&state=6", tenantId, branchid, orderid);
            string url = string.Format(OrderCache_URL + "api/order/SetOrderState?{0}", URLParameters);
            string resultWrite = httpHelper.HttpGet(url, null, 0);
            Log.Information("回写扫码订单状态" + resultWrite + "url:" + url);
        }

        /// <summary>  
        /// 接单失败消息推送  
        /// </summary>  
        /// <param name="errormsg">失败信息</param>  
        /// <param name="rsp"></param>  
        /// <param name="data"></param>  
        public void OrderReceivingErrorPush(string errormsg, WctOrdertResponse<WctOrderModel> rsp, PrintPushRequest data)
        {
            // Marks the order first. It then sends the customer (rsp.Data.sxid) a fixed failure
            // notice, and sends each operator bound to the branch a notice carrying errormsg.
            // tenantId and branchId must parse as long values, or long.Parse throws before any
            // operator is notified.
            UpdateWctOrderState(data.tenantId, data.branchId, rsp.Data.billno);
            _iCallbackServices.MsgTemplate_JieDan_Error(rsp.Data.sxid, data.tenantId, rsp.Data.billno, "商家接单失败，请联系商家确认订单", rsp.Data.PushTime, "门店接单失败，请联系商家确认您的订单！");

            var bindOperList = _iCallbackServices.GetBindOperList(long.Parse(data.tenantId), long.Parse(data.branchId), 0);
            foreach (YunxStoreBindOper bindOper in bindOperList)
            {
                _iCallbackServices.MsgTemplate_JieDan_Error(bindOper.sxid, data.tenantId, rsp.Data.billno, errormsg, rsp.Data.PushTime, "门店接单失败");
            }
        }

        /// <summary>
        /// 获取缓存订单
        /// </summary>
        /// <returns></returns>
        public string getCacheOrder(string evmetor_mno, string evmetor_sno, object restRequest)
        {
            // Posts restRequest as JSON to the table cache endpoint, with the merchant and store
            // numbers in the query string, and returns the raw reply text unparsed.
            string url = string.Format(OrderCache_URL + "api/services/IOrderClientService/GetTableCachePayOrder?evmetor_mno={0}&evmetor_sno={1}", evmetor_mno, evmetor_sno);
            string postData = JsonConvert.SerializeObject(restRequest);
            string respJson = httpHelper.HttpPost(url, postData);
            return respJson;

        }


        /// <summary>
        /// 公用请求提交头信息
        /// </summary>
        /// <param name="request"></param>
        public void createRequestHeader(RestRequest request)
        {
            // Fills the shared signed header: user name, a timestamp in whole seconds, a sign over
            // user name, key and timestamp in that order, and debug "0".
            request.User = USER_NAME;
            // Subtracts a fixed tick count from the current UTC ticks and divides by 10,000,000
            // ticks per second. The result is an integer count of seconds written as a string.
            request.Timestamp = "" + ((DateTime.Now.ToUniversalTime().Ticks - 621355968000000000L) / 10000000);
            request.Sign = Business.Common.HashSignUtil.sign(request.User + USER_KEY + request.Timestamp);//hashSign
            request.Debug = "0";
        }

        //处理字符串截取位数问题(去除汉字字符数)
        List<string> _curStrResultList = null;

        /// <summary>
        /// Splits strOrg into pieces of at most cutStrByteLengh bytes under Encoding.Default,
        /// recursing on the remainder with 16 spaces in front so continuation lines line up. With a
        /// limit of 32, a 40-character ASCII string gives its first 32 characters, then 16 spaces
        /// plus the last 8. Pieces go into _curStrResultList, which is created only when null and
        /// otherwise appended to. That field is what gets returned, and an exception is logged and
        /// yields null.
        /// </summary>
        private List<string> GetCutStrList(string strOrg, int cutStrByteLengh)
        {
            try
            {
                if (_curStrResultList == null)
                {
                    _curStrResultList = new List<string>();
                }
                // Byte length depends on the runtime's default encoding, so a Chinese character
                // may count as two or three bytes.
                int orgStrLen = Encoding.Default.GetBytes(strOrg).Length;
                if (orgStrLen > cutStrByteLengh)
                {
                    string strCur = CutString(strOrg, cutStrByteLengh);
                    string strLast = strOrg.Substring(strCur.Length);
                    _curStrResultList.Add(strCur);

                    GetCutStrList("".PadLeft(16, ' ') + strLast, cutStrByteLengh);
                }
                else
                {
                    _curStrResultList.Add(strOrg);
                }
                return _curStrResultList;
            }
            catch (Exception ex)
            {
                Log.Error(JsonConvert.SerializeObject(ex));
                return null;
            }
        }
        //截取字符串
        private string CutString(string str, int i, bool ascCut = true)
        {
            try
            {
                if (string.IsNullOrEmpty(str) || i <= 0)
                {
                    return "";
                }
                int length = Encoding.Default.GetBytes(str).Length;

                if (length <= i)
                {
                    return str;
                }
                string tempStr = "";
                string resultStr = "";
                int charLen = 0;
                int cutLen = 0;
                if (ascCut)//顺序截取  
                {

                    for (int j = 0; j < str.Length; j++)
                    {
                        tempStr = str[j].ToString();
                        charLen = Encoding.Default.GetBytes(tempStr).Length;
                        // A character whose bytes would pass i ends the scan, so a two-byte
                        // character at the limit is left out whole rather than split.
                        if (charLen > 1)
                        {
                            cutLen += charLen;
                            if (cutLen <= i)
                            {
                                resultStr += tempStr;
                            }
                            else
                            {
                                break;
                            }
                        }
                        else
                        {
                            cutLen++;
                            if (cutLen <= i)
                            {
                                resultStr += tempStr;
                            }
                            else
                            {
                                break;
                            }
                        }
                    }
                }
                else //倒序截取  
                {
                    for (int j = str.Length - 1; j >= 0; j--)
                    {
                        tempStr = str[j].ToString();
                        charLen = Encoding.Default.GetBytes(tempStr).Length;
                        if (charLen > 1)
                        {
                            cutLen += charLen;
                            if (cutLen <= i)
                            {
                                resultStr += tempStr;
                            }
                            else
                            {
                                break;
                            }
                        }
                        else
                        {
                            cutLen++;
                            if (cutLen <= i)
                            {
                                resultStr += tempStr;
                            }
                            else
                            {
                                break;
                            }
                        }
                    }
                    // Characters were collected from the end, so they are reversed back into
                    // reading order.
                    string strReSult = new string(resultStr.ToCharArray().Reverse().ToArray());
                    resultStr = strReSult;
                }
                return resultStr;
            }
            catch
            {
                return "";
            }
        }

        /// <summary>
        /// 提交账单
        /// </summary>
        /// <param name="orderJson">订单基本信息</param>
        /// <param name="orderId">订单ID</param>
        /// <param name="opernId">创建人</param>
        /// <param name="operId">操作员ID</param>
        /// <param name="actionType">操作类型</param>
        /// <param name="branchName">门店名称</param>
        /// <param name="errorMessage">错误信息</param>
        /// <param name="returnOrderId">退单单号</param>
        /// <returns></returns>
        private bool BillCommit(string orderJson, string orderId, string opernId, string operId, string actionType, string branchName, out string errorMessage, string returnOrderId = "")
        {
            var result = true;
            var msg = "";
            #region

            try
            {
                var returnDishItemList = new List<object>();
                var postModel = JsonConvert.DeserializeObject<WctOrdertResponse<WctOrderModel>>(orderJson);
                if (postModel.Data != null)
                {
                    var wctOrderModel = postModel.Data;

                    // The real paid amount defaults to cost when zero, before any refund negation:
                    // cost 50 becomes 50, then -50 for a refund.
                    if (wctOrderModel.num_payrealamount == 0)
                    {
                        wctOrderModel.num_payrealamount = wctOrderModel.cost;
                    }
                    #region 退单，对参数进行处理以符合美团环境条件
                    if (actionType == "Refund")
                    {
                        // A refund keeps the original bill number as SourceBillNo, negates the
                        // paid and sale amounts, and takes a new bill number. That number is
                        // returnOrderId when given, otherwise one from the cache service's
                        // GetBillNo. If GetBillNo returns a nonzero code, the original billno
                        // stays.
                        wctOrderModel.OrderDetailed.SourceBillNo = wctOrderModel.billno;
                        wctOrderModel.num_payrealamount = wctOrderModel.num_payrealamount * -1;
                        wctOrderModel.OrderDetailed.SaleAmount = wctOrderModel.OrderDetailed.SaleAmount * -1;
                        if (string.IsNullOrEmpty(returnOrderId))
                        {
                            //获取订单号
                            var url_getBillNo = $"{OrderCache_URL}api/services/IOrderClientService/GetBillNo?evmetor_mno={wctOrderModel.tenantid}&evmetor_sno={wctOrderModel.branchid}";
                            var resultJson_getBillNo = httpHelper.HttpPostJSON(url_getBillNo, JsonConvert.SerializeObject(new { billtype = "0" }));
                            var resultJson_getBillNo_result = JsonConvert.DeserializeObject<WctOrdertResponse<string>>(resultJson_getBillNo);
                            if (resultJson_getBillNo_result.Code == 0)
                            {
                                wctOrderModel.billno = resultJson_getBillNo_result.Data;
                            }
                        }
                        else
                        {
                            wctOrderModel.billno = returnOrderId;
                        }

                        // Returned-dish lines are built after billno is replaced, so each carries
                        // the refund's bill number, the negated quantity and the current local
                        // time.
                        wctOrderModel.OrderDetailed.itemlist.ForEach(dish =>
                        {
                            returnDishItemList.Add(new
                            {
                                billno = wctOrderModel.billno,
                                itemid = dish.ItemId,
                                saleprice = dish.SalePrice,
                                num = -1 * dish.SaleQuantity,
                                time = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"),
                                operid = "",
                                refund = "Y",
                                itemname = dish.ItemName,
                                flavortaste = 0
                            }
                            );
                        });
                    }
                    #endregion
                    #region  构造商品支付详情
                    List<object> saleFlow = new List<object>();

                    decimal ingredientAmount = 0;
                    decimal tasteAmount = 0;
                    #region 打包

                    // Each item becomes one saleFlow entry holding its flavor lines, add-on
                    // ingredients and set-meal children.
                    wctOrderModel.OrderDetailed.itemlist.ForEach(dish =>
                    {
                        List<object> packageDetailsList = new List<object>();
                        List<object> flavorList = new List<object>();
                        List<object> saleFlowIngredient = new List<object>();
                        if (!string.IsNullOrEmpty(dish.Memo))
                        {
                            // The item memo becomes the first flavor line, numbered with RowNo as
                            // eight lowercase hex digits, e.g. RowNo 26 gives "0000001a".
                            flavorList.Add(new { lineno = dish.RowNo.ToString("x8"), memo = dish.Memo, price = 0, origprice = 0 });
                        }
                        if (dish.AttachPropertyItemList != null)
                        {

                            if (dish.AttachPropertyItemList.Count > 0)
                            {
                                // Taste line numbers continue from the flavor count, so the first
                                // taste gets "00000002" after a memo line and "00000001" without
                                // one.
                                int flavorIndex = flavorList.Count();
                                dish.AttachPropertyItemList.ForEach(
                                    ap =>
                                    {
                                        // Same three-way split as on the printed sheet. Non-spec,
                                        // non-taste properties other than the packing marker
                                        // become ingredient entries, and tastes become flavor
                                        // lines.
                                        if (ap.PropertyCode != "spec" && ap.PropertyCode != "taste")
                                        {
                                            if (ap.PropertyItemName != "打包")
                                            {
                                                saleFlowIngredient.Add(new
                                                {
                                                    unitid = ap.PropertyItemId,
                                                    isbase = 0,
                                                    itemname = ap.PropertyItemName,
                                                    Price = ap.Price,
                                                    psid = ap.PropertyItemId,
                                                    Qty = ap.Quantity
                                                });
                                                ingredientAmount += ap.Price;
                                            }
                                        }
                                        if (ap.PropertyCode == "taste")
                                        {
                                            if (ap.PropertyItemName != "打包")
                                            {
                                                flavorIndex++;
                                                flavorList.Add(new
                                                {
                                                    lineno = flavorIndex.ToString("x8"),
                                                    memo = ap.PropertyItemName,
                                                    price = ap.Price,
                                                    origprice = ap.OriginalPrice
                                                });
                                                tasteAmount += ap.Price;
                                            }
                                        }
                                    });
                            }
                        }

                        #region 构造套餐的子菜

                        // Each child becomes a package detail with its ItemId as eight hex digits.
                        // On refunds its quantity, count, amount and returned quantity are all
                        // negated.
                        if (dish.ChildItems != null)
                        {
                            dish.ChildItems.ForEach(
                                childItem =>
                                {
                                    packageDetailsList.Add(new
                                    {
                                        billid = "",
                                        lineno = childItem.RowNo,
                                        itemid = childItem.ItemId.ToString("x8"),
                                        origprice = childItem.OriginalPrice,
                                        price = childItem.SalePrice,
                                        qty = actionType == "Refund" ?
                                        -1 * childItem.SaleQuantity : childItem.SaleQuantity,
                                        num = actionType == "Refund" ?
                                        -1 * childItem.SaleQuantity : childItem.SaleQuantity,
                                        isbaseUnit = 0,
                                        saleamt = actionType == "Refund" ?
                                        -1 * childItem.SaleAmount : childItem.SaleAmount,
                                        discounttype = childItem.DiscountType,
                                        salemode = 0,
                                        saletype = 2,//菜品销售方式(0为挂搂)
                                        minderprice = 0,
                                        favorflavors = new ArrayList(),
                                        popularitems = new ArrayList(),
                                        descrip = childItem.SpecName,
                                        returnqty = actionType == "Refund" ?
                                        -1 * childItem.SaleQuantity : childItem.ReturnQuantity,//认为就是Qty,经验主义->假如折扣额MinderPrice为0，该值等效于num值，如果MinderPrice大于0，则该值等效于soldqty值
                                        weight = 0,//重量
                                        weightunit = "[]",
                                        costrate = 0d,//原料成本率
                                        itemcode = childItem.ItemData != null ? childItem.ItemData.ItemCode : "",
                                        itemname = childItem.ItemName,
                                        unitname = childItem.UnitName,
                                        areaid = childItem.ItemNewCategoryId,
                                        comments = childItem.Memo,
                                        group_unit_id = childItem.SpecId,
                                        bill_line_number = childItem.sxid,
                                        partnerno = childItem.OperCode,
                                        verification_date = wctOrderModel.OrderDetailed.CreateTime,
                                        saletype_new = 16
                                    }
                                    );
                                });

                        }
                        #endregion
                        //处理不同规格对应不同路由
                        var routerCount = wctOrderModel.OrderDetailed.itemlist.Where(m => m.ItemId == dish.ItemId).ToList().Count;
                        // routerCount counts the rows sharing this dish's ItemId, and
                        // routerRefundCount counts those among them with a zero sale amount. If
                        // the dish appears more than once and one such row is free, e.g. one row
                        // of 20.00 and one of 0.00, every row of that dish takes the branch below
                        // with sale type 26 and CostRate set to the original price. Otherwise
                        // saletype is the item's DiscountType and CostRate is 0.
                        var routerRefundCount = wctOrderModel.OrderDetailed.itemlist.Where(m => m.ItemId == dish.ItemId && m.SaleAmount == 0).ToList().Count;
                        if (routerCount > 1 && routerRefundCount > 0)
                        {
                            var routerOrder = wctOrderModel.OrderDetailed.itemlist.Where(m => m.ItemId == dish.ItemId).ToList();
                            decimal saleprice = 0;
                            decimal saleamt = 0;
                            decimal qty = 0;
                            qty += dish.SaleQuantity;
                            saleprice += dish.SalePrice;
                            saleamt += dish.SaleAmount;
                            // billid is RowNo in hex, except on refunds where it is empty. num is
                            // the negated quantity on refunds and ReturnSaleQty otherwise.
                            saleFlow.Add(new
                            {
                                billid = actionType == "Refund" ? "" : dish.RowNo.ToString("x8"),
                                lineno = dish.RowNo,
                                itemid = dish.ItemId.ToString("x8"),
                                origprice = dish.OriginalPrice,
                                price = saleprice,
                                qty = actionType == "Refund" ? -1 * qty : qty,
                                num = actionType == "Refund" ? -1 * qty : dish.ReturnSaleQty,
                                ingredientprice = tasteAmount,
                                saleamt = actionType == "Refund" ?
                                -1 * saleamt : saleamt,
                                saletype = 26,//菜品销售方式(0为挂搂,26为套餐和菜品)
                                areaid = dish.ItemNewCategoryId,
                                defaultItemModeType = 0,
                                isChildItem = packageDetailsList.Count > 0 ? dish.ItemId : 0,
                                packageDetails = packageDetailsList,
                                flavorList = flavorList,
                                descrip = dish.SpecName,
                                returnqty = actionType == "Refund" ?
                                -1 * qty : dish.ReturnQuantity,
                                returnmemo = "",
                                CostRate = dish.OriginalPrice,
                                arrayAttachPropertyItem = ExtensionsTool.ToJson(saleFlowIngredient), //加料项信息
                                ingredientAmt = ingredientAmount,
                                tpPaidMeg = dish.TPPaidMeg,
                                itemcode = dish.ItemData != null ? dish.ItemData.ItemCode : "",
                                itemname = dish.ItemName,
                                unitname = dish.UnitName,
                                area_no = dish.ItemNewCategoryId,
                                comments = dish.Memo,
                                group_unit_id = dish.SpecId,
                                bill_line_number = dish.sxid,
                                saletype_new = 16,
                                verification_date = wctOrderModel.OrderDetailed.CreateTime,
                                partnerno = dish.OperCode
                            });
                        }

                        else
                        {
                            saleFlow.Add(new
                            {
                                billid = actionType == "Refund" ? "" : dish.RowNo.ToString("x8"),
                                lineno = dish.RowNo,
                                itemid = dish.ItemId.ToString("x8"),
                                origprice = dish.OriginalPrice,
                                price = dish.SalePrice,
                                qty = actionType == "Refund" ?
                                -1 * dish.SaleQuantity : dish.SaleQuantity,
                                num = actionType == "Refund" ?
                                -1 * dish.SaleQuantity : dish.ReturnSaleQty,
                                ingredientprice = tasteAmount,
                                saleamt = actionType == "Refund" ?
                                -1 * dish.SaleAmount : dish.SaleAmount,
                                saletype = dish.DiscountType,
                                areaid = dish.ItemNewCategoryId,
                                defaultItemModeType = 0,//指定套餐或者加料明细子项的消费方式,值为0时，为附属子项，其库存与父菜品共享。大于0时，会扣除该子项菜品库存。
                                isChildItem = packageDetailsList.Count > 0 ? dish.ItemId : 0,
                                packageDetails = packageDetailsList,
                                flavorList = flavorList,
                                descrip = dish.SpecName,
                                returnqty = actionType == "Refund" ?
                                -1 * dish.SaleQuantity : dish.ReturnQuantity,
                                returnmemo = "",
                                CostRate = 0,
                                arrayAttachPropertyItem = ExtensionsTool.ToJson(saleFlowIngredient),
                                //加料项信息
                                ingredientAmt = ingredientAmount,
                                tpPaidMeg = dish.TPPaidMeg,
                                itemcode = dish.ItemData != null ? dish.ItemData.ItemCode : "",
                                itemname = dish.ItemName,
                                unitname = dish.UnitName,
                                area_no = dish.ItemNewCategoryId,
                                comments = dish.Memo,
                                group_unit_id = dish.SpecId,
                                bill_line_number = dish.sxid,
                                saletype_new = 16,
                                verification_date = wctOrderModel.OrderDetailed.CreateTime,
                                partnerno = dish.OperCode
                            });
                        }
                    }
                        );
                    #endregion
                    #endregion

                    #region 构造参数信息
                    // The tenant's payment methods are loaded to find the one the bill is reported
                    // against. If the tenant has no matching code, reading the Id below throws and
                    // the catch returns false.
                    var PaymentsList = db.Query<PayMentModel>("select Id,TenantId,Code,[Name],CurrencyId,PaymentType From Payments where TenantId=@TenantId ",
                    new { TenantId = wctOrderModel.tenantid }).ToList(); //商户的支付方式列表

                    #region 支付方式列表
                    List<object> payMentList = new List<object>();
                    // paymode is lowered before comparing, so "WM" and "wm" both select code "sav"
                    // in any case. Other modes need the exact code "SXP_WX". SendPrint compares
                    // paymode with "WM" exactly.
                    if (wctOrderModel.paymode.ToLower() == "wm")
                    {
                        var savingPayment = PaymentsList.FirstOrDefault(o => o.Code.ToLower() == "sav");
                        payMentList.Add(new
                        {
                            msindex = 1,
                            listType = 0,
                            payid = savingPayment.Id,
                            currencyId = savingPayment.CurrencyId,
                            rate = 1,
                            price = wctOrderModel.num_payrealamount,
                            fsAccount = "",
                            fsprice = "",
                            forcenum = "",
                            billno = "",
                            changenum = 0,
                            orderpayno = wctOrderModel.payno,
                            memo = "微餐厅线上支付[WM],会员[" + wctOrderModel.cardno + "/" + wctOrderModel.memberno + "]",
                            fstype = 0,
                            paycode = savingPayment.Code,
                            payname = savingPayment.Name,
                            currencyName = savingPayment.Name
                        });
                    }
                    else
                    {
                        var sxpPayment = PaymentsList.FirstOrDefault(o => o.Code == "SXP_WX");
                        payMentList.Add(new
                        {
                            msindex = payMentList.Count + 1,
                            listType = 0,
                            payid = sxpPayment.Id,
                            currencyId = sxpPayment.CurrencyId,
                            rate = 1,
                            price = wctOrderModel.num_payrealamount,
                            fsAccount = "",
                            fsprice = "",
                            forcenum = "",
                            billno = "",
                            changenum = 0,
                            orderpayno = wctOrderModel.payno,
                            memo = "微餐厅线上支付[" + wctOrderModel.paymode + "],会员[" + wctOrderModel.cardno + "/" + wctOrderModel.memberno + "]",
                            fstype = 2,
                            paycode = sxpPayment.Code,
                            payname = sxpPayment.Name,
                            currencyName = sxpPayment.Name
                        });
                    }
                    #endregion



                    #region 优惠券
                    // An order coupon adds a COU payment line with fixed payid 6 and currency 1,
                    // its amount negated on refunds. Its code comes from the PayList entry whose
                    // Memo equals ticketno and stays empty when there is none. msindex is the
                    // current count plus one, so the lines are numbered 1, 2, 3 in order.
                    if (!string.IsNullOrEmpty(wctOrderModel.ticketno))
                    {
                        var CouponSnCode = "";
                        if (wctOrderModel.OrderDetailed.PayList != null)
                        {
                            var dish_ticketmode = wctOrderModel.OrderDetailed.PayList.FirstOrDefault(o => o.Memo == wctOrderModel.ticketno);
                            if (dish_ticketmode != null)
                            {
                                CouponSnCode = dish_ticketmode.PayCardNo;
                            }
                        }
                        payMentList.Add(new
                        {
                            msindex = payMentList.Count + 1,
                            listType = 0,
                            payid = 6,
                            currencyId = 1,
                            rate = 1,
                            price = actionType == "Refund" ?
                                -1 * wctOrderModel.ticketamt : wctOrderModel.ticketamt,
                            fsAccount = CouponSnCode,//优惠券的券码
                            fsprice = "",
                            forcenum = "",
                            billno = "",
                            changenum = 0,
                            orderpayno = "",
                            memo = wctOrderModel.ticketno,//优惠券的票号
                            fstype = 2,
                            paycode = "COU",
                            payname = "优惠券",
                            currencyName = "人民币"
                        });
                    }

                    // A dish coupon is added only when PayList exists. Its code and amount are
                    // taken from the entry whose Memo equals dish_ticketno.
                    if (!string.IsNullOrEmpty(wctOrderModel.dish_ticketno))
                    {
                        if (wctOrderModel.OrderDetailed.PayList != null)
                        {
                            var dish_ticketmode = wctOrderModel.OrderDetailed.PayList.FirstOrDefault(o => o.Memo == wctOrderModel.dish_ticketno);
                            decimal cardAmt = dish_ticketmode.PayAmount;
                            payMentList.Add(new
                            {
                                msindex = payMentList.Count + 1,
                                listType = 0,
                                payid = 6,
                                currencyId = 1,
                                rate = 1,
                                price = actionType == "Refund" ?
                                -1 * cardAmt : cardAmt,
                                fsAccount = dish_ticketmode.PayCardNo,//优惠券的券码
                                fsprice = "",
                                forcenum = "",
                                billno = "",
                                changenum = 0,
                                orderpayno = "",
                                memo = wctOrderModel.dish_ticketno,//优惠券的票号
                                fstype = 2,
                                paycode = "COU",
                                payname = "优惠券",
                                currencyName = "人民币"
                            });
                        }
                    }
                    #endregion
                    // msno is the bill number, which is the new number on refunds. cashierId is 1
                    // for refunds and the order's SaleType otherwise, and shouldPay is SaleAmount,
                    // already negated on refunds. MemberId is sent as eight hex digits, e.g. 255
                    // gives "000000ff". Table "Q000" reports one guest, and endTime is the current
                    // local time.
                    var billinfo = new
                    {
                        msindex = 0,
                        msno = wctOrderModel.billno,
                        saleFlow = saleFlow,
                        payMentList = payMentList,
                        saleType = "00",
                        cashierId = actionType == "Refund" ? 1 : wctOrderModel.OrderDetailed.SaleType,//订单类型 1堂吃，2外卖（新版不应该用）
                        shouldPay = wctOrderModel.OrderDetailed.SaleAmount,
                        //MemberInfo信息
                        memberidentity = Convert.ToInt64(wctOrderModel.OrderDetailed.MemberId).ToString("x8"),
                        memberno = wctOrderModel.memberno,
                        membername = wctOrderModel.membername,
                        memberusename = "",
                        discountrate = wctOrderModel.OrderDetailed.DiscountRate,
                        remainintegral = wctOrderModel.card_point,//剩余积分
                        remainamt = wctOrderModel.card_remain,//余额
                        tableNo = wctOrderModel.tableno,
                        flowNo = wctOrderModel.OrderDetailed.FlowNo,
                        thirdFlowNo = wctOrderModel.OrderDetailed.ThirdFlowNo,
                        TakeNo = wctOrderModel.TakeNo,

                        //新增
                        AreaName = wctOrderModel.OrderDetailed.AreaName,
                        isTse = false,
                        DiscountType = wctOrderModel.OrderDetailed.DiscountType,
                        DiscountCode = "0000",
                        openTime = wctOrderModel.OrderDetailed.CreateTime,//开台时间
                        endTime = DateTime.Now,//结束时间
                        Memo = wctOrderModel.OrderDetailed.Memo,
                        hangingId = "",
                        hangingName = "",
                        HangingNum = "",
                        saleState = wctOrderModel.OrderDetailed.SaleStatus,
                        sourceBillId = wctOrderModel.OrderDetailed.SourceBillId,
                        sourceBillNo = wctOrderModel.OrderDetailed.SourceBillNo,
                        returnReason = wctOrderModel.OrderDetailed.ReturnReason,
                        person_num = wctOrderModel.tableno == "Q000" ? 1 : wctOrderModel.personnum,//默认1
                        discount = wctOrderModel.discount,
                        ReturnInfoList = wctOrderModel.OrderDetailed.ReturnInfoList,
                        isTemp = 0,
                        payState = wctOrderModel.OrderDetailed.PayState,
                        IdentityMgrInfo = new { },
                        remark = "",
                        reason = "",
                        saletype_new = 16,
                        orderDeliverType = wctOrderModel.OrderDetailed.OrderDeliverType,
                        memberstatus = wctOrderModel.OrderDetailed.Memberstatus,
                        bill_line_number = wctOrderModel.OrderDetailed.sxid,
                        isguide = "",
                        guideno = "",
                        evmetor_extension_params = "",
                        membercategoryid = ""
                    };

                    #endregion

                    #region 构造销售数据
                    var partnerNo = "";
                    var partnerName = "";
                    // Operator "1001" is reported with a fixed code and the admin name, with no
                    // lookup. Other ids are looked up by "tenantid-operId" in the shared cache
                    // first, then in Operators by id. If nothing is found, the id itself is used
                    // as the code.
                    if (operId == "1001")
                    {
                        partnerNo = "1001";
                        partnerName = "管理员";
                    }
                    else
                    {
                        OperModel partnerNoInfo = null;
                        string paratner_Key = $"{wctOrderModel.tenantid}-{operId}";
                        if (ComponentCache.Instance.Contains(paratner_Key))
                        {
                            partnerNoInfo = ComponentCache.Instance.Get<OperModel>(paratner_Key);
                        }
                        else
                        {
                            partnerNoInfo = db.QueryFirstOrDefault<OperModel>("select Id,Code,Name From Operators  where id=@operId", new { operId = operId });
                            // The database result is stored in the cache whether or not a row was
                            // found.
                            ComponentCache.Instance.Set(paratner_Key, partnerNoInfo);
                        }
                        if (partnerNoInfo != null)
                        {
                            partnerNo = partnerNoInfo.Code;
                            partnerName = partnerNoInfo.Name;
                        }
                        else
                        {
                            partnerNo = operId;
                            partnerName = "管理员";
                        }
                    }

                    // Envelope shared by both report calls: tenant, branch, store name, operator
                    // and creator. The bill goes under distSysKey alongside fixed app id and API
                    // version values.
                    var data = new
                    {
                        tenantId = wctOrderModel.tenantid,//租户id
                        branchId = wctOrderModel.branchid,//门店id
                        pos_num = "",//demo测试机器中机器地址是空的，上线通用时需要赋值
                        storeName = branchName,//门店名称
                        tradeNo = "",//demo测试机器中订单流水是空的，上线通用时需要赋值
                        actionCode = operId,//操作人员id
                        partnerNo = partnerNo.ToString(),
                        partnerName = partnerName,
                        Creator = opernId,
                        distSysKey = new
                        {
                            billinfo = billinfo,
                            baseAppId = "cloud.pos.cy.yunxiaodian",
                            apiVersion = "3.0.32.2"
                        }
                    };

                    #endregion

                    #region 构造post
                    var url = string.Format(CyProductServer + "dxb/api/WAppReport/BillCommit");

                    #endregion
                    #region 传输
                    var postData = JsonConvert.SerializeObject(data);
                    Serilog.Log.Information("BillCommit请求参数：" + postData);
                    // Request and reply are both logged. A reply that does not parse as
                    // WebResponseModel throws into the catch below.
                    string resultStr = httpHelper.HttpPost(url, postData);
                    Serilog.Log.Information("订单{OrderId}，BillCommit返回结果：" + resultStr, orderId);
                    var result_response = JsonConvert.DeserializeObject<WebResponseModel>(resultStr);
                    // Codes above 0 are failures; 0 or below counts as accepted.
                    if (result_response.Code > 0)
                    {
                        result = false;
                        msg = result_response.Message;
                    }
                    else
                    {
                        // The returned-dish post uses the same envelope with returnDishItemList in
                        // place of the bill, and its reply is only logged.
                        if (actionType == "Refund")
                        {
                            var returnDish = new
                            {
                                tenantId = wctOrderModel.tenantid,//租户id
                                branchId = wctOrderModel.branchid,//门店id
                                pos_num = "",//demo测试机器中机器地址是空的，上线通用时需要赋值
                                storeName = branchName,//门店名称
                                tradeNo = "",//demo测试机器中订单流水是空的，上线通用时需要赋值
                                actionCode = operId,//操作人员id
                                partnerNo = partnerNo.ToString(),
                                partnerName = partnerName,
                                Creator = opernId,
                                distSysKey = new
                                {
                                    returnDishItemList = returnDishItemList,
                                    baseAppId = "cloud.pos.cy.yunxiaodian",
                                    apiVersion = "3.0.32.2"
                                }
                            };
                            var urlForReturnDish = string.Format(CyProductServer + "dxb/api/WAppReport/ReturnItemCommit");
                            var postDataForReturnDish = JsonConvert.SerializeObject(returnDish);
                            Serilog.Log.Information("退单提交退菜品明细请求参数：" + postDataForReturnDish);
                            string resultStrForReturnDish = httpHelper.HttpPost(urlForReturnDish, postDataForReturnDish);
                            Serilog.Log.Information("退单提交退菜品明细返回结果：" + resultStrForReturnDish);
                        }
                    }
                    #endregion

                }

            }
            catch (Exception ex)
            {
                // The error is logged, but errorMessage stays empty, so callers receive false
                // without text.
                result = false;
                Log.Error("订单提交", ex);
                Serilog.Log.Fatal(ex, "订单提交失败");
            }
            #endregion

            errorMessage = msg;
            return result;
        }

        /// <summary>
        /// Reads a timestamp out of an order number. It skips the first 5 characters, takes the
        /// next 12 as yy MM dd HH mm ss, and returns them as "20yy-MM-dd HH:mm:ss". A number
        /// shorter than 17 characters makes Substring throw and returns "", and the digits are not
        /// checked as a valid date.
        /// </summary>
        private string GetWct3ExceptionOrderTime(string orderNo)
        {
            try
            {
                string strDate = orderNo.Substring(5).Substring(0, 12);
                string yy = strDate.Substring(0, 2); string MM = strDate.Substring(2, 2); string dd = strDate.Substring(4, 2);
                string HH = strDate.Substring(6, 2); string mm = strDate.Substring(8, 2); string ss = strDate.Substring(10, 2);
                return "20" + yy + "-" + MM + "-" + dd + " " + HH + ":" + mm + ":" + ss;
            }
            catch (Exception ex)
            {
                return "";
            }
        }


        /// <summary>
        /// 把字符串的内容替换为**
        /// </summary>
        /// <param name="content">原始字符串</param>
        /// <param name="type">截取类型 S姓名 N编码</param>
        /// <returns>替换后的字符串</returns>
        private string PrivacyInfoAction(string content, string type)
        {
            /*
             * 姓名：保留首尾字符，中间用*代替；两个字时保留第一个字
             * 号码：保留头3位和最后3位，中间部分用*代替
             */
            try
            {
                // Masks member details for printing. Type "S": one character becomes "*", two keep
                // the first and add "*", and longer names keep first and last with stars between,
                // e.g. "Alice" gives "A***e". Type "N": length 1 becomes "*", and longer than 4
                // keeps the first three and last three, e.g. "123456789" gives "123***789".
                // Lengths 2 to 4 keep up to three leading characters and star the rest, e.g.
                // "1234" gives "123*". Any other type gives "", and a null content makes the catch
                // return it unchanged.
                string result = "";
                if (type == "S")
                {
                    for (var index = 0; index < content.Length; ++index)
                    {
                        if (content.Length == 1)
                        {
                            result += "*";
                        }
                        else if (content.Length == 2)
                        {
                            result = content[index] + "*";
                            break;
                        }
                        else if (index == 0)//第一位
                        {
                            result += content[index];
                        }
                        else if (index == content.Length - 1)//最后一位
                        {
                            result += content[index];
                        }
                        else
                        {
                            result += "*";
                        }
                    }
                }
                if (type == "N")
                {
                    for (var index = 0; index < content.Length; ++index)
                    {
                        if (content.Length == 1)
                        {
                            result += "*";
                        }
                        else if (content.Length > 4)
                        {

                            // Positions 0 to 2 are the first three; index > Length - 4 selects the
                            // last three.
                            if (index <= 2)
                            {
                                result += content[index];
                            }
                            else if (index > content.Length - 4)
                            {
                                result += content[index];
                            }
                            else
                            {
                                result += "*";
                            }
                        }
                        else
                        {
                            if (index <= 2)
                            {
                                result += content[index];
                            }
                            else
                            {
                                result += "*";
                            }
                        }
                    }
                }
                return result;
            }
            catch
            {
                return content;
            }
        }
        /// <summary>
        /// Estimates printed width. ASCIIEncoding turns every non-ASCII character into '?' (63), so
        /// such characters count two columns and ASCII counts one, e.g. "Tea中" measures 5. A real
        /// '?' in the text also counts as two.
        /// </summary>
        public static int StrLength(string inputString)
        {
            System.Text.ASCIIEncoding encoding = new System.Text.ASCIIEncoding();
            int tempLen = 0;
            byte[] s = encoding.GetBytes(inputString);
            for (int i = 0; i < s.Length; i++)
            {
                if ((int)s[i] == 63)
                    tempLen += 2;
                else
                    tempLen += 1;
            }
            return tempLen;
        }
    }
}
