using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Dapper;
using JALVINO.BCP;
using JalviNo.Dinner.SocketMiddleware.Interface;
using JalviNo.Dinner.SocketMiddleware.Model;
using JalviNo.Dinner.WCT3.ClientMiddleWare.Utility;

namespace JalviNo.Dinner.WCT3.ClientService.Services
{
    /// <summary>
    /// The helper's WCT3 account in the store database (table wct3.accounts, password DES-encrypted) and its
    /// helper mode (config/helpmode.bin, the file Bootup reads at start).
    /// </summary>
    public class WctConfigService : BaseService, IWctConfigService, ISocketServiceBase
    {
        public WctConfig GetWCTConfig()
        {
            try
            {
                WctConfig cfg = Conn.Query<WctConfig>("SELECT shopid, username, password, phoneno, endtime, authstate FROM wct3.accounts").FirstOrDefault();
                if (cfg != null && !string.IsNullOrEmpty(cfg.PassWord))
                    cfg.PassWord = DESEncrypt.Decrypt(cfg.PassWord);
                return cfg;
            }
            finally
            {
                Conn.Close();
            }
        }

        public void SaveWctConfigToDB(WctConfig cfg)
        {
            SaveAccount("shopid = @ShopId, username = @UserName, password = @PassWord, phoneno = @PhoneNo, endtime = @EndTime, authstate = @AuthState",
                new { cfg.ShopId, cfg.UserName, PassWord = DESEncrypt.Encrypt(cfg.PassWord ?? ""), cfg.PhoneNo, cfg.EndTime, cfg.AuthState });
        }

        public void SaveHelperAccount(string account, string password, string shopId)
        {
            SaveAccount("shopid = @ShopId, password = @PassWord, phoneno = @PhoneNo",
                new { ShopId = shopId, PassWord = DESEncrypt.Encrypt(password ?? ""), PhoneNo = account });
        }

        public void ClearHelperAccount()
        {
            try
            {
                Conn.Execute("DELETE FROM wct3.accounts");
            }
            finally
            {
                Conn.Close();
            }
        }

        public void SaveHelperMode(string mode)
        {
            string configdir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "config");
            Directory.CreateDirectory(configdir);
            File.WriteAllText(Path.Combine(configdir, "helpmode.bin"), mode);
        }

        /// <summary>
        /// Updates the one account row with the given assignments, or inserts it when there is none.
        /// </summary>
        void SaveAccount(string assignments, object args)
        {
            try
            {
                if (Conn.Execute("UPDATE wct3.accounts SET " + assignments, args) == 0)
                {
                    Conn.Execute("INSERT INTO wct3.accounts (shopid) VALUES (NULL)");
                    Conn.Execute("UPDATE wct3.accounts SET " + assignments, args);
                }
                ClientLogger.Info("保存微餐厅账号：" + assignments);
            }
            finally
            {
                Conn.Close();
            }
        }

        public void SaveFranchiseesInfoToDB(string shopid, string franchiseesNo, string phoneno, string password) { throw new NotSupportedException(); }
        public List<Franchisees> GetFranchisees() { throw new NotSupportedException(); }
        public string AmountEncrypt(decimal amt) { throw new NotSupportedException(); }
        public decimal AmountDecrypt(string str) { throw new NotSupportedException(); }
        public string TextEncrypt(string text) { throw new NotSupportedException(); }
    }
}
