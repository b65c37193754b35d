using System.Windows.Forms;

namespace EVMETOR.Win
{
    /// <summary>The POS client's message boxes.</summary>
    public static class MsgBox
    {
        public static DialogResult Information(string text, string caption)
        {
            return MessageBox.Show(text, caption, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }
    }
}
