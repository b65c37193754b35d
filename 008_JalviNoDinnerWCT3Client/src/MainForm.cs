using System.Drawing;
using System.Windows.Forms;
using JalviNo.Dinner.WCT3.ClientMiddleWare;
using JalviNo.Dinner.WCT3.ClientService;
using JalviNo.Dinner.WCT3.ClientService.Common;
using JalviNo.Dinner.WCT3.ClientService.ServiceContainer;

namespace JalviNo.Dinner.WCT3.Client
{
    /// <summary>
    /// The store helper's main window: what the helper runs as (shop, branch, account, modes, database, licence).
    /// </summary>
    public class MainForm : Form
    {
        readonly Label status = new Label { Name = "lblStatus", Location = new Point(20, 20), Size = new Size(460, 260) };
        ServiceClient serviceClient;

        public MainForm()
        {
            Text = "微餐厅3.0助手";
            ClientSize = new Size(500, 300);
            Font = new Font("WenQuanYi Micro Hei", 10F);
            Controls.Add(status);
            VisibleChanged += (s, e) => ShowStatus();
        }

        protected override void OnLoad(System.EventArgs e)
        {
            base.OnLoad(e);
            ShowStatus();
            serviceClient = new ServiceClient();
            serviceClient.Start();
        }

        void ShowStatus()
        {
            ClientContext c = ClientContext.Current;
            string mode = c.HelperMode == "1" ? "总部模式" : (c.HelperMode == "2" ? "连锁门店模式" : "单店模式");
            status.Text = string.Format("商户编号：{0}\r\n门店：{1}（{2}）\r\n微餐厅账号：{3}（{4}）\r\n运行模式：{5}\r\n运营模式：{6}\r\n产品：{7}\r\n数据库：{8}\r\n到期时间：{9:yyyy-MM-dd}\r\n加密锁授权：{10}",
                c.ShopId, c.BranchNo, c.RealBranchNo, c.WCTUserMobile, c.WCTUserName, mode, c.OperatingMode, c.ProductCode,
                c.InitialCatalog, c.EndTime, IssO2O.InitSucess ? "已授权" : "未授权");
        }

        /// <summary>
        /// Closes the service client that the window started when it loaded; exit true when the helper closes.
        /// </summary>
        public void CloseServiceClient(bool exit)
        {
            ClientLogger.Info("关闭服务客户端" + (exit ? "，退出助手" : ""));
            if (serviceClient != null)
                serviceClient.Close();
            serviceClient = null;
        }
    }
}
