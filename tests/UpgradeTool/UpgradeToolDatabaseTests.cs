using System;
using EVMETOR.UpgradeTool;
using Enterprise.Tests.Common;
using Xunit;

namespace Enterprise.Tests.UpgradeTool
{
    /// <summary>The upgrade helpers' database jobs, on a fresh store database reached through the SQL Server stand-in.</summary>
    [Collection("UpgradeTool")]
    public class UpgradeToolDatabaseTests
    {
        private readonly SiteConfigInfo site = new SiteConfigInfo
        {
            connectionString = "Data Source=127.0.0.1," + (Environment.GetEnvironmentVariable("SQLSERVER_STANDIN_PORT") ?? "1433")
                               + ";Initial Catalog=upgrade_tool_tests;User ID=pos;Password=pos"
        };

        public UpgradeToolDatabaseTests()
        {
            TestConfig.KeepAppConfig();
            TestDatabases.CreateFresh("upgrade_tool_tests", "db/store.sql");
            System.Data.SqlClient.SqlConnection.ClearAllPools();
        }

        private void Sql(string sql)
        {
            TestDatabases.Psql("upgrade_tool_tests", "-c", sql);
        }

        [Fact]
        public void DatabaseVersionIsSeededWhenMissingAndDottedVersionsAreNormalised()
        {
            Assert.Equal("", Global.GetDataBaseVersion(site));

            Sql("UPDATE cybr_sys_parameter SET vch_value = '9.0.1.2'; INSERT INTO cybr_sys_parameter VALUES ('DataBase_Version', '9.0.1.2')");
            Assert.Equal("20150510", Global.GetDataBaseVersion(site));
            Assert.Equal("20150510", site.databaseVersion);
            Assert.Equal("V9 20150510", DbHelper.ExecuteScalar(DbHelper.DbFactory, site.connectionString,
                "SELECT vch_value FROM cybr_sys_parameter WHERE vch_parameter = 'DataBase_Version'"));
        }

        [Fact]
        public void DatabaseVersionCheckComparesTheDatabaseWithThePackage()
        {
            Sql("INSERT INTO cybr_sys_parameter VALUES ('sys_web_Version', 'V9 20150510')");
            string oldVer = null, newVer = null;
            Assert.True(Global.CheckDataBaseVersion(site, ref oldVer, ref newVer) > 0);
            Assert.Equal("20150510", oldVer);
            Assert.Equal("20161020", newVer);

            Sql("UPDATE cybr_sys_parameter SET vch_value = 'V9 20170101'");
            Assert.True(Global.CheckDataBaseVersion(site, ref oldVer, ref newVer) < 0);
        }

        [Fact]
        public void DownloadedClientsCountsTheShopsHoldingThePackage()
        {
            Sql("INSERT INTO t_hq_branch_info VALUES " +
                "('V9 20161020', 'V9 20150510', 'V9 20150510', 'V9 20161020', '0'), " + // package downloaded
                "('V9 20161020', 'V9 20161020', 'V9 20161020', '', '0'), " +            // already upgraded
                "('V9 20161020', 'V9 20150510', 'V9 20150510', 'V9 20150510', '0'), " + // still to download
                "('V9 20161020', 'V9 20150510', 'V9 20150510', 'V9 20161020', 'X'), " + // not a shop
                "('V9 20150510', 'V9 20150510', 'V9 20150510', 'V9 20150510', '0')");   // older package
            Assert.Equal(2, Global.GetDownClientNum(site));
        }

        [Fact]
        public void ReadDatabaseConnectionIsBuiltFromPosDtsSet()
        {
            Assert.Equal("", Global.GetReadDataBaseConnStr(site));

            Sql("INSERT INTO t_sys_system(sys_var_id, sys_var_value) VALUES ('pos_dts_set', '10.0.0.5/hsk9_read/reader/pw')");
            string connStr = Global.GetReadDataBaseConnStr(site);
            Assert.Contains("Data Source=10.0.0.5;database=hsk9_read;User ID=reader;Password=pw;", connStr);
            Assert.Equal(connStr, site.readDBStr);
        }

        [Fact]
        public void TradeVersionsRowIsSeededAndRead()
        {
            Assert.Equal("", Global.GetTradeVersions(site.connectionString));
            Sql("UPDATE t_sys_system SET sys_var_value = 'T3' WHERE sys_var_id = 'TradeVersions'");
            Assert.Equal("T3", Global.GetTradeVersions(site.connectionString));
        }

        [Fact]
        public void Boss3GuidIsMadeOnceAndKept()
        {
            string guid = Global.GetBoss3RegGuid(site.connectionString);
            Assert.Matches("^[0-9A-F]{32}$", guid);
            Assert.Equal(guid, Global.GetBoss3RegGuid(site.connectionString));
        }

        [Fact]
        public void WebPortIsReadFromTheSystemParameters()
        {
            Assert.Equal("", Global.GetWebPort(site));
            Sql("INSERT INTO cybr_sys_parameter VALUES ('sys_web_port', '8080')");
            Assert.Equal("8080", Global.GetWebPort(site));
        }

        [Fact]
        public void MobilePosRegistrationIsRead()
        {
            Sql("INSERT INTO t_sys_system(sys_var_id, sys_var_value) VALUES ('iPad_RegPhone', '13800000000')");
            Assert.Equal("13800000000", Global.GetMobilePos3Regist(site));
        }

        [Fact]
        public void SystemParameterIsReadByName()
        {
            Sql("INSERT INTO t_sys_system(sys_var_id, sys_var_value) VALUES ('shop''s', 'v')");
            Assert.Equal("v", Global.GetSystemParaVale(site, "shop's"));
            Assert.Equal("", Global.GetSystemParaVale(site, "absent"));
        }
    }
}
