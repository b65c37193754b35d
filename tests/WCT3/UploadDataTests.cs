using System;
using System.Threading;
using JalviNo.Dinner.WCT3.Client;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Enterprise.Tests.WCT3
{
    /// <summary>
    /// The store data that the running helper uploads to the WCT3 cloud (Bootup.StartUploadData).
    /// </summary>
    public partial class BootupTests
    {
        /// <summary>
        /// What the cloud stand-in holds of this shop's upload once it holds this run's (the one naming token).
        /// </summary>
        static JToken Uploaded(string what, string token)
        {
            using (var client = new System.Net.WebClient { Encoding = System.Text.Encoding.UTF8 })
                for (int i = 0; i < 50; i++, Thread.Sleep(200))
                {
                    JToken data = JToken.Parse(client.DownloadString(Cloud + "wct3/api/upload/" + what + "?ShopId=S10001&BranchNo=one"));
                    if (data.ToString().Contains(token))
                        return data;
                }
            return null;
        }

        [Fact]
        public void StartUploadDataSendsTheBranchWithItsDishesAndTablesAndThePointsMallDishes()
        {
            string token = Guid.NewGuid().ToString("N");
            StartSaved("INSERT INTO cybr_bt_dish_type (ch_typeno, vch_typename) VALUES ('01', '热菜');"
                + "INSERT INTO cybr_bt_dish (ch_dishno, vch_dishname, ch_typeno, num_price1, ch_suitflag, ch_stopflag) VALUES "
                + "('D1', '" + token + "', '01', 28, 'N', 'N'), ('D2', '双人套餐', '01', 88, 'Y', 'N'), ('D3', '停售菜', '01', 10, 'N', 'Y');"
                + "INSERT INTO cybr_bt_table_type (ch_typeno, vch_typename) VALUES ('T', '大厅');"
                + "INSERT INTO cybr_bt_table (ch_tableno, vch_tablename, ch_typeno, ch_stopflag) VALUES ('A1', '大厅1', 'T', 'N'), ('A2', '停用', 'T', 'Y')");

            Bootup.StartUploadData();

            JToken branch = Uploaded("branchdata", token);
            Assert.Equal("0001", (string)branch["Branch"]["branch_no"]);
            Assert.Equal("D1", (string)Assert.Single(branch["Items"])["ch_dishno"]);
            Assert.Equal("D2", (string)Assert.Single(branch["Suits"])["ch_dishno"]);
            Assert.Equal("热菜", (string)Assert.Single(branch["ItemTypes"])["vch_typename"]);
            Assert.Equal("A1", (string)Assert.Single(branch["Tables"])["ch_tableno"]);
            Assert.Equal("大厅", (string)Assert.Single(branch["TableTypes"])["vch_typename"]);
            Assert.Equal(3, ((JArray)Uploaded("jfscdata", token)["Items"]).Count);
        }
    }
}
