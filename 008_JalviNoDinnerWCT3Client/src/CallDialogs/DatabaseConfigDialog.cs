using System.Windows.Forms;
using JalviNo.Dinner.WCT3.ClientMiddleWare;
using JalviNo.Dinner.WCT3.ClientMiddleWare.Config;
using JalviNo.Dinner.WCT3.ClientMiddleWare.Utility;

namespace JalviNo.Dinner.WCT3.Client.CallDialogs
{
    /// <summary>
    /// 数据库配置: the store database (or the sq10 web API). OK tests it, saves it and makes it the helper's
    /// connection; Retry asks to change the operating mode first.
    /// </summary>
    public class DatabaseConfigDialog : Form
    {
        readonly TextBox server, database, user, password, webApi;
        readonly Label message;

        public DatabaseConfigDialog()
        {
            DialogLayout.Setup(this, "数据库连接配置", 420, 300);
            DataBaseConfig cfg = ConfigMgr.GetDBConfig() ?? new DataBaseConfig { DataSource = "127.0.0.1", UserID = "sa" };
            server = DialogLayout.Row(this, "服务器", new TextBox { Text = cfg.DataSource }, "txtServer", 20);
            database = DialogLayout.Row(this, "数据库", new TextBox { Text = cfg.InitialCatalog }, "txtDatabase", 55);
            user = DialogLayout.Row(this, "用户名", new TextBox { Text = cfg.UserID }, "txtUser", 90);
            password = DialogLayout.Row(this, "密码", new TextBox { Text = cfg.Password, PasswordChar = '*' }, "txtPassword", 125);
            webApi = DialogLayout.Row(this, "商旗WebApi", new TextBox { Text = cfg.WebApi, Enabled = ClientContext.Current.Issq10 }, "txtWebApi", 160);
            message = DialogLayout.Message(this, 195);
            DialogLayout.Button(this, "确定", "btnOK", 20, 250, (s, e) => Save());
            DialogLayout.Button(this, "切换运营模式", "btnMode", 150, 250, (s, e) => DialogResult = DialogResult.Retry);
            DialogLayout.Button(this, "取消", "btnCancel", 280, 250, (s, e) => DialogResult = DialogResult.Cancel);
        }

        void Save()
        {
            DataBaseConfig cfg = new DataBaseConfig
            {
                DataSource = server.Text.Trim(),
                InitialCatalog = database.Text.Trim(),
                UserID = user.Text.Trim(),
                Password = password.Text,
                WebApi = webApi.Text.Trim(),
                ProductCode = ClientContext.Current.ProductCode
            };
            if (ClientContext.Current.Issq10)
            {
                if (SQ10Post.PostData("JalviNo.Dinner.SocketMiddleware.Interface.IShopConfigService", "check", null, 100000, cfg.WebApi) == null)
                {
                    message.Text = "商旗WebApi连接失败，请检查地址";
                    return;
                }
                ClientContext.Current.Sq10WebApi = cfg.WebApi;
            }
            else if (!DBUtil.TestConnection(cfg.GetConnectionString()))
            {
                message.Text = "数据库连接失败，请检查服务器、数据库、用户名和密码";
                return;
            }
            Bootup.SaveDBConfig(cfg);
            DialogResult = DialogResult.OK;
        }
    }
}
