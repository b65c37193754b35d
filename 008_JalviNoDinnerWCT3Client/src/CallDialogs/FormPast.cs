using System.Drawing;
using System.Windows.Forms;

namespace JalviNo.Dinner.WCT3.Client.CallDialogs
{
    /// <summary>
    /// 到期提醒: the WCT3 account ends within ten days or has ended.
    /// </summary>
    public class FormPast : Form
    {
        public FormPast()
        {
            DialogLayout.Setup(this, "微餐厅3.0到期提醒", 360, 140);
            Controls.Add(new Label { Location = new Point(20, 20), Size = new Size(320, 50), Text = "您的微餐厅3.0账号即将到期或已到期，请及时续费，以免影响顾客点餐。" });
            DialogLayout.Button(this, "知道了", "btnOK", 130, 90, (s, e) => Close());
        }
    }
}
