using Newtonsoft.Json.Linq;
using System.Linq;
using System.Threading.Tasks;
using Xunit;

namespace Enterprise.Tests.MobileShop
{
    /// <summary>
    /// Ordering and the operations on a bill's dishes, called over HTTP as a handheld or a scan-code guest calls them.
    /// Each test uses tables of its own; dishes D1 (30) and D2 (2, type T2) and operator 001 (lowest rate 80) are shared.
    /// </summary>
    [Collection("MobileShop")]
    public class OrderServiceTests
    {
        private readonly MobileShopServiceFixture service;

        public OrderServiceTests(MobileShopServiceFixture service)
        {
            this.service = service;
            Seed();
        }

        public static void Seed()
        {
            MobileShopStore.Ensure();
            MobileShopStore.Sql("insert into cybr_bt_dish (ch_dishno, vch_dishname, num_price1, ch_typeno) values ('D1', '宫保鸡丁', 30, 'T1'), ('D2', '米饭', 2, 'T2') on conflict do nothing;"
                + "insert into cybr_sys_operator (vch_operid, int_discount_limit) values ('001', 80) on conflict do nothing;"
                + "insert into cybr_m_member (vch_memberno, vch_name, vch_tel, int_discount) values ('M1', '张三', '13800000001', 90) on conflict do nothing");
        }

        /// <summary>The scan-code order of two D1 (one extra-hot memo at 1 each) and three D2 on a table; way names a seat group of a shared table.</summary>
        public static string Order(string table, string uid = null, string way = null, string reserveId = null) =>
            new JObject
            {
                ["evmetor_uuid"] = "pad1", ["evmetor_tno"] = table, ["reserveId"] = reserveId,
                ["Data"] = new JObject
                {
                    ["operId"] = "001", ["personnum"] = 3, ["UID"] = uid, ["wayno"] = way,
                    ["Details"] = new JArray(
                        new JObject { ["itemno"] = "D1", ["item_name"] = "宫保鸡丁", ["ordernum"] = 2, ["saleprice"] = 30,
                            ["behaviors"] = "[{\"BehaviorNo\":\"K1\",\"BehaviorName\":\"加辣\",\"QtyFlag\":\"B\",\"AddPrice\":1}]" },
                        new JObject { ["itemno"] = "D2", ["item_name"] = "米饭", ["ordernum"] = 3, ["saleprice"] = 2 })
                }
            }.ToString();

        public static void Table(params string[] tables) =>
            MobileShopStore.Sql("insert into cybr_bt_table (ch_tableno, vch_tablename) values " + string.Join(", ", tables.Select(t => $"('{t}', '{t}')")));

        private Task<JObject> Confirm(string table, string uid = null, string way = null) => service.Post("api/Order/Confirm", Order(table, uid, way));

        private async Task<JToken> Detail(string table) =>
            (await service.Get($"api/Order/GetOrder?evmetor_uuid=pad1&billno=&evmetor_tno={table}&kind=detail&sxid=&phoneno=&isdiscount=false"))["Data"]["Data"];

        [Fact]
        public async Task GetOrder_ListsTheBills_ShowsTheDetail_AndTheMemberView()
        {
            Table("GO1");
            var bill = (string)(await Confirm("GO1"))["Data"];

            var list = await service.Get("api/Order/GetOrder?evmetor_uuid=pad1&billno=&evmetor_tno=GO1&kind=list&sxid=&phoneno=&isdiscount=false");
            var detail = await Detail("GO1");
            var member = await service.Get($"api/Order/GetOrder?evmetor_uuid=pad1&billno={bill}&evmetor_tno=GO1&kind=member&sxid=M1&phoneno=&isdiscount=true");

            Assert.Equal(bill, (string)list["Data"]["Data"].Single()["billno"]);
            Assert.Equal(68m, (decimal)detail["cost"]);
            Assert.Equal(new[] { "宫保鸡丁:2:62", "米饭:3:6" }, detail["dishes"].Select(d => $"{d["dishName"]}:{(int)(decimal)d["num"]}:{(int)(decimal)d["amount"]}"));
            Assert.Equal("M1", (string)member["Data"]["Data"]["member"]["MemberNo"]);
            Assert.Equal(61.2m, (decimal)member["Data"]["Data"]["amount"]);
        }

