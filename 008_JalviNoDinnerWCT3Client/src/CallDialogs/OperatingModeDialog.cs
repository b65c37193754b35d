using System.Drawing;
using System.Windows.Forms;

namespace JalviNo.Dinner.WCT3.Client.CallDialogs
{
    /// <summary>
    /// 运营模式: WCT3 "0", 审记送 "1" or 堂食 "2" (the numbers of OperatingMode), in operatingMode after OK.
    /// </summary>
    public class OperatingModeDialog : Form
    {
        public string operatingMode;

        public OperatingModeDialog()
        {
            DialogLayout.Setup(this, "切换运营模式", 360, 200);
            string[] names = { "微餐厅3.0", "审记送", "堂食" };
            RadioButton[] modes = new RadioButton[names.Length];
            for (int i = 0; i < names.Length; i++)
            {
                modes[i] = new RadioButton { Text = names[i], Name = "rbOperatingMode" + i, Location = new Point(40, 20 + i * 35), AutoSize = true, Checked = i == 0 };
                Controls.Add(modes[i]);
            }
            DialogLayout.Button(this, "确定", "btnOK", 70, 150, (s, e) =>
            {
                for (int i = 0; i < modes.Length; i++)
                    if (modes[i].Checked)
                        operatingMode = i.ToString();
                DialogResult = DialogResult.OK;
            });
            DialogLayout.Button(this, "取消", "btnCancel", 190, 150, (s, e) => DialogResult = DialogResult.Cancel);
        }
    }
}
