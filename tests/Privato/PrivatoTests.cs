using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using EVMETOR;
using EVMETOR.Client.Common;
using EVMETOR.Middleware;
using EVMETOR.Mobile.Common.Business;
using Enterprise.Tests.Common;
using PRIVATO;
using PRIVATO.Forms;
using PRIVATO.Serivce;
using Xunit;

namespace Enterprise.Tests.Privato
{
    /// <summary>
    /// The PRIVATO plug-in (001) as its host runs it: terminal requests T{n}.TXT answered in R{n}.TXT by
    /// DCBService.Receive, on a fresh store database with the example's data (tables A03 and A04 open).
    /// </summary>
    [Collection("Privato")]
    public class PrivatoTests
    {
        private const string Database = "privato_tests";
        private static readonly string TxtPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "TXT");
        private readonly List<string> asked = new List<string>();

        public PrivatoTests()
        {
            TestDatabases.CreateFresh(Database, "db/store.sql", "001_PRIVATO/example/seed.sql");
            Npgsql.NpgsqlConnection.ClearAllPools();
            GlobalConfig.Current.PGSQLConnectionStrings = "Host=127.0.0.1;Username=pos;Password=pos;Database=" + Database;
            ClientConfig.Current.BranchNo = "0001";
            ClientConfig.Current.OwnerBranch.VchCompany = "示例酒楼";
            ClientConfig.Current.SetSetting("PosMode", "TABLE");
            MobileHelper.OpenTable = j => Keep("OpenTable " + j);
            MobileHelper.ChangeTable = (j, oper) => { Keep("ChangeTable " + j); return ""; };
            MobileHelper.MergeTable = j => { Keep("MergeTable " + j); return ""; };
            MobileHelper.BillPrint = j => Keep("BillPrint " + j["paramsStr"]);
            MobileHelper.ReservePrintBill = j => Keep("ReservePrintBill " + j["paramsStr"]);
            Directory.CreateDirectory(TxtPath);
        }

        private bool Keep(string request)
        {
            asked.Add(request.Replace("\r", "").Replace("\n", "").Replace(" ", ""));
            return true;
        }

        private static List<string> Send(int n, params string[] lines)
        {
            File.Delete(Path.Combine(TxtPath, "R" + n + ".TXT"));
            File.WriteAllLines(Path.Combine(TxtPath, "T" + n + ".TXT"), lines, Encoding.Default);
            DCBService.Instance.Receive(n);
            // One reply line a WriteLine; a line may itself hold carriage returns.
            var reply = File.ReadAllText(Path.Combine(TxtPath, "R" + n + ".TXT"), Encoding.Default);
            return reply.Split('\n').Select(l => l.EndsWith("\r") ? l.Substring(0, l.Length - 1) : l).Where(l => l != "").ToList();
        }

        private static string Login(string operCode = "0001", string password = "123")
        {
            return Send(1, "DL   001", "           " + operCode + " " + password)[1];
        }

        private static string Scalar(string sql)
        {
            return new EVMETOR.Middleware.Data.PGSqlHelper(GlobalConfig.Current.PGSQLConnectionStrings).ExecuteQueryAsSingle(sql).TryStr();
        }

        private static string DlFile(int n, string line)
        {
            File.WriteAllText(Path.Combine(TxtPath, "DL.TXT"), line + "\r\n", Encoding.Default);
            DCBService.Instance.Receive(n);
            return File.ReadAllText(Path.Combine(TxtPath, "DL.TXT"), Encoding.Default).Trim();
        }