        [Fact]
        public async Task Confirm_PutsAnOrderOnTheBillOnce_AndRefusesADishSoldOut()
        {
            Table("CF1", "CF2");
            MobileShopStore.Sql("insert into cybr_bt_dish (ch_dishno, vch_dishname) values ('CFD', '限量菜'); insert into cybr_bt_dish_warn (ch_dishno, num_num) values ('CFD', 1)");

            var first = await Confirm("CF1", "uid-cf1");
            var again = await Confirm("CF1", "uid-cf1");
            var soldOut = await service.Post("api/Order/Confirm", Order("CF2").Replace("\"D2\"", "\"CFD\""));

            Assert.True((bool)first["State"]);
            Assert.Equal(first["Data"], again["Data"]);
            Assert.Equal(2, (await Detail("CF1"))["dishes"].Count());
            Assert.False((bool)soldOut["State"]);
            Assert.Contains("已沽清", (string)soldOut["Msg"]);
            Assert.Equal("1.00", MobileShopStore.Scalar("select num_num from cybr_bt_dish_warn where ch_dishno = 'CFD'"));
        }

        [Fact]
        public async Task RequestOfflineData_HoldsThePayFirstOrderUnderAPayNumber()
        {
            Table("RO1");

            var result = await service.Post("api/Order/RequestOfflineData", Order("RO1"));

            var payNo = (string)result["Data"][0]["payno"];
            Assert.Equal(68m, (decimal)result["Data"][0]["num_amt"]);
            Assert.Equal(68m, (decimal)result["Data"][0]["ticket_amt"]);
            Assert.Equal("0|68.00", MobileShopStore.Scalar($"select ch_state || '|' || num_amount from cybr_u_pay_order where ch_payno = '{payNo}'"));
            Assert.Empty((await Detail("RO1"))["dishes"]);
        }

        [Fact]
        public async Task ConfirmPreOrdering_OrdersOnTheBillReservedForTheTable()
        {
            Table("PO1");
            MobileShopStore.Sql("insert into cybr_u_tmp_table (ch_billno, ch_tableno) values ('BPO1', 'PO1')");

            var result = await service.Post("api/Order/ConfirmPreOrdering", Order("PO1", reserveId: "BPO1"));

            Assert.True((bool)result["State"]);
            Assert.Equal("68.00", MobileShopStore.Scalar("select num_cost from cybr_u_tmp_table where ch_billno = 'BPO1'"));
        }

        [Fact]
        public async Task DishOperations_ReturnPresentMakeOutAndFixTheDiscountOfADish()
        {
            Table("DO1");
            await Confirm("DO1");
            const string dish = "api/Order/{0}?uuid=pad1&operId=001&tableNo=DO1&dishIntId={1}&dishNo={2}";

            var tooMany = await service.Get(string.Format(dish, "ReturnOrderDish", 2, "D2") + "&orderQty=3&returnQty=4&reason=x");
            var returned = await service.Get(string.Format(dish, "ReturnOrderDish", 2, "D2") + "&orderQty=3&returnQty=1&reason=多点");
            var presented = await service.Get(string.Format(dish, "PresentDish", 2, "D2") + "&presentFlag=Y&memo=送");
            var madeOut = await service.Get(string.Format(dish, "DishMakeOut", 1, "D1"));
            var madeOutAgain = await service.Get(string.Format(dish, "DishMakeOut", 1, "D1"));
            var belowLimit = await service.Get(string.Format(dish, "FixDishDiscount", 1, "D1") + "&operType=1&operValue=50&isSave=0&DishNoAndSpec=D1|&reason=x");
            var discounted = await service.Get(string.Format(dish, "FixDishDiscount", 1, "D1") + "&operType=1&operValue=80&isSave=0&DishNoAndSpec=D1|&reason=熟客");

            Assert.False((bool)tooMany["State"]);
            Assert.True((bool)returned["State"] && (bool)presented["State"] && (bool)madeOut["State"] && (bool)discounted["State"]);
            Assert.False((bool)madeOutAgain["State"]);
            Assert.False((bool)belowLimit["State"]);
            var detail = await Detail("DO1");
            Assert.Equal(new[] { "D1:0:Y:50", "D2:1:N:0" }, detail["dishes"].Select(d => $"{d["dishNo"]}:{(int)(decimal)d["backNum"]}:{d["makeOut"]}:{(int)(decimal)d["amount"]}"));
            Assert.Equal(50m, (decimal)detail["cost"]);
        }

