using System.Linq;
using System.Threading.Tasks;
using Xunit;

namespace Enterprise.Tests.MobileShop
{
    /// <summary>
    /// Queue numbers and meal pickup, called over HTTP as a handheld or a calling pad calls them. Each test uses queue
    /// types, tables and bills of its own.
    /// </summary>
    [Collection("MobileShop")]
    public class QueuingNumServiceTests
    {
        private readonly MobileShopServiceFixture service;

        public QueuingNumServiceTests(MobileShopServiceFixture service)
        {
            this.service = service;
            MobileShopStore.Ensure();
        }

        /// <summary>Numbers waiting today: {type}001 and {type}002 of a party of 2, then {type}003 already seated.</summary>
        private static void Queue(string type) =>
            MobileShopStore.Sql($"insert into cybr_u_queue (ch_queueno, ch_typeno, int_person) values ('{type}001', '{type}', 2), ('{type}002', '{type}', 2);"
                + $"insert into cybr_u_queue (ch_queueno, ch_typeno, int_person, ch_state) values ('{type}003', '{type}', 2, '2')");

        private static string QueueState(string number) => MobileShopStore.Scalar($"select ch_state || '|' || int_callcount || '|' || coalesce(ch_billno, '') || '|' || coalesce(ch_tableno, '') from cybr_u_queue where ch_queueno = '{number}'");

        [Fact]
        public async Task QuerQueuingList_ListsTheWaitingNumbersOfTheType()
        {
            Queue("QL");

            var result = await service.Get("api/QueuingNum/QuerQueuingList?uuid=pad1&tableType=QL");

            Assert.Equal(new[] { "QL001:0", "QL002:1" }, result["Data"].Select(r => $"{r["ch_queueno"]}:{r["int_wait"]}"));
        }

        [Fact]
        public async Task TakeQueuing_NumbersThePartyInTheTypeOfItsSize_AndRefusesABadPartySize()
        {
            MobileShopStore.Sql("insert into cybr_bt_queue_type values ('QS', '小桌', 101, 104), ('QT', '大桌', 105, 110)");

            var small = await service.Get("api/QueuingNum/TakeQueuing?uuid=pad1&phone=138&memberNo=M1&presonNum=103");
            var large = await service.Get("api/QueuingNum/TakeQueuing?uuid=pad1&phone=&memberNo=&presonNum=106");
            var small2 = await service.Get("api/QueuingNum/TakeQueuing?uuid=pad1&phone=&memberNo=&presonNum=101");
            var tooMany = await service.Get("api/QueuingNum/TakeQueuing?uuid=pad1&phone=&memberNo=&presonNum=999");
            var notANumber = await service.Get("api/QueuingNum/TakeQueuing?uuid=pad1&phone=&memberNo=&presonNum=abc");

            Assert.Equal(new[] { "QS001", "QT001", "QS002" }, new[] { small, large, small2 }.Select(r => (string)r["Data"]));
            Assert.Equal("138|M1", MobileShopStore.Scalar("select vch_mobile || '|' || vch_memberno from cybr_u_queue where ch_queueno = 'QS001'"));
            Assert.False((bool)tooMany["State"]);
            Assert.False((bool)notANumber["State"]);
        }

        [Fact]
        public async Task CallQueuing_CallsAWaitingNumber_NotASeatedOne()
        {
            Queue("QC");

            var called = await service.Get("api/QueuingNum/CallQueuing?uuid=pad1&tableType=QC&cellNo=QC001");
            await service.Get("api/QueuingNum/CallQueuing?uuid=pad1&tableType=QC&cellNo=QC001");
            var seated = await service.Get("api/QueuingNum/CallQueuing?uuid=pad1&tableType=QC&cellNo=QC003");

            Assert.True((bool)called["State"]);
            Assert.Equal("1|2||", QueueState("QC001"));
            Assert.False((bool)seated["State"]);
        }

        [Fact]
        public async Task OpernTableToQueuing_OpensABillOnAFreeTableForTheNumber()
        {
            Queue("QO");
            MobileShopStore.Sql("insert into cybr_bt_table (ch_tableno, vch_tablename) values ('QO1', 'QO1'), ('QO2', 'QO2'); update cybr_bt_table set ch_billno = 'BQO2' where ch_tableno = 'QO2'");

            var opened = await service.Get("api/QueuingNum/OpernTableToQueuing?uuid=pad1&cellNo=QO001&tableNo=QO1&presonNum=2&operId=001");
            var busy = await service.Get("api/QueuingNum/OpernTableToQueuing?uuid=pad1&cellNo=QO002&tableNo=QO2&presonNum=2&operId=001");

            var bill = (string)opened["Data"];
            Assert.Equal($"2|0|{bill}|QO1", QueueState("QO001"));
            Assert.Equal($"{bill}|2", MobileShopStore.Scalar("select ch_billno || '|' || int_person from cybr_bt_table where ch_tableno = 'QO1'"));
            Assert.Equal("1|2", MobileShopStore.Scalar($"select ch_state || '|' || int_person from cybr_u_tmp_table where ch_billno = '{bill}' and ch_tableno = 'QO1'"));
            Assert.False((bool)busy["State"]);
            Assert.Equal("0|0||", QueueState("QO002"));
        }

