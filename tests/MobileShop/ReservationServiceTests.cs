using System;
using System.Linq;
using System.Threading.Tasks;
using Xunit;

namespace Enterprise.Tests.MobileShop
{
    /// <summary>
    /// Table reservations, local and from WCT3, called over HTTP as a handheld calls them. Each test books tables and
    /// days of its own.
    /// </summary>
    [Collection("MobileShop")]
    public class ReservationServiceTests
    {
        private readonly MobileShopServiceFixture service;

        public ReservationServiceTests(MobileShopServiceFixture service)
        {
            this.service = service;
            MobileShopStore.Ensure();
        }

        private static void Tables(params string[] tableNos) =>
            MobileShopStore.Sql("insert into cybr_bt_table (ch_tableno, vch_tablename) values " + string.Join(", ", tableNos.Select(t => $"('{t}', '{t}')")));

        /// <summary>A booking {no} of the table on the day, dinner, for 3 guests arriving at 18:00.</summary>
        private static void Booking(string no, string tableNo, string day, string wct3No = null) =>
            MobileShopStore.Sql("insert into cybr_u_reserve (ch_reserveno, ch_tableno, dt_resdate, ch_shibie, vch_name, int_person, dt_arrive, dt_save, vch_wct3_resno) "
                + $"values ('{no}', {(tableNo == null ? "null" : "'" + tableNo + "'")}, '{day}', '1', '张三', 3, '{day} 18:00', '{day} 18:30', {(wct3No == null ? "null" : "'" + wct3No + "'")})");

        private static string Reserve(string no) =>
            MobileShopStore.Scalar($"select coalesce(ch_tableno, '') || '|' || ch_shibie || '|' || ch_state || '|' || coalesce(ch_billno, '') from cybr_u_reserve where ch_reserveno = '{no}'");

        [Fact]
        public async Task QuerReservationListData_ListsTheDaysBookings_WithCode400WhileWct3OnesWaitForATable()
        {
            Booking("L1", "L1", "2030-01-01");
            Booking("L2", null, "2030-01-01", "WL2");
            Booking("L3", "L1", "2030-01-02");

            var withWct3 = await service.Get("api/Reservation/QuerReservationListData?uuid=pad1&querDate=2030-01-01&queryType=");
            var localOnly = await service.Get("api/Reservation/QuerReservationListData?uuid=pad1&querDate=2030-01-02&queryType=");

            Assert.Equal(new[] { "L1", "L2" }, withWct3["Data"].Select(r => (string)r["reservano"]).OrderBy(n => n));
            Assert.Equal("400", (string)withWct3["Code"]);
            Assert.Equal("200", (string)localOnly["Code"]);
        }

        [Fact]
        public async Task QuerReservationListData_DueAndOverdue()
        {
            var now = DateTime.Now;
            MobileShopStore.Sql("insert into cybr_u_reserve (ch_reserveno, ch_tableno, dt_resdate, ch_shibie, int_person, dt_arrive, dt_save) values "
                + $"('D1', 'D1', current_date, '0', 2, '{now.AddMinutes(-10):s}', '{now.AddMinutes(20):s}'), ('D2', 'D2', current_date, '0', 2, '{now.AddMinutes(-90):s}', '{now.AddMinutes(-60):s}')");

            var due = await service.Get("api/Reservation/QuerReservationListData?uuid=pad1&querDate=&queryType=queryDueTo");
            var overdue = await service.Get("api/Reservation/QuerReservationListData?uuid=pad1&querDate=&queryType=queryOverdue");

            Assert.Contains("D1", due["Data"].Select(r => (string)r["reservano"]));
            Assert.DoesNotContain("D2", due["Data"].Select(r => (string)r["reservano"]));
            Assert.Contains("D2", overdue["Data"].Select(r => (string)r["reservano"]));
            Assert.DoesNotContain("D1", overdue["Data"].Select(r => (string)r["reservano"]));
        }

