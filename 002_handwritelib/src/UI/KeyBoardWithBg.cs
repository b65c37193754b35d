/*
 * A numeric keypad control: every key label's MouseDown goes to one handler, which raises
 * ClickBackEvent with that key's Tag, such as "7", "." or "{BACKSPACE}".
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace handwritelib.UI
{
    public partial class KeyBoardWithBg : UserControl
    {
        [Description("在单击控件时发生"), Browsable(true), EditorBrowsable(EditorBrowsableState.Always)]
        public event Action<string> ClickBackEvent;

        public KeyBoardWithBg()
        {
            InitializeComponent();
        }

        private void KeyButtonBorder_Click(object sender, MouseEventArgs e)
        {
            SmartLabel s = sender as SmartLabel;
            // No event is raised if there are no subscribers, the sender is not a SmartLabel, or
            // the key's Tag is null or empty.
            if (this.ClickBackEvent != null && s != null && s.Tag != null && s.Tag.ToString() != "")
            {
                this.ClickBackEvent(s.Tag.ToString());
            }
        }
    }
}
