using System.IO;
using System.Windows.Forms;
using JalviNo.Dinner.SocketMiddleware.Model;
using JalviNo.Dinner.WCT3.ClientMiddleWare.Utility;
using Newtonsoft.Json;

namespace JalviNo.Dinner.WCT3.ClientMiddleWare.Config
{
    /// <summary>
    /// The helper's local settings, JSON files under the program's config/: db.config (the store database, its
    /// password DES-encrypted), franchisees.config (the franchisee of the store) and wct.config (a franchisee's
    /// WCT3 account).
    /// </summary>
    public static class ConfigMgr
    {
        static string FilePath(string name)
        {
            return Path.Combine(Application.StartupPath, "config", name);
        }

        static T Read<T>(string name) where T : class
        {
            string file = FilePath(name);
            return File.Exists(file) ? JsonConvert.DeserializeObject<T>(File.ReadAllText(file)) : null;
        }

        static void Write(string name, object value)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(FilePath(name)));
            File.WriteAllText(FilePath(name), JsonConvert.SerializeObject(value, Formatting.Indented));
        }

        /// <summary>
        /// The saved store database, null when none is saved.
        /// </summary>
        public static DataBaseConfig GetDBConfig()
        {
            DataBaseConfig cfg = Read<DataBaseConfig>("db.config");
            if (cfg != null && !string.IsNullOrEmpty(cfg.Password))
                cfg.Password = DESEncrypt.Decrypt(cfg.Password);
            return cfg;
        }

        public static void SaveDBConfig(DataBaseConfig cfg)
        {
            Write("db.config", new DataBaseConfig
            {
                WebApi = cfg.WebApi,
                DataSource = cfg.DataSource,
                InitialCatalog = cfg.InitialCatalog,
                UserID = cfg.UserID,
                Password = string.IsNullOrEmpty(cfg.Password) ? cfg.Password : DESEncrypt.Encrypt(cfg.Password),
                ProductCode = cfg.ProductCode
            });
        }

        /// <summary>
        /// The franchisee of the store, null for a company-owned store.
        /// </summary>
        public static Franchisees GetFranchiseesInfo()
        {
            return Read<Franchisees>("franchisees.config");
        }

        public static void SaveWctConfig(WctConfig cfg)
        {
            Write("wct.config", new WctConfig { ShopId = cfg.ShopId, PhoneNo = cfg.PhoneNo, PassWord = DESEncrypt.Encrypt(cfg.PassWord ?? "") });
        }
    }
}