        [Fact]
        public async Task SharedTable_EachWayHasItsOwnBill_AndItsDishesAreChangedOnIt()
        {
            Table("SH1");
            var way1 = (string)(await Confirm("SH1", way: "1"))["Data"];
            var way2 = (string)(await Confirm("SH1", way: "2"))["Data"];
            const string dish = "api/Order/{0}?uuid=pad1&operId=001&tableNo=SH1&wayNo=2&billNo={1}&dishIntId=2&dishNo=D2";

            var returned = await service.Get(string.Format(dish, "ShareReturnOrderDish", way2) + "&orderQty=3&returnQty=3&reason=x");
            var presented = await service.Get(string.Format(dish, "SharePresentDish", way2) + "&presentFlag=Y&memo=x");
            var madeOut = await service.Get(string.Format(dish, "ShareDishMakeOut", way2));
            var priced = await service.Get(string.Format(dish, "ShareFixDishDiscount", way2).Replace("dishNo=D2", "DishNoAndSpec=D2") + "&operType=2&operValue=1&isSave=0&reason=x");

            Assert.NotEqual(way1, way2);
            Assert.True((bool)returned["State"] && (bool)presented["State"] && (bool)madeOut["State"] && (bool)priced["State"]);
            Assert.Equal("68.00|62.00", MobileShopStore.Scalar($"select string_agg(num_cost::text, '|' order by ch_wayno) from cybr_u_tmp_table where ch_billno in ('{way1}', '{way2}')"));
        }

        [Fact]
        public async Task ChangeDish_MovesPartOfADishToAnotherTable_BatchMovesAllOrNothing()
        {
            Table("CH1", "CH2", "CH3");
            await Confirm("CH1");
            await Confirm("CH2");

            var part = await service.Get("api/Order/ChangeDish?uuid=pad1&originalTableNo=CH1&newTableNo=CH2&dishIntId=2&dishNo=D2&num=1&operId=001");
            var toClosed = await service.Get("api/Order/ChangeDish?uuid=pad1&originalTableNo=CH1&newTableNo=CH3&dishIntId=2&dishNo=D2&num=1&operId=001");
            var shared = await service.Get("api/Order/ShareChangeDish?uuid=pad1&originalTableNo=CH2&originalWayNo=&originalBillNo=&newTableNo=CH1&newWayNo=&newBillNo=&dishIntId=3&dishNo=D2&num=&operId=001");
            var batch = new JObject { ["originalTableNo"] = "CH1", ["newTableNo"] = "CH2", ["operId"] = "001", ["dishes"] = new JArray(
                new JObject { ["dishIntId"] = "1", ["dishNo"] = "D1", ["num"] = "" }, new JObject { ["dishIntId"] = "2", ["dishNo"] = "D2", ["num"] = "9" }) };
            var tooMany = await service.Post("api/Order/BatchChangeDish", batch.ToString());
            batch["dishes"][1]["num"] = "2";
            var moved = await service.Post("api/Order/BatchChangeDish", batch.ToString());

            Assert.True((bool)part["State"] && (bool)shared["State"]);
            Assert.False((bool)toClosed["State"]);
            Assert.False((bool)tooMany["State"]);
            Assert.True((bool)moved["State"]);
            Assert.Equal(new[] { "D2:1" }, (await Detail("CH1"))["dishes"].Select(d => $"{d["dishNo"]}:{(int)(decimal)d["num"]}"));
            Assert.Equal(new[] { "D1:2", "D2:3", "D1:2", "D2:2" }, (await Detail("CH2"))["dishes"].Select(d => $"{d["dishNo"]}:{(int)(decimal)d["num"]}"));
        }
    }
}
