using System;
using System.Drawing;
using System.Windows.Forms;

namespace handwritelib.UI
{
    /// <summary>
    /// The round "×" close badge of a SmartLabel, hosted in a drop-down.
    /// </summary>
    public class ToolStripCloseXHost : ToolStripControlHost
    {
        public event EventHandler OnClickClose;

        public ToolStripCloseXHost(int size)
            : base(new LabelEx())
        {
            this.AutoSize = false;
            this.Margin = Padding.Empty;
            this.Padding = Padding.Empty;
            this.Size = new Size(size, size);
            LableExC.Size = new Size(size, size);
            LableExC.Text = "×";
            LableExC.Font = new Font("微软雅黑", Math.Max(size / 2, 6), FontStyle.Bold, GraphicsUnit.Pixel);
            LableExC.Cursor = Cursors.Hand;
            LableExC.Click += (s, e) =>
            {
                if (OnClickClose != null)
                {
                    OnClickClose(this, e);
                }
            };
        }

        public LabelEx LableExC
        {
            get { return (LabelEx)this.Control; }
        }
    }
}
