using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using EVMETOR.Client.Common;
using EVMETOR.Middleware;
using Enterprise.Tests.Common;
using PRIVATO.Serivce;
using Xunit;

namespace Enterprise.Tests.Privato
{
    /// <summary>
    /// The ordering commands of the handheld protocol (OrderService) on table A03's open bill B0001 of the example
    /// data, which holds 宫保鸡丁 (dcb 101) and 麻婆豆腐 (102); 拍黄瓜 (201) has 2 left before it is sold out.
    /// </summary>
    [Collection("Privato")]
    public class PrivatoOrderTests
    {
        private const string Database = "privato_order_tests";
        private static readonly string TxtPath = Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "TXT");

        public PrivatoOrderTests()
        {
            TestDatabases.CreateFresh(Database, "db/store.sql", "001_PRIVATO/example/seed.sql");
            Npgsql.NpgsqlConnection.ClearAllPools();
            GlobalConfig.Current.PGSQLConnectionStrings = "Host=127.0.0.1;Username=pos;Password=pos;Database=" + Database;
            ClientConfig.Current.SetSetting("PosMode", "TABLE");
            Directory.CreateDirectory(TxtPath);
            Send("DL   001", "           0001 123");
        }

        private static List<string> Send(params string[] lines)
        {
            File.Delete(Path.Combine(TxtPath, "R1.TXT"));
            File.WriteAllLines(Path.Combine(TxtPath, "T1.TXT"), lines, Encoding.Default);
            DCBService.Instance.Receive(1);
            var reply = File.ReadAllText(Path.Combine(TxtPath, "R1.TXT"), Encoding.Default);
            return reply.Split('\n').Select(l => l.EndsWith("\r") ? l.Substring(0, l.Length - 1) : l).Where(l => l != "").ToList();
        }

        /// <summary>A dish line of an order: table, dish, quantity, taste codes, package, wait flag, flow, count, persons.</summary>
        private static string Dish(string dish, string qty, string taste = "", string package = "", string flow = "1")
        {
            return string.Format("{0,-7} {1,-5} {2,-4} {3,-12} {4,-2} {5,-1} {6,-8} {7,-4} {8,-2}", "A03", dish, qty, taste, package, "N", flow, "1", "4");
        }

        private static List<string> Order(string remark, params string[] dishes)
        {
            return Send(new[] { "DC   001", string.Format("{0,-7} {1,-10} {2}", "A03", "04", remark) }.Concat(dishes).ToArray());
        }

        private static List<string> Rows(string sql)
        {
            var table = new EVMETOR.Middleware.Data.PGSqlHelper(GlobalConfig.Current.PGSQLConnectionStrings).ExecuteQueryAsDataTable(sql);
            return table.Rows.Cast<System.Data.DataRow>().Select(r => string.Join(" ", r.ItemArray.Select(v => v.ToString().Trim()))).ToList();
        }

        [Fact]
        public void OrderDishes_PlainAPackageAndATasteNote_GoIntoTheOpenBill()
        {
            Assert.Equal("点菜成功", Order("002", Dish("00101", "2", "001"), Dish("00102", "1"))[1]);
            Assert.Equal("点菜成功", Order("", Dish("00101", "1", "", "91", "2"), Dish("00201", "1", "", "91", "3"))[1]);
            Assert.Equal(new[] { "3 10001 2.00 38.00 N", "4 10002 1.00 28.00 N", "5 90001 1.00 88.00 P", "6 10001 1.00 0.00 Y", "7 20001 1.00 0.00 Y" },
                Rows("select int_id, ch_dishno, num_num, num_price, ch_suitflag from cybr_u_tmp_orderdish where ch_billno = 'B0001' and int_id > 2 order by int_id"));
            Assert.Equal(new[] { "0 3 不要葱", "3 1 少辣" }, Rows("select int_id, ch_type, vch_print_memo from cybr_u_orderdish_memo order by int_id"));
            Assert.Equal(new[] { "258.00" }, Rows("select num_cost from cybr_u_tmp_table where ch_billno = 'B0001'"));
            Assert.Equal(new[] { "1.00" }, Rows("select num_num from cybr_bt_dish_warn where ch_dishno = '20001'"));

            Assert.Equal(new[] { "点菜失败：", "菜品[999]不存在" }, Order("", Dish("00999", "1")).Skip(1));
            Assert.Equal(new[] { "点菜失败：", "拍黄瓜已沽清，余1" }, Order("", Dish("00201", "2")).Skip(1));
            Assert.Contains("未开台", Send("DC   001", string.Format("{0,-7} {1,-10} ", "A01", "04"), Dish("00101", "1").Replace("A03", "A01"))[2]);
        }