        [Fact]
        public async Task QuerReservationTableData_ListsEveryTableOrTheBookedOnes()
        {
            Tables("TB1", "TB2");
            Booking("TB1", "TB1", "2030-02-01");

            var byTable = await service.Get("api/Reservation/QuerReservationTableData?uuid=pad1&busType=tablebus&querDate=2030-02-01");
            var booked = await service.Get("api/Reservation/QuerReservationTableData?uuid=pad1&busType=&querDate=2030-02-01");

            Assert.Contains("TB2", byTable["Data"].Select(r => (string)r["tableno"]));
            Assert.Equal("TB1", (string)byTable["Data"].Single(r => (string)r["tableno"] == "TB1")["reservano"]);
            Assert.Equal("TB1", (string)booked["Data"].Single()["tableno"]);
        }

        [Fact]
        public async Task Reservation_BooksTheMealOfTheArrivalTime_OnceATable()
        {
            Tables("RV1");

            var dinner = await service.Get("api/Reservation/Reservation?uuid=pad1&tableNo=RV1&resDate=2030-03-01&city=&resPresonName=李&resPhone=137&presonNum=4&arriveDate=2030-03-01 18:30&saveDate=&operId=001&memo=靠窗");
            var again = await service.Get("api/Reservation/Reservation?uuid=pad1&tableNo=RV1&resDate=2030-03-01&city=&resPresonName=王&resPhone=136&presonNum=2&arriveDate=2030-03-01 19:00&saveDate=&operId=001&memo=");
            var badParty = await service.Get("api/Reservation/Reservation?uuid=pad1&tableNo=RV1&resDate=2030-03-02&city=&resPresonName=王&resPhone=136&presonNum=x&arriveDate=&saveDate=&operId=001&memo=");

            var no = (string)dinner["Data"];
            Assert.Equal("RV1|1|0|", Reserve(no));
            Assert.Equal("2030-03-01 19:00:00|4|靠窗", MobileShopStore.Scalar($"select dt_save || '|' || int_person || '|' || vch_memo from cybr_u_reserve where ch_reserveno = '{no}'"));
            Assert.False((bool)again["State"]);
            Assert.False((bool)badParty["State"]);
        }

        [Fact]
        public async Task ReservationNew_BooksWithTheTimeToShowIt()
        {
            Tables("RN1");

            var lunch = await service.Get("api/Reservation/ReservationNew?uuid=pad1&tableNo=RN1&resDate=2030-03-05&city=&resPresonName=王&resPhone=136&presonNum=2&arriveDate=11:30&saveDate=2030-03-05 12:30&showResInfoTime=2030-03-05 10:00&operId=001&memo=");

            var no = (string)lunch["Data"];
            Assert.Equal("RN1|0|0|", Reserve(no));
            Assert.Equal("2030-03-05 11:30:00|2030-03-05 12:30:00|2030-03-05 10:00:00",
                MobileShopStore.Scalar($"select dt_arrive || '|' || dt_save || '|' || dt_showinfo from cybr_u_reserve where ch_reserveno = '{no}'"));
        }

        [Fact]
        public async Task ReservationCheck_TellsWhetherTheTablesMealIsFree()
        {
            Booking("CK1", "CK1", "2030-04-01");

            var booked = await service.Get("api/Reservation/ReservationCheck?tableNo=CK1&resDate=2030-04-01&shibie=1&operId=001");
            var lunch = await service.Get("api/Reservation/ReservationCheck?tableNo=CK1&resDate=2030-04-01&shibie=0&operId=001");

            Assert.False((bool)booked["State"]);
            Assert.True((bool)lunch["State"]);
        }

        [Fact]
        public async Task ReservationCancelCheck_AnswersTheBookingToCancel()
        {
            Booking("CC1", "CC1", "2030-04-02");

            var booked = await service.Get("api/Reservation/ReservationCancelCheck?tableNo=CC1&resDate=2030-04-02&shibie=1&operId=001");
            var none = await service.Get("api/Reservation/ReservationCancelCheck?tableNo=CC1&resDate=2030-04-03&shibie=1&operId=001");

            Assert.Equal("CC1", (string)booked["Data"]["reservano"]);
            Assert.False((bool)none["State"]);
        }

