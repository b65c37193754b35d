using System.Drawing;
using System.Windows.Forms;
using JalviNo.Dinner.WCT3.ClientMiddleWare;
using JalviNo.Dinner.WCT3.ClientMiddleWare.Utility;

namespace JalviNo.Dinner.WCT3.Client.CallDialogs
{
    /// <summary>
    /// 使用引导 shown until the shop closes it: "不再提示" tells the cloud to stop showing it.
    /// </summary>
    public class GuideDialog : Form
    {
        public GuideDialog()
        {
            DialogLayout.Setup(this, "微餐厅3.0使用引导", 420, 220);
            Controls.Add(new Label
            {
                Location = new Point(20, 20),
                Size = new Size(380, 130),
                Text = "欢迎使用微餐厅3.0助手：\r\n1. 登录微餐厅后台，完善门店资料；\r\n2. 设置菜品、桌台与支付方式；\r\n3. 保持助手运行，顾客即可扫码点餐。"
            });
            DialogLayout.Button(this, "不再提示", "btnClose", 90, 170, (s, e) =>
            {
                APIUtil.Instance.CloseGuideMode(ClientContext.Current.ShopId);
                DialogResult = DialogResult.OK;
            });
            DialogLayout.Button(this, "关闭", "btnCancel", 230, 170, (s, e) => DialogResult = DialogResult.Cancel);
        }
    }
}
