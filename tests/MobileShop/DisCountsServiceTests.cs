using System.Linq;
using System.Threading.Tasks;
using Xunit;

namespace Enterprise.Tests.MobileShop
{
    /// <summary>Discounts, vouchers and sold-out warnings, called over HTTP as a handheld calls them; each test uses tables of its own.</summary>
    [Collection("MobileShop")]
    public class DisCountsServiceTests
    {
        private readonly MobileShopServiceFixture service;

        public DisCountsServiceTests(MobileShopServiceFixture service)
        {
            this.service = service;
            OrderServiceTests.Seed();
        }

        private async Task<string> Ordered(string table)
        {
            OrderServiceTests.Table(table);
            return (string)(await service.Post("api/Order/Confirm", OrderServiceTests.Order(table)))["Data"];
        }

        private static string Cost(string bill) => MobileShopStore.Scalar($"select num_cost from cybr_u_tmp_table where ch_billno = '{bill}'");

        [Fact]
        public async Task WholeAndProject_DiscountTheBillWithinTheOperatorsLimit_ClearDisCountsTakesThemOff()
        {
            var bill = await Ordered("DW1");
            MobileShopStore.Sql("insert into cybr_bt_dis_project values ('PT2', '米饭八折', 80, 'T2')");

            var belowLimit = await service.Get($"api/DisCounts/Whole?uuid=pad1&billno={bill}&tableno=DW1&int_discount=70&as_reason=x&operId=001&memberno=");
            var unknownOperator = await service.Get($"api/DisCounts/Whole?uuid=pad1&billno={bill}&tableno=DW1&int_discount=90&as_reason=x&operId=999&memberno=");
            var whole = await service.Get($"api/DisCounts/Whole?uuid=pad1&billno={bill}&tableno=DW1&int_discount=90&as_reason=熟客&operId=001&memberno=");
            var wholeCost = Cost(bill);
            await service.Get($"api/DisCounts/ClearDisCounts?uuid=pad1&tableno=DW1&kind=1&operId=001");
            var clearedCost = Cost(bill);
            var project = await service.Get($"api/DisCounts/Project?uuid=pad1&billno={bill}&tableno=DW1&projectno=PT2&as_reason=x&operId=001&memberno=");

            Assert.False((bool)belowLimit["State"]);
            Assert.False((bool)unknownOperator["State"]);
            Assert.True((bool)whole["State"] && (bool)project["State"]);
            Assert.Equal("61.40", wholeCost);
            Assert.Equal("68.00", clearedCost);
            Assert.Equal("66.80", Cost(bill));
        }

        [Fact]
        public async Task CheckLimit_AnswersWhetherTheOperatorMayGiveTheRate()
        {
            var allowed = await service.Get("api/DisCounts/CheckLimit?uuid=pad1&num_discount=80&operId=001");
            var refused = await service.Get("api/DisCounts/CheckLimit?uuid=pad1&num_discount=79&operId=001");

            Assert.True((bool)allowed["State"]);
            Assert.False((bool)refused["State"]);
        }

        [Fact]
        public async Task CheckVoucher_TakesAnUnusedVoucherWhoseLowestSpendIsReached()
        {
            MobileShopStore.Sql("insert into cybr_u_voucher (ch_ticketno, num_amount, num_minamount, dt_end, ch_state) values "
                + "('V1', 10, 50, now() + interval '1 day', '0'), ('V2', 10, 0, now() - interval '1 day', '0'), ('V3', 10, 0, null, '1')");

            var valid = await service.Get("api/DisCounts/CheckVoucher?uuid=pad1&costAmount=50&ticketNo=V1");
            var tooLittle = await service.Get("api/DisCounts/CheckVoucher?uuid=pad1&costAmount=49&ticketNo=V1");
            var expired = await service.Get("api/DisCounts/CheckVoucher?uuid=pad1&costAmount=50&ticketNo=V2");
            var used = await service.Get("api/DisCounts/CheckVoucher?uuid=pad1&costAmount=50&ticketNo=V3");

            Assert.Equal(10m, (decimal)valid["Data"]["amount"]);
            Assert.False((bool)tooLittle["State"] || (bool)expired["State"] || (bool)used["State"]);
        }

        [Fact]
        public async Task DishWarn_AddQueryPageAndCancel()
        {
            MobileShopStore.Sql("insert into cybr_bt_dish (ch_dishno, vch_dishname) select 'W' || lpad(i::text, 2, '0'), '预警菜' || i from generate_series(1, 21) i");
            for (var i = 1; i <= 21; i++)
                await service.Get($"api/DishWarn/AddWarn?uuid=pad1&dishNo=W{i:00}&dishSpec=&beginDate=11&endDate=22&num_warn={i}&num_warn_inform=1&operId=001");
            var badHours = await service.Get("api/DishWarn/AddWarn?uuid=pad1&dishNo=W01&dishSpec=&beginDate=22&endDate=11&num_warn=1&num_warn_inform=1&operId=001");
            var noDish = await service.Get("api/DishWarn/AddWarn?uuid=pad1&dishNo=W99&dishSpec=&beginDate=11&endDate=22&num_warn=1&num_warn_inform=1&operId=001");

            var all = await service.Get("api/DishWarn/Query?uuid=pad1");
            var secondPage = await service.Get("api/DishWarn/PagenationQuery?uuid=pad1&page_index=1");
            var cancelled = await service.Get("api/DishWarn/Cancel?uuid=pad1&dishNo=W01&dishSpec=&operId=001");
            var cancelledAgain = await service.Get("api/DishWarn/Cancel?uuid=pad1&dishNo=W01&dishSpec=&operId=001");

            Assert.False((bool)badHours["State"] || (bool)noDish["State"]);
            Assert.Equal(21, all["Data"].Count(w => ((string)w["dishNo"]).StartsWith("W")));
            Assert.Equal("预警菜1", (string)all["Data"].First(w => (string)w["dishNo"] == "W01")["dishName"]);
            Assert.Contains("W21", secondPage["Data"].Select(w => (string)w["dishNo"]));
            Assert.True((bool)cancelled["State"]);
            Assert.False((bool)cancelledAgain["State"]);
            Assert.Equal("0", MobileShopStore.Scalar("select count(*) from cybr_bt_dish_warn where ch_dishno = 'W01'"));
        }
    }
}