        [Fact]
        public async Task ReservationOperTable_OpensABillForTheBookedParty()
        {
            Tables("OT1", "OT2");
            Booking("OT1", "OT1", "2030-05-01");
            Booking("OT2", "OT2", "2030-05-01");
            MobileShopStore.Sql("update cybr_bt_table set ch_lockflag = 'Y' where ch_tableno = 'OT2'");

            var opened = await service.Get("api/Reservation/ReservationOperTable?uuid=pad1&tableNo=OT1&reservaNo=OT1&operId=001");
            var locked = await service.Get("api/Reservation/ReservationOperTable?uuid=pad1&tableNo=OT2&reservaNo=OT2&operId=001");

            var bill = (string)opened["Data"];
            Assert.Equal($"OT1|1|1|{bill}", Reserve("OT1"));
            Assert.Equal($"{bill}|3", MobileShopStore.Scalar("select ch_billno || '|' || int_person from cybr_bt_table where ch_tableno = 'OT1'"));
            Assert.False((bool)locked["State"]);
            Assert.Equal("OT2|1|0|", Reserve("OT2"));
        }

        [Fact]
        public async Task CancelReservation_CancelsABookingOnce()
        {
            Booking("CR1", "CR1", "2030-06-01");

            var cancelled = await service.Get("api/Reservation/CancelReservation?uuid=pad1&reservaNo=CR1&operId=001&reson=改期");
            var again = await service.Get("api/Reservation/CancelReservation?uuid=pad1&reservaNo=CR1&operId=001&reson=改期");

            Assert.True((bool)cancelled["State"]);
            Assert.False((bool)again["State"]);
            Assert.Equal("2|改期", MobileShopStore.Scalar("select ch_state || '|' || vch_reason from cybr_u_reserve where ch_reserveno = 'CR1'"));
        }

        [Fact]
        public async Task CancelWct3Reservation_CancelsByTheWct3Number()
        {
            Booking("CW1", null, "2030-06-02", "W-CW1");

            var cancelled = await service.Get("api/Reservation/CancelWct3Reservation?uuid=pad1&wct3ResNo=W-CW1&operId=001&reson=no");

            Assert.True((bool)cancelled["State"]);
            Assert.Equal("|1|2|", Reserve("CW1"));
        }

        [Fact]
        public async Task Wct3ReservationToLocalRes_PutsItOnAFreeTableOnce()
        {
            Tables("WL1", "WL2");
            Booking("WL1", "WL1", "2030-07-01");
            Booking("WC1", null, "2030-07-01", "W-WC1");

            var booked = await service.Get("api/Reservation/Wct3ReservationToLocalRes?uuid=pad1&wct3ResNo=W-WC1&tableNo=WL1&operId=001");
            var converted = await service.Get("api/Reservation/Wct3ReservationToLocalRes?uuid=pad1&wct3ResNo=W-WC1&tableNo=WL2&operId=001");
            var again = await service.Get("api/Reservation/Wct3ReservationToLocalRes?uuid=pad1&wct3ResNo=W-WC1&tableNo=WL1&operId=001");

            Assert.False((bool)booked["State"]);
            Assert.Equal("WC1", (string)converted["Data"]);
            Assert.False((bool)again["State"]);
            Assert.Equal("WL2|1|0|", Reserve("WC1"));
        }

        [Fact]
        public async Task QueryReservationSettingInfo_AnswersTheSettings()
        {
            var result = await service.Get("api/Reservation/QueryReservationSettingInfo");

            Assert.Equal("15", (string)result["Data"]["reserve_dinner_hour"]);
            Assert.Equal("30", (string)result["Data"]["reserve_keep_minutes"]);
        }
    }
}
