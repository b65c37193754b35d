using System.Drawing;
using System.Windows.Forms;

namespace JalviNo.Dinner.WCT3.Client.CallDialogs
{
    /// <summary>
    /// 等待 window of a start from setup, while the helper waits for the account to be set up.
    /// </summary>
    public class SetupWait : Form
    {
        readonly Label notify = new Label { Name = "lblNotify", Location = new Point(20, 30), Size = new Size(320, 40) };

        public SetupWait()
        {
            DialogLayout.Setup(this, "微餐厅3.0助手", 360, 100);
            Controls.Add(notify);
        }

        public void SetNotifyText(string text)
        {
            notify.Text = text;
        }
    }
}