        [Fact]
        public async Task OpenTableToQueuingNew_SeatsTheNumberAtTheBillOpenOnTheTable()
        {
            Queue("QN");
            MobileShopStore.Sql("insert into cybr_u_tmp_table (ch_billno, ch_tableno) values ('BQN1', 'QN1')");

            var notOpen = await service.Get("api/QueuingNum/OpenTableToQueuingNew?uuid=pad1&billno=BQN9&cellNo=QN001&tableNo=QN1&presonNum=2&operId=001");
            var seated = await service.Get("api/QueuingNum/OpenTableToQueuingNew?uuid=pad1&billno=BQN1&cellNo=QN001&tableNo=QN1&presonNum=2&operId=001");
            var seatedBefore = await service.Get("api/QueuingNum/OpenTableToQueuingNew?uuid=pad1&billno=BQN1&cellNo=QN003&tableNo=QN1&presonNum=2&operId=001");

            Assert.False((bool)notOpen["State"]);
            Assert.True((bool)seated["State"]);
            Assert.False((bool)seatedBefore["State"]);
            Assert.Equal("2|0|BQN1|QN1", QueueState("QN001"));
        }

        [Fact]
        public async Task PassQueuing_PassesAWaitingNumberOnce()
        {
            Queue("QP");

            var passed = await service.Get("api/QueuingNum/PassQueuing?uuid=pad1&cellNo=QP002");
            var again = await service.Get("api/QueuingNum/PassQueuing?uuid=pad1&cellNo=QP002");

            Assert.True((bool)passed["State"]);
            Assert.False((bool)again["State"]);
            Assert.Equal("3|0||", QueueState("QP002"));
        }

        [Fact]
        public async Task PrintNo_HandsTheTicketToThePrintTasks()
        {
            Queue("QR");

            var result = await service.Get("api/QueuingNum/PrintNo?quequeno=QR002");

            Assert.Contains("号码：QR002", (string)result["Data"]);
            Assert.Contains("前面还有 1 桌", (string)result["Data"]);
            Assert.Equal("1", MobileShopStore.Scalar("select count(*) from cybr_u_print_task where vch_type = 'queue' and vch_content like '%QR002%'"));
        }

        /// <summary>Pickup numbers: {bill}1 made just now, {bill}2 made an hour ago, {bill}3 picked up just now.</summary>
        private static void Pickups(string bill) =>
            MobileShopStore.Sql($"insert into cybr_u_pickup (ch_billno, vch_getfoodno, dt_operdate) values ('{bill}1', '1', now()), ('{bill}2', '2', now() - interval '1 hour');"
                + $"insert into cybr_u_pickup (ch_billno, vch_getfoodno, ch_state, dt_pickup) values ('{bill}3', '3', '1', now())");

        [Fact]
        public async Task QueryNotPickUpData_ListsTheWaitingNumbersOfTheLastMinutes()
        {
            Pickups("PN");

            var result = await service.Get("api/QueuingNum/QueryNotPickUpData?minutes=30");

            var bills = result["Data"].Select(r => (string)r["bill_no"]).ToList();
            Assert.Contains("PN1", bills);
            Assert.DoesNotContain("PN2", bills);
            Assert.DoesNotContain("PN3", bills);
        }

        [Fact]
        public async Task QueryPickedUpData_ListsTheNumbersPickedUpInTheLastMinutes()
        {
            Pickups("PP");

            var result = await service.Get("api/QueuingNum/QueryPickedUpData?minutes=30");

            var bills = result["Data"].Select(r => (string)r["bill_no"]).ToList();
            Assert.Contains("PP3", bills);
            Assert.DoesNotContain("PP1", bills);
        }

        [Fact]
        public async Task CallToPickUp_CountsTheCalls()
        {
            Pickups("PC");

            await service.Post("api/QueuingNum/CallToPickUp?bill_no=PC1&table_no=&getfoodno=1");
            var result = await service.Post("api/QueuingNum/CallToPickUp?bill_no=PC1&table_no=&getfoodno=1");

            Assert.True((bool)result["State"]);
            Assert.Equal("0|2", MobileShopStore.Scalar("select ch_state || '|' || int_callcount from cybr_u_pickup where ch_billno = 'PC1'"));
        }

        [Fact]
        public async Task PickedUpMeal_MarksTheNumberPickedUpOnce()
        {
            Pickups("PM");

            var picked = await service.Post("api/QueuingNum/PickedUpMeal?bill_no=PM1&table_no=&getfoodno=1");
            var again = await service.Post("api/QueuingNum/PickedUpMeal?bill_no=PM1&table_no=&getfoodno=1");

            Assert.True((bool)picked["State"]);
            Assert.False((bool)again["State"]);
            Assert.Equal("1", MobileShopStore.Scalar("select ch_state from cybr_u_pickup where ch_billno = 'PM1'"));
        }
    }
}
