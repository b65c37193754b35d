using System.Drawing;
using System.Windows.Forms;

namespace JalviNo.Dinner.WCT3.Client.CallDialogs
{
    /// <summary>
    /// 助手运行模式 at first start: head office "1", chain store "2" or single store "3"; OK saves it to
    /// config/helpmode.bin, where Start reads it.
    /// </summary>
    public class HelperModeDialog : Form
    {
        readonly RadioButton[] modes;

        public HelperModeDialog()
        {
            DialogLayout.Setup(this, "设置助手运行模式", 360, 200);
            modes = new[] { new RadioButton { Text = "总部模式", Name = "rbMode1" }, new RadioButton { Text = "连锁门店模式", Name = "rbMode2" },
                new RadioButton { Text = "单店模式", Name = "rbMode3", Checked = true } };
            for (int i = 0; i < modes.Length; i++)
            {
                modes[i].Location = new Point(40, 20 + i * 35);
                modes[i].AutoSize = true;
                Controls.Add(modes[i]);
            }
            DialogLayout.Button(this, "确定", "btnOK", 70, 150, (s, e) =>
            {
                for (int i = 0; i < modes.Length; i++)
                    if (modes[i].Checked)
                        Bootup.SaveWCT3HelpMode((i + 1).ToString());
                DialogResult = DialogResult.OK;
            });
            DialogLayout.Button(this, "取消", "btnCancel", 190, 150, (s, e) => DialogResult = DialogResult.Cancel);
        }
    }
}
