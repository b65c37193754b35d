using System;
using System.Net;
using System.Text;
using Enterprise.Tests.Common;
using JalviNo.Dinner.WCT3.Client;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Enterprise.Tests.WCT3
{
    /// <summary>
    /// The shop services of the running helper, called as the cloud calls them: through the cloud stand-in's relay
    /// (api/services/{interface}/{method}) to the service client that the helper's main form starts.
    /// </summary>
    public partial class BootupTests
    {
        static JObject Relay(string method, object args)
        {
            using (var client = new WebClient { Encoding = Encoding.UTF8 })
                return JObject.Parse(client.UploadString(Cloud + "api/services/IShopConfigService/" + method + "?evmetor_mno=S10001&evmetor_sno=one",
                    JsonConvert.SerializeObject(args)));
        }

        /// <summary>
        /// Starts the single-store helper from saved settings, on a store database holding what sql adds.
        /// </summary>
        void StartSaved(string sql)
        {
            Bootup.SaveWCT3HelpMode("3");
            Bootup.SaveDBConfig(store);
            Bootup.SaveWCT3Account(Phone, Password);
            TestDatabases.Psql("wct3helper", "-c", sql);
            Assert.True(Start(new FormDriver(Answers())));
        }

        [Fact]
        public void ShopServicesAnswerTheCloudThroughTheServiceClient()
        {
            StartSaved("INSERT INTO cybr_u_tmp_table (ch_billno, ch_tableno, ch_state) VALUES ('B1', 'T1', '1'), ('B2', 'T2', '0');"
                + "INSERT INTO cybr_bt_queue_type (ch_typeno, vch_typename, int_minperson, int_maxperson) VALUES ('A', '小桌', 1, 4);"
                + "INSERT INTO cybr_u_checkout_master (ch_payno, ch_billno, ch_tableno, num_realamt) VALUES ('P1', 'B2', 'T2', 88);"
                + "INSERT INTO t_hq_dish_mtq_use (memo) VALUES ('0,8898656,9030156'), ('88986560');"
                + "INSERT INTO cybr_sys_parameter (vch_parameter, vch_value) VALUES ('sys_web_port', '" + new Uri(Cloud).Port + "')");
            using (var client = new WebClient())
                client.UploadString(Cloud + "BranchAPI/GetWMToken?branchno=0001&token=wm-token", "");

            JObject check = Relay("ShopCheck", new { billno = "B1", tableno = "T1" });
            Assert.Equal("issrestv8@8.0", (string)check["Data"]);
            Assert.Equal(0, (int)check["Code"]);
            Assert.Equal(1, (int)Relay("ShopCheck", new { billno = "B2" })["Code"]);
            Assert.Equal(2, (int)Relay("ShopCheck", new { billno = "B2", tableno = "T1" })["Code"]);

            Assert.Equal("A001", (string)Relay("PaiHao", new { typeno = "", sxid = "sx1", memberno = "", moblie = "13800000009", persernum = 2 })["Data"]);
            Assert.False((bool)Relay("PaiHao", new { typeno = "", persernum = 9 })["State"]);
            Assert.Equal("13800000009", (string)Relay("PaiHaoQuery", new { typeno = "A", number = "A001" })["Data"][0]["vch_mobile"]);

            Assert.True((bool)Relay("AddWMFixedAddressQrcode", new { model = new { code = "Q1", address = "一楼前台", shortname = "前台" } })["State"]);
            Assert.True((bool)Relay("StopWMFixedAddressQrcode", new { code = "Q1", stopflag = true })["State"]);
            Assert.Equal("Y", Scalar("SELECT ch_stopflag FROM t_wm_fixed_address_qrcode WHERE code = 'Q1' AND address = '一楼前台'"));

            JObject dog = Relay("GetDogId", null);
            Assert.True((bool)dog["State"]);
            Assert.Equal(JTokenType.Null, dog["Data"].Type);

            Assert.Equal("B2", (string)Relay("GetInvoiceSupplementRestaurantOrder", new { orderno = "P1" })["Data"]["ch_billno"]);
            Assert.Equal("付款单不存在", (string)Relay("GetInvoiceSupplementRestaurantOrder", new { orderno = "P9" })["Msg"]);

            Assert.Equal("wm-token", (string)Relay("GetMeiTuan", new { branchno = "0001" })["Data"]);
            Assert.False((bool)Relay("GetMeiTuan", new { branchno = "0002" })["State"]);

            JArray dishes = (JArray)Relay("GetMeiTuanDishes", new { dealId = "8898656" })["Data"];
            Assert.Equal("0,8898656,9030156", (string)Assert.Single(dishes)["memo"]);

            Assert.False((bool)Relay("NoSuchMethod", null)["State"]);
        }
    }
}
