/*
 * A PictureBox that draws a centered placeholder caption over itself whenever its own Text is
 * empty. Each of the three placeholder properties stores its value and calls Invalidate, so a
 * change shows on the next repaint. WndProc lets the base PictureBox paint first and then draws
 * the caption on top after every WM_PAINT message.
 */
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;

namespace handwritelib.UI
{
    /// <summary>
    /// 自定义PictureBox
    /// </summary>
    public class PictureBoxEx : PictureBox
    {
        /// <summary>
        /// 背景文字
        /// </summary>
        [Description("背景文字")]
        public string BackGroundText
        {
            get { return backGroundText; }
            set
            {
                backGroundText = value;
                // Invalidate queues a repaint, and WndProc then draws the new caption, or nothing
                // if the value is now null or empty.
                this.Invalidate();
            }
        }
        /// <summary>
        /// 背景文字字体
        /// </summary>
        [Description("背景文字字体")]
        public Font BackGroundTextFont
        {
            get { return backGroundTextFont; }
            set
            {
                backGroundTextFont = value;
                this.Invalidate();
            }
        }
        /// <summary>
        /// 背景文字颜色
        /// </summary>
        [Description("背景文字颜色")]
        public Color BackGroundTextColor
        {
            get { return backGroundTextColor; }
            set
            {
                backGroundTextColor = value;
                this.Invalidate();
            }
        }

        #region 字段
        /// <summary>
        /// WM_PAINT事件
        /// </summary>
        private const int WM_PAINT = 0x0f;
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// 背景文字
        /// </summary>
        private string backGroundText = "";
        /// <summary>
        /// 背景文字字体
        /// </summary>
        private Font backGroundTextFont = new Font("微软雅黑", 14, FontStyle.Regular);
        /// <summary>
        /// 背景文字颜色
        /// </summary>
        private Color backGroundTextColor = Color.LightGray;
        #endregion

        #region 公开方法
        /// <summary>
        /// 构造函数
        /// </summary>
        public PictureBoxEx()
        {
            InitializeComponent();
        }
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="container"></param>
        public PictureBoxEx(System.ComponentModel.IContainer container)
        {
            ///
            /// Required for Windows.Forms Class Composition Designer support
            ///
            container.Add(this);
            InitializeComponent();
        }

        #endregion

        #region [Protect& Private]
        protected override void WndProc(ref Message m)
        {
            base.WndProc(ref m);
            // Drawing after base.WndProc puts the caption on top of what the base control has
            // already painted. The caption is added only for WM_PAINT, when backGroundText is
            // non-empty and Text is empty.
            if (m.Msg == WM_PAINT)
                if (!string.IsNullOrEmpty(backGroundText))
                    using (Graphics gh1 = CreateGraphics())
                        if (string.IsNullOrEmpty(this.Text))
                        {
                            // Centering example: a 200x100 box with text measuring 80x20 draws at
                            // (60, 40); text larger than the control gives negative offsets and is
                            // clipped on both sides.
                            SizeF sz_ = gh1.MeasureString(backGroundText, backGroundTextFont);
                            gh1.DrawString(backGroundText, backGroundTextFont,
                                new SolidBrush(this.BackGroundTextColor),
                                (this.Width - sz_.Width) / 2,
                                (this.Height - sz_.Height) / 2);
                        }
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // components is the container created in InitializeComponent, and disposing it
            // releases whatever was added to it.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Both constructors call this to create the components container that Dispose later
        /// releases.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }
        #endregion
    }
}