        [Fact]
        public void Window_ReceivesTheBridgesMessage_SwitchesTheServiceOnAndOff_AndClosesOnEsc()
        {
            File.Delete(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "HidePara.ini"));
            File.WriteAllBytes(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "WX.exe"), new byte[0]);
            var form = new FrmPRIVATOMain();
            form.Show();
            Assert.True(File.Exists(Path.Combine(TxtPath, "基站.TXT")));
            Login();

            File.WriteAllLines(Path.Combine(TxtPath, "T1.TXT"), new[] { "THKX 001", "A03 " }, Encoding.Default);
            File.Delete(Path.Combine(TxtPath, "R1.TXT"));
            var message = Message.Create(form.Handle, FrmPRIVATOMain.LOGINFORM_MSG, IntPtr.Zero, new IntPtr(1));
            typeof(Control).GetMethod("WndProc", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(form, new object[] { message });
            Assert.EndsWith("占用", File.ReadAllText(Path.Combine(TxtPath, "R1.TXT"), Encoding.Default).Trim());

            var toggle = form.Controls.Find("pbDCBServiceStart", true).Single();
            var click = typeof(Control).GetMethod("OnClick", BindingFlags.Instance | BindingFlags.NonPublic);
            click.Invoke(toggle, new object[] { EventArgs.Empty });
            Assert.True(form._IsServiceStart);
            Assert.Equal("1", CommFunc.GetHideParaValue("PRIVATOStart", "", "para"));
            click.Invoke(toggle, new object[] { EventArgs.Empty });
            Assert.Equal("0", CommFunc.GetHideParaValue("PRIVATOStart", "", "para"));

            var esc = typeof(FrmPRIVATOMain).GetMethod("ProcessCmdKey", BindingFlags.Instance | BindingFlags.NonPublic);
            var keyMessage = new Message();
            Assert.True((bool)esc.Invoke(form, new object[] { keyMessage, Keys.Escape }));
            Assert.True(form.IsDisposed);
        }

        [Fact]
        public void SeriesDialog_SavesTheChosenSeries_AndTheExportFollowsIt()
        {
            using (var dialog = new FrmChooseType())
            {
                dialog.Show();
                var list = dialog.Controls.OfType<CheckedListBox>().Single();
                Assert.Equal(new[] { true, true, false }, Enumerable.Range(0, 3).Select(list.GetItemChecked));
                list.SetItemChecked(0, false);
                dialog.Controls.OfType<Button>().Single().PerformClick();
            }
            Assert.Equal("02", Scalar("select vch_value from cybr_sys_parameter where vch_parameter = 'dcb_download_series_bl'"));
            DlFile(11, "0001");
            Assert.Equal(new[] { "01凉菜" }, File.ReadAllLines(Path.Combine(TxtPath, "菜品类别表.TXT"), Encoding.Default));
        }

        [Fact]
        public void ParameterDialog_ShowsTheSystemPasswordPlain_AndSavesItEncrypted()
        {
            using (var dialog = new FrmGeneralSetting())
            {
                dialog.Show();
                var grid = dialog.Controls.OfType<DataGridView>().Single();
                var password = grid.Rows.Cast<DataGridViewRow>().Single(r => (string)r.Cells[0].Value == "bl_system_password");
                Assert.Equal("8888", password.Cells[1].Value);
                password.Cells[1].Value = "6666";
                dialog.Controls.OfType<Button>().Single().PerformClick();
            }
            Assert.NotEqual("6666", Scalar("select vch_value from cybr_sys_parameter where vch_parameter = 'bl_system_password'"));
            Assert.Equal("0 密码错误", Login("0000", "8888"));
            Assert.Equal("1 system", Login("0000", "6666"));
        }

        [Fact]
        public void TerminalLogin_BindsTheOperator_OnlyWithTheRightPassword()
        {
            File.Delete(Path.Combine(TxtPath, "login.txt"));
            Assert.Equal("0 工号错误", Login("0009", "123"));
            Assert.Equal("0 密码错误", Login("0001", "999"));
            Assert.Equal("\r\r  请先登录工号 ^_^", Send(3, "THKX 003", "A03 ")[1]);
            Assert.Equal("1 张三", Login());
            // The bindings are saved in the background, to the file that StartDCBExe reloads them from.
            string saved = "";
            for (int i = 0; i < 50 && !saved.Contains("\"OperCode\":\"0001\""); i++, System.Threading.Thread.Sleep(100))
                saved = File.Exists(Path.Combine(TxtPath, "login.txt")) ? File.ReadAllText(Path.Combine(TxtPath, "login.txt"), Encoding.Default) : "";
            Assert.Contains("\"OperCode\":\"0001\"", saved);
        }

        [Fact]
        public void LoginFile_IsAnsweredOneForTheRightPasswordAndZeroOtherwise()
        {
            Assert.Equal("1", DlFile(10, "0001 123"));
            Assert.Equal("0", DlFile(10, "0001 999"));
            Assert.Equal("0", DlFile(10, "0009 123"));
            // a line without a password fails, and the logins after it are still answered
            Assert.ThrowsAny<ArgumentOutOfRangeException>(() => DlFile(10, "0001"));
            Assert.Equal("1", DlFile(10, "0001 123"));
        }

        [Fact]
        public void MasterDataExport_WritesTheTenFilesInFixedWidths()
        {
            Assert.Equal("1", DlFile(11, "0001"));
            var files = new[] { "酒店名称", "菜品类别表", "客户要求表", "菜品表", "菜品套餐表", "菜品套餐内容表", "推荐菜品表", "推荐菜品内容表", "包房名称表", "退菜理由表" };
            foreach (var file in files)
                Assert.True(File.Exists(Path.Combine(TxtPath, file + ".TXT")), file);
            Func<string, string[]> read = name => File.ReadAllLines(Path.Combine(TxtPath, name + ".TXT"), Encoding.Default);
            Assert.Equal(new[] { "示例酒楼" }, read("酒店名称"));
            Assert.Equal(new[] { "01热菜", "02凉菜" }, read("菜品类别表"));
            var dish = read("菜品表").Single(l => l.Contains("宫保鸡丁"));
            Assert.StartsWith("0010101宫保鸡丁", dish);
            Assert.Equal(28, dish.GetSubStr(28).GetByteCount());
            Assert.Equal("宫保鸡丁            ", dish.Substring(7).GetSubStr(20));
            Assert.Equal(new[] { "91双人套餐" }, read("菜品套餐表").Select(l => l.Substring(0, 6)));
            Assert.Equal(2, read("菜品套餐内容表").Length);
            Assert.Contains("lb,1,01", read("ID对照表"));
        }

        [Fact]
        public void OpenTable_HandsTheTableToTheHost_UnlessItIsOpenOrTheWaiterUnknown()
        {
            Login();
            Assert.Equal("\r  A01开台成功^O^ ", Send(1, "KT   001", "A01  04 0001 ")[1]);
            Assert.Contains("\"TableNo\":\"A01\"", asked.Single());
            Assert.Contains("\"Person\":4", asked.Single());
            Assert.Contains("此台已经开台", Send(1, "KT   001", "A03  04 0001 ")[1]);
            Assert.Contains("服务员不存在", Send(1, "KT   001", "B01  04 0002 ")[1]);
            ClientConfig.Current.SetSetting("PosMode", "FAST");
            Assert.Contains("正餐模式", Send(1, "KT   001", "B01  04 0001 ")[1]);
            Assert.Single(asked);
        }

        [Fact]
        public void ChangeTable_HandsBothTablesToTheHost_OnlyToAFreeTable()
        {
            Login();
            Assert.Equal(new[] { "HT   001", "换台成功^O^", "A03台已换到B01" }, Send(1, "HT   001", "A03     B01    "));
            Assert.Contains("\"From\":[{\"tableno\":\"A03\"", asked.Single());
            Assert.Contains("\"billno\":\"B0001\"", asked.Single());
            Assert.Contains("\"To\":[{\"tableno\":\"B01\"", asked.Single());
            Assert.Contains("转入餐桌已开台", Send(1, "HT   001", "A03     A04    ")[1]);
            TestDatabases.Psql(Database, "-c", "delete from cybr_sys_oper_purview");
            Assert.Contains("没有转台权限", Send(1, "HT   001", "A03     B02    ")[1]);
            Assert.Single(asked);
        }

        [Fact]
        public void MergeTable_HandsMainAndSubTableToTheHost_OnlyWhenBothAreOpen()
        {
            Login();
            Assert.Equal("\r并台成功^O^", Send(1, "BT   001", "A04     A03    ")[1]);
            Assert.Contains("\"MainTable\":[{\"tableno\":\"A03\"", asked.Single());
            Assert.Contains("\"SubTable\":[{\"tableno\":\"A04\"", asked.Single());
            Assert.Contains("并入餐桌不存在或此台未开", Send(1, "BT   001", "A01     A03    ")[1]);
        }

        [Fact]
        public void CancelTable_ClosesAnEmptyBill_ButNotOneWithDishes()
        {
            Login();
            Assert.Equal("\rA04台撤台成功^O^", Send(1, "CT   001", "A04    ")[1]);
            Assert.Equal("", Scalar("select ch_billno from cybr_bt_table where ch_tableno = 'A04'"));
            Assert.Equal("0", Scalar("select ch_state from cybr_u_tmp_table where ch_billno = 'B0002'"));
            Assert.Equal("0", Scalar("select ch_state from cybr_u_master where ch_billno = 'B0002'"));
            Assert.Contains("存在菜品消费", Send(1, "CT   001", "A03    ")[1]);
            // without the right no table is cancelled; the system operator needs none
            TestDatabases.Psql(Database, "-c", "delete from cybr_sys_oper_purview");
            Assert.Contains("没有撤台权限", Send(1, "CT   001", "A03    ")[1]);
            Login("0000", "8888");
            Assert.Contains("存在菜品消费", Send(1, "CT   001", "A03    ")[1]);
        }

        [Fact]
        public void ModifyTable_ChangesPersonsAndWaiterOfTheOpenBill()
        {
            Login();
            Assert.Equal("\rA03台修改成功^O^", Send(1, "XGTT 001", "A03     06 0001 ")[1]);
            Assert.Equal("6", Scalar("select int_person from cybr_u_tmp_table where ch_billno = 'B0001'"));
            Assert.Equal("0001", Scalar("select ch_workno from cybr_u_tmp_table where ch_billno = 'B0001'"));
            Assert.Contains("此台未开", Send(1, "XGTT 001", "A01     06 0001 ")[1]);
        }

        [Fact]
        public void PrintRunningOrder_AsksTheHostToPrintTheOpenBill()
        {
            Login();
            Assert.Equal("\r  总单已打印 ^_^", Send(1, "DXFD 001", "A03    ")[1]);
            Assert.Equal(new[] { "BillPrintB0001,A03,3" }, asked);
            Assert.Equal("\r餐桌[A01]尚未开台,无法打印总单", Send(1, "DXFD 001", "A01    ")[1]);
        }

        [Fact]
        public void PrintPreBill_AsksTheHostAndMarksTheBillPrinted()
        {
            Login();
            Assert.Equal("\r预结账单已打印", Send(1, "DJZD 001", "A03    ")[1]);
            Assert.Equal(new[] { "ReservePrintBillB0001,A03,2" }, asked);
            Assert.Equal("1", Scalar("select int_print from cybr_u_tmp_table where ch_billno = 'B0001'"));
            Assert.Equal("P", Scalar("select ch_state from cybr_bt_table where ch_tableno = 'A03'"));
        }

        [Fact]
        public void BillQuery_CountsTheDishesAndListsThemInDetailMode()
        {
            Login();
            var answer = Send(1, "ZDCX 001", "A03    ");
            Assert.Equal("A03 台账单：", answer[1]);
            Assert.Equal("共2道菜66.00元\r10001(宫保鸡丁)   1.00  38.00\r10002(麻婆豆腐)   1.00  28.00", answer[2]);
            TestDatabases.Psql(Database, "-c", "update cybr_sys_parameter set vch_value = '1' where vch_parameter = 'bill_query_mode'");
            Assert.Equal("共2道菜66.00元", Send(1, "ZDCX 001", "A03    ")[2]);
            Assert.Contains("没有开台", Send(1, "ZDCX 001", "A01    ")[2]);
        }

        [Fact]
        public void FreeTables_ByAreaByTypeAndOneTablesState()
        {
            Login();
            Assert.Equal(new[] { "KXHZ 001", "包房 10人      空2", "大厅 4人       空2" }, Send(1, "KXHZ 001").OrderBy(l => l, StringComparer.Ordinal));
            Assert.Equal(new[] { "LBKX 001", "包厢共空2台: ", "B01,B02" }, Send(1, "LBKX 001", "02"));
            Assert.Equal("占用", Send(1, "THKX 001", "A03 ")[2]);
            Assert.Equal("空闲", Send(1, "THKX 001", "A01 ")[2]);
            Assert.Equal(" 台号X99不存在^_^", Send(1, "THKX 001", "X99 ")[2]);
        }

        [Fact]
        public void UnknownCommand_IsAnsweredNotSupported()
        {
            Login();
            Assert.Equal(new[] { "XXXX 001", "\r\r 暂不支持此功能 ^_^" }, Send(1, "XXXX 001", "A03 "));
        }
    }
}