        [Fact]
        public void ReturnDish_TakesTheQuantityBack_ButNotMoreThanWasOrdered()
        {
            Assert.Equal(new[] { "TC   001", "A03台退菜成功", "宫保鸡丁 数量1.00已退" }, Send("TC   001", "A03     00101      1        0000 1         "));
            Assert.Equal(new[] { "1.00 上菜太慢" }, Rows("select num_back, vch_reason from cybr_u_tmp_orderdish where ch_dishno = '10001'"));
            Assert.Equal(new[] { "28.00" }, Rows("select num_cost from cybr_u_tmp_table where ch_billno = 'B0001'"));
            Assert.Equal("\r退菜数量超过点菜数量1", Send("TC   001", "A03     00102      2        0000 1         ")[1]);
        }

        [Fact]
        public void PresentDish_MakesTheDishAGift_OutOfTheAmount()
        {
            Assert.Equal(new[] { "ZC   001", "\rA03台菜品赠送成功！" }, Send("ZC   001", string.Format("{0,-7} {1,-10} {2,-8} {3,-4} {4,-7} {5,-8}", "A03", "00102", "", "", "0000000", "老顾客")));
            Assert.Equal(new[] { "Y 老顾客" }, Rows("select ch_presentflag, vch_reason from cybr_u_tmp_orderdish where ch_dishno = '10002'"));
            Assert.Equal(new[] { "38.00" }, Rows("select num_cost from cybr_u_tmp_table where ch_billno = 'B0001'"));
            Assert.Equal(new[] { "A03台菜品赠送失败！", "无可赠送的菜品" }, Send("ZC   001", string.Format("{0,-7} {1,-10} {2,-8} {3,-4} {4,-7} {5,-8}", "A03", "00102", "", "", "", "")).Skip(1));
        }

        [Fact]
        public void Rush_ADishAClassAndTheWholeTable_MarksTheRowsForTheKitchen()
        {
            Assert.Equal(new[] { "CPCC 001", "A03台催菜成功", "已经通知厨房！" }, Send("CPCC 001", "A03     00101"));
            DCBService.IDMappingList.RemoveAll(x => x.TxtType == "lb");
            DCBService.IDMappingList.Add(new PRIVATO.Model.DCBTxtIDs { TxtType = "lb", NewID = 1, SourceID = "01" });
            Assert.Equal("A03台催菜成功", Send("CLCC 001", "A03     01        ")[1]);
            Assert.Equal("A03台催菜成功", Send("ZZCC 001", "A03    ")[1]);
            Assert.Equal(new[] { "10001 3", "10002 2" }, Rows("select ch_dishno, int_hasten from cybr_u_tmp_orderdish order by ch_dishno"));
            Assert.Equal(new[] { "A01台催菜失败", "请确认是否已开台或点菜" }, Send("ZZCC 001", "A01    ").Skip(1));
        }

        [Fact]
        public void MarkServed_MarksOneRowOfTheDish_UntilAllAreServed()
        {
            Assert.Equal("A03台  划菜成功^_^", Send("GT   001", "A03     00101")[1].TrimStart('\r'));
            Assert.Equal(new[] { "Y" }, Rows("select ch_outflag from cybr_u_tmp_orderdish where ch_dishno = '10001'"));
            Assert.Equal(new[] { "A03台划菜失败", "菜品[101]未点或已全部划菜" }, Send("GT   001", "A03     00101").Skip(1));
        }

        [Fact]
        public void SoldOutList_NamesWhatIsLeft()
        {
            Assert.Equal(new[] { "GQLB 001", "沽清共1个:", "拍黄瓜(余2)" }, Send("GQLB 001"));
        }
    }
}
