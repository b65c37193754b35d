using System.Drawing;
using System.Windows.Forms;

namespace EVMETOR.Controal
{
    /// <summary>
    /// Dialogs of the POS client shown over a darkened owner window.
    /// </summary>
    public static class FormDialogExtensions
    {
        /// <summary>
        /// Covers the owner with a half-transparent black mask, shows the dialog modal to the mask,
        /// then closes the mask.
        /// </summary>
        public static DialogResult ShowDialogWithBlack(this Form dialog, Form owner)
        {
            using (Form black = new Form())
            {
                black.FormBorderStyle = FormBorderStyle.None;
                black.ShowInTaskbar = false;
                black.StartPosition = FormStartPosition.Manual;
                black.BackColor = Color.Black;
                black.Opacity = 0.5;
                black.Bounds = owner.RectangleToScreen(owner.ClientRectangle);
                black.Show(owner);
                dialog.StartPosition = FormStartPosition.CenterParent;
                return dialog.ShowDialog(black);
            }
        }
    }
}
